/*
 * NavMesh movement task that drives an enemy tank straight away from a target until it is more
 * than fleedDistance from it. On start it resets the linked patrol task's target. Each update it
 * sets a new destination one look-ahead distance further away from the target, and it may hold the
 * agent still until it faces its path.
 */
using BehaviorDesigner.Runtime.Tasks.Movement;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace TankMission
{
    [TaskCategory("Movement")]
    [TaskDescription("普通坦克远离队友的动作，防止“堵车”，旋转至朝向目标点才开向目标行驶,更改自 BehaviorDesigner.Runtime.Tasks.Movement.Flee ")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}FleeIcon.png")]
    public class Enemy1Flee : NavMeshMovement
    {
        [Tooltip("The GameObject that the agent is fleeing from")]
        public SharedGameObject target;
        public Enemy1Patrol patrolTask;
        [Tooltip("The agent has fleed when the magnitude is greater than this value")]
        public SharedFloat fleedDistance = 20;
        [Tooltip("The distance to look ahead when fleeing")]
        public SharedFloat lookAheadDistance = 5;

        public override void OnStart()
        {
            base.OnStart();
            // patrolTask is a plain field and is dereferenced here, so it must be assigned before
            // this task starts.
            patrolTask.ResetTarget();
        }

        // Flee from the target - this is a continous operation ... return success when it has fleed successfully
        public override TaskStatus OnUpdate()
        {
            // A missing or destroyed target leaves nothing to flee from, so the task ends as
            // Success.
            if (!target.Value)
            {
                return TaskStatus.Success;
            }
            if (Vector3.Magnitude(transform.position - target.Value.transform.position) > fleedDistance.Value)
            {
                return TaskStatus.Success;
            }

            // The destination is recomputed every update, so the agent keeps heading away from the
            // target as the target moves.
            SetDestination(Target());

            // When moveAfterRotate is set and CanMoveForward reports false, velocity is zeroed so
            // the tank turns in place before it drives.
            if (moveAfterRotate.Value && !CanMoveForward())
            {
                navMeshAgent.velocity = Vector3.zero;
            }

            return TaskStatus.Running;
        }

        private Vector3 Target()
        {
            // Example: agent at (0,0,0), target at (3,0,4), lookAhead 5 gives direction
            // (-0.6,0,-0.8) and destination (-3,0,-4).
            return transform.position + (transform.position - target.Value.transform.position).normalized * lookAheadDistance.Value;
        }

        /// <summary>
        /// Restores the inspector defaults of 20 and 5 and clears the target.
        /// </summary>
        public override void OnReset()
        {
            // Reset the public properties back to their original values
            base.OnReset();
            fleedDistance = 20;
            lookAheadDistance = 5;
            target = null;
        }
    }
}
