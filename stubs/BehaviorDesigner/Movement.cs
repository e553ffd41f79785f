// Stand-in for Behavior Designer's movement pack: NavMeshMovement (the base the game's tasks
// extend) and the WithinDistance conditional.
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.AI;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
	public abstract class NavMeshMovement : Action
	{
		public SharedFloat speed = 10;
		public SharedFloat angularSpeed = 120;
		public SharedFloat arriveDistance = 0.2f;
		public SharedBool stopOnTaskEnd = true;
		/// <summary>Move only once the tank faces where it is going (the tasks zero the velocity until CanMoveForward).</summary>
		public SharedBool moveAfterRotate = true;

		protected NavMeshAgent navMeshAgent;

		public override void OnAwake() { navMeshAgent = gameObject.GetComponent<NavMeshAgent>(); }

		public override void OnStart()
		{
			navMeshAgent.speed = speed.Value;
			navMeshAgent.angularSpeed = angularSpeed.Value;
			navMeshAgent.isStopped = false;
		}

		protected bool SetDestination(Vector3 destination)
		{
			navMeshAgent.isStopped = false;
			return navMeshAgent.SetDestination(destination);
		}

		protected bool HasArrived() { return navMeshAgent.remainingDistance <= arriveDistance.Value; }

		/// <summary>Whether the tank faces its destination within 5 degrees (or is there).</summary>
		protected bool CanMoveForward()
		{
			Vector3 to = navMeshAgent.destination - transform.position, forward = transform.forward;
			to.y = forward.y = 0;
			return to.sqrMagnitude < 1e-4f || Vector3.Angle(forward, to) <= 5f;
		}

		protected void Stop() { if (navMeshAgent.hasPath) navMeshAgent.isStopped = true; }

		public override void OnEnd() { if (stopOnTaskEnd.Value) Stop(); }
	}

	/// <summary>Succeeds when an active object with targetTag (not this one) is within magnitude; the nearest goes into returnedObject.</summary>
	public class WithinDistance : Conditional
	{
		public SharedString targetTag;
		public SharedFloat magnitude = 5;
		public SharedGameObject returnedObject;

		public override TaskStatus OnUpdate()
		{
			GameObject nearest = null;
			float best = magnitude.Value;
			foreach (GameObject go in GameObject.FindGameObjectsWithTag(targetTag.Value))
			{
				float d = Vector3.Distance(transform.position, go.transform.position);
				if (go != gameObject && d <= best)
				{
					best = d;
					nearest = go;
				}
			}
			if (!nearest) return TaskStatus.Failure;
			if (returnedObject != null) returnedObject.Value = nearest;
			return TaskStatus.Success;
		}
	}
}
