/*
 * Behavior Designer action that turns a tank turret about the vertical axis toward a target, and
 * reports Failure when there is no target. Each update it builds a flat look rotation, optionally
 * adds a random yaw offset, returns Success once the turret is within rotationEpsilon of that
 * rotation, and otherwise steps toward it and returns Running.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace TankMission
{
    [TaskDescription("坦克炮塔朝向目标，目标消失返回任务失败")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}RotateTowardsIcon.png")]
    public class Aim : Action
    {
        [Tooltip("The GameObject that the agent is rotating towards")]
        public SharedGameObject target;
        [Tooltip("炮塔")]
        public SharedTransform tankTurret;
        [Tooltip("瞄准速度 度/秒")]
        public SharedFloat angleSpeed = 360;

        [Tooltip("The agent is done rotating when the angle is less than this value")]
        public SharedFloat rotationEpsilon = 5;

        public SharedInt aimMaxOffset = 0;

        // Turn towards the target
        public override TaskStatus OnUpdate()
        {
            if (target == null || target.Value == null)
            {
                return TaskStatus.Failure;
            }

            // rotate towards the target
            var lookPos = target.Value.transform.position;
            //防止炮塔上下旋转
            var turretPos = tankTurret.Value.position;
            // Copying the turret's height keeps the aim direction horizontal, so only yaw changes:
            // a target at y=3 with the turret at y=1 is aimed at as if it were at y=1.
            lookPos.y = turretPos.y;
            var lookRotation = Quaternion.LookRotation(lookPos - turretPos);

            //增加一个随机偏移
            if (aimMaxOffset.Value != 0)
            {
                Vector3 rot = lookRotation.eulerAngles;
                // The offset is drawn again on every update, so with aimMaxOffset 10 the goal yaw
                // jitters within ±10 degrees each frame, and the Success test uses that frame's
                // jittered rotation.
                rot.y += Random.Range((float)-aimMaxOffset.Value, (float)aimMaxOffset.Value);

                lookRotation = Quaternion.Euler(rot);
            }

            // return success if it is done rotating
            if (Quaternion.Angle(tankTurret.Value.rotation, lookRotation) <= rotationEpsilon.Value)
            {
                return TaskStatus.Success;
            }

            // RotateTowards limits each step to angleSpeed times frame time: at 360 degrees per
            // second and 0.02 s per frame the turret turns at most 7.2 degrees.
            tankTurret.Value.rotation = Quaternion.RotateTowards(tankTurret.Value.rotation, lookRotation,
                angleSpeed.Value * Time.deltaTime);

            // the task isn't done yet - there is still more rotating to do
            return TaskStatus.Running;
        }
    }
}
