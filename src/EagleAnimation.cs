/*
 * Applies animationSpeed to the Flap clip once in Awake, so later edits are ignored.
 */
using UnityEngine;

namespace TankMission
{
	public class EagleAnimation : MonoBehaviour
	{
		[Header("播放前设置才有效")]
		public float animationSpeed = 0.5f;

		private void Awake()
		{
			GetComponent<Animation>()["Flap"].speed = animationSpeed;
		}
	}

}
