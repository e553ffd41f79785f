/*
 * Behavior Designer action that fires one enemy bullet each time it runs and returns Success at
 * once. It takes a pooled bullet at the turret's FirePosition child and passes it to
 * FightingManager.EnemyFire with the set force and the muzzle pose.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace TankMission
{
    [TaskDescription("坦克炮塔朝向目标，目标消失返回任务失败")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}RotateTowardsIcon.png")]
    public class Fire : Action
    {

        public SharedTransform tankTurret;  
        private Transform firePostion;
        public SharedFloat bulletForce = 12;
        public override void OnAwake()
        {
            base.OnAwake ();
            // The muzzle is found once, when the task awakes, so tankTurret must already hold a
            // turret with a child named FirePosition.
            firePostion = tankTurret.Value.FindChild ("FirePosition");
        }

        public override TaskStatus OnUpdate()
        {
            GenerateBullet ();
            return TaskStatus.Success;
        }

        private void GenerateBullet()
        {
            var bullet = ObjectPool.Instance.PopBullet (BulletType.EnemyDefault, firePostion.position, firePostion.rotation);
            // Position, forward direction and rotation are read from the muzzle at the time of
            // firing, so the shot follows the turret's current aim.
            FightingManager.Instance.EnemyFire (bullet, bulletForce.Value, firePostion.position, firePostion.forward, firePostion.rotation);
        }
    }
}
