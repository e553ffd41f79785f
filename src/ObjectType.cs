/*
 * Lists map cell contents; each non-Empty name must match a class the factory adds by reflection.
 */
namespace TankMission
{
	public enum ObjectType
	{
		Empty,

		Eagle,

		BrickFull,

		BrickThreeQuarters,

		BrickHalf,

		BrickQuarter,

		IronFull,

		IronThreeQuarters,

		IronHalf,

		IronQuarter,

		Water,

		Tree,

		Ice,

		BlackHole

	}
}
