// The enemy tanks' behaviour trees, as the Behavior Designer editor would have made them.
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Movement;
using TankMission;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>Speed, AngularSpeed, TankTurretAngleSpeed, AimMaxOffset, ReloadTime of Enemy1, FastEnemy, FollowEnemy, StrongEnemy.</summary>
		private static readonly float[,] EnemyTuning = { { 4, 120, 90, 5, 2 }, { 7, 180, 120, 5, 1.5f }, { 4.5f, 150, 120, 3, 2 }, { 3, 90, 90, 8, 2.5f } };

		/// <summary>
		/// Fire: find the player, while it lives aim, fire, reload; drive: flee a teammate that is too
		/// close, else patrol (the follow enemy heads for the base). Both run side by side for ever.
		/// </summary>
		static partial void AddEnemyTree(GameObject enemy, TankMission.TankType type)
		{
			int k = type - TankMission.TankType.Enemy1;
			SharedFloat speed = EnemyTuning[k, 0], angular = EnemyTuning[k, 1], aimSpeed = EnemyTuning[k, 2], reload = EnemyTuning[k, 4];
			SharedInt offset = (int)EnemyTuning[k, 3];
			SharedBool afterRotate = true;
			SharedGameObject target = new SharedGameObject(), teammate = new SharedGameObject();
			SharedTransform turret = enemy.GetComponentsInChildren<Transform>().First(t => t.name == "FirePosition").parent;
			BehaviorTree tree = enemy.AddComponent<BehaviorTree>();
			tree.SetVariable("Speed", speed);
			tree.SetVariable("AngularSpeed", angular);
			tree.SetVariable("TankTurretAngleSpeed", aimSpeed);
			tree.SetVariable("AimMaxOffset", offset);
			tree.SetVariable("ReloadTime", reload);
			tree.SetVariable("MoveAfterRotate", afterRotate);
			tree.SetVariable("Target", target);
			tree.SetVariable("Teammate", teammate);
			tree.SetVariable("TankTurret", turret);

			var points = (SharedGameObjectList)GlobalVariables.Instance.GetVariable(type == TankMission.TankType.FollowEnemy ? "EnemyPatrolPointsBase" : "EnemyPatrolPoints");
			var patrol = new Enemy1Patrol { waypoints = points, speed = speed, angularSpeed = angular, moveAfterRotate = afterRotate };
			var flee = new Enemy1Flee { target = teammate, patrolTask = patrol, fleedDistance = 6, speed = speed, angularSpeed = angular, moveAfterRotate = afterRotate };
			var dodge = new Sequence(new WithinDistance { targetTag = "Enemy", magnitude = 3.5f, returnedObject = teammate }, flee) { abortType = AbortType.LowerPriority };
			var fight = new Sequence(new FindWithTag { tag = "Player", storeValue = target }, new IsAlive { target = target },
				new Aim { target = target, tankTurret = turret, angleSpeed = aimSpeed, aimMaxOffset = offset }, new Fire { tankTurret = turret }, new Wait { waitTime = reload });
			tree.root = new Parallel(new Repeater(fight), new Repeater(new Selector(dodge, patrol)));
		}
	}
}
