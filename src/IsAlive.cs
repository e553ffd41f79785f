/*
 * Behavior Designer conditional that returns Success while the target's Healthy component has
 * health above zero, and Failure otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace TankMission
{
    public class IsAlive : Conditional
    {
        public SharedGameObject target;
        private Healthy targetHealthy;

        public override void OnStart ()
        {
            base.OnStart ();
            // The component is looked up once per task start, so a change of target during a run
            // is not seen until the task starts again.
            if (target.Value) {
                targetHealthy = target.Value.GetComponent<Healthy> ();
            }
        }

        public override TaskStatus OnUpdate ()
        {
            // A missing component and zero or negative health both give Failure.
            if (targetHealthy && targetHealthy.CurrentHealthy > 0) {
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }
    }
}
