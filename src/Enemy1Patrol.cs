using BehaviorDesigner.Runtime.Tasks.Movement;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace TankMission
{
	[TaskCategory("Movement")]
	[TaskDescription("普通坦克依次巡逻各巡逻点，旋转至朝向目标点才开向目标行驶")]
	[TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}PatrolIcon.png")]
	public class Enemy1Patrol : NavMeshMovement
	{
		[Tooltip("巡逻点，链接全局变量 EnemyPatrolPoints（或 EnemyPatrolPointsBase）")]
		public SharedGameObjectList waypoints;

		//当前目标巡逻点的下标，-1表示需要重新挑选
		private int waypointIndex = -1;

		public override void OnStart()
		{
			base.OnStart();
			// Keeps the point it was heading for, unless none was picked yet or ResetTarget asked
			// for a new one.
			if (waypointIndex < 0 || waypointIndex >= waypoints.Value.Count)
			{
				PickTarget();
			}
			if (waypointIndex >= 0)
			{
				SetDestination(Target());
			}
		}

		public override TaskStatus OnUpdate()
		{
			if (waypoints.Value.Count == 0)
			{
				return TaskStatus.Failure;
			}
			if (waypointIndex < 0 || waypointIndex >= waypoints.Value.Count)
			{
				PickTarget();
			}
			// 到达后前往下一个巡逻点
			else if (HasArrived())
			{
				waypointIndex = (waypointIndex + 1) % waypoints.Value.Count;
			}
			SetDestination(Target());

			if (moveAfterRotate.Value && !CanMoveForward())
			{
				navMeshAgent.velocity = Vector3.zero;
			}

			return TaskStatus.Running;
		}

		/// <summary>
		/// 重新随机挑选下一个巡逻点（开始躲避队友时调用，避免几辆坦克挤向同一点）
		/// </summary>
		public void ResetTarget()
		{
			PickTarget();
		}

		private void PickTarget()
		{
			int count = waypoints.Value.Count;
			// A different point from the current one when there is a choice; -1 when there are
			// none.
			int index = count > 0 ? Random.Range(0, count) : -1;
			if (count > 1 && index == waypointIndex)
			{
				index = (index + 1) % count;
			}
			waypointIndex = index;
		}

		private Vector3 Target()
		{
			return waypoints.Value[waypointIndex].transform.position;
		}
	}
}
