/*
 * Runs a player tank in a networked match, with the host deciding grade, health and death while
 * ClientRpc methods replay the results on each client. On the host, Awake reads the default grade
 * and maximum health from ValueManager and applies the grade through SetGrade. SetGrade builds
 * each level on top of the level below it, writing move, turn, aim, reload, bullet force and
 * bullet count into the PlayerMovement and PlayerAimAndFire components. Death hides the tank and,
 * on the host, pauses its controls and reports to FightingManager; rebirth restores the spawn pose
 * and, on the host, starts a timed shield, resumes control, drops one grade and refills health.
 * The shieldCor handle is shared by rebirth and RpcSetShield so that only one shield countdown
 * runs at a time, and the remaining RPCs pass game-wide events to the FightingManager,
 * TreasureManager, FightingCamera and FightingUIManager singletons.
 */
using BehaviorDesigner.Runtime.Tasks;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
namespace TankMission
{
    /// <summary>
    /// 坦克控制
    /// </summary>
    public class PlayerHandler : TankHandler
    {
        //出生时无敌时间
        public float bornShieldTime = 3;
        //出生时单位的旋转角度
        private Quaternion bornRota = Quaternion.identity;
        //坦克的默认等级
        public int DefaultGrade { get; set; }
        //出生位置
        private Vector3 bornPos;
        //第2个玩家的坦克颜色
        public Color player2Color;
        //坦克类型
        public TankType tankType;
        //增强特效
        public ParticleSystem upgradeEffect;
        //瞄准开火脚本
        public PlayerAimAndFire aimAndFire;
        //音乐播放器
        private AudioSource audioSource;
        //护盾特效
        public GameObject shield;
        //当前携程
        private Coroutine shieldCor;
        //刚体组件
        private Rigidbody rigidbody;
        //坦克的当前等级
        public int CurrentGrade { get; private set; }
        /// <summary>
        /// 最大血量
        /// </summary>
        public int MaxHealthy
        {
            // Forwards to the PlayerHealthy component, so reading or writing MaxHealthy fetches
            // that component first if needed.
            get
            {
                return Healthy.maxHealthy;
            }
            set
            {
                Healthy.maxHealthy = value;
            }
        }
        /// <summary>
        /// 生命值控制器（延迟加载）
        /// </summary>
        private PlayerHealthy Healthy
        {
            get
            {
                // Unity's bool check on a component is false for both null and a destroyed
                // component, so GetComponent runs again until a PlayerHealthy is found.
                if (!healthy)
                {
                    healthy = GetComponent<PlayerHealthy>();
                }
                return healthy;
            }
        }
        /// <summary>
        /// 生命值控制器
        /// </summary>
        private PlayerHealthy healthy;
        /// <summary>
        /// 机动控制器
        /// </summary>
        PlayerMovement movement;
        //1级时的相关参数
        //1级时的移动速度
        float grade1MoveSpeed = 8;
        //1级时的转动速度
        float grade1RotateSpeed = 360;
        //1级时的瞄准速度
        float grade1AimSpeed = 450;
        //1级时的射击间隔
        float grade1ReloadTime = 1;
        //1级时的子弹速度
        float grade1BulletForce = 14;
        //1级时的子弹数量
        int grade1BulletCount = 1;
        //2级时的转动速度
        float grade2RotateSpeed = 450;
        //2级时的瞄准速度
        float grade2AimSpeed = 540;
        //2级时的射击间隔
        float grade2ReloadTime = 0.8f;
        //2级时的移动速度
        float grade2MoveSpeed = 10;
        //3级时的移动速度
        float grade3MoveSpeed = 12;
        //3级时的子弹速度
        float grade3BulletForce = 17;
        //3级时的射击间隔
        float grade3ReloadTime = 0.6f;
        //4级时的射击间隔
        float grade4ReloadTime = 0.5f;
        //4级时的转动速度
        float grade4RotateSpeed = 600;
        //4级时的瞄准速度
        float grade4AimSpeed = 660f;
        //5级时的子弹数量
        int grade5BulletCount = 2;
        //最高升级到5级
        int maxGrade = 5;
        /// <summary>
        /// Captures the spawn position before anything moves the tank, since RpcBorn returns to
        /// this point. Only the host applies a grade here; on other clients SetGrade is not called,
        /// so their stat fields keep whatever the components already hold.
        /// </summary>
        private void Awake()
        {
            //获取音乐播放器组件
            audioSource = GetComponent<AudioSource>();
            //获取机动组件
            movement = GetComponent<PlayerMovement>();
            //获取刚体组件
            rigidbody = GetComponent<Rigidbody>();
            //记录初始位置
            bornPos = transform.position;
            //音效开关
            audioSource.mute = !Config.openSound;
            //如果是主机
            if (FightingManager.Instance.isHost)
            {
                //获取玩家的默认等级
                DefaultGrade = ValueManager.Instance.targetValues.playerDefaultGrade;
                //获取最大血量
                MaxHealthy = ValueManager.Instance.targetValues.playerHealthy;
                //设置等级
                SetGrade(DefaultGrade);
            }

        }
        /// <summary>
        /// 将该坦克变为玩家2
        /// </summary>
        [ClientRpc]
        public void RpcSetPlayer2()
        {
            //设置坦克类型为玩家2
            tankType = TankType.Player2;
            //设置坦克材质颜色
            MeshRenderer[] renders = GetComponentsInChildren<MeshRenderer>();
            // Reading .material gives each renderer its own material instance, so only this tank
            // turns player2Color and the shared material stays unchanged.
            foreach (var item in renders)
            {
                item.material.color = player2Color;
            }
        }
        /// <summary>
        /// 重新出生（客户端调用）
        /// </summary>
        public override void RpcBorn()
        {
            gameObject.SetActive(true);
            //变成默认状态
            transform.SetPositionAndRotation(bornPos, bornRota);
            // Clears leftover velocity so the tank does not slide away from the spawn point with
            // momentum from before it died.
            rigidbody.velocity = Vector3.zero;
            //重置瞄准状态
            aimAndFire.Reset();
            //关闭无敌效果
            if (shieldCor != null)
            {
                // Stopping the coroutine skips its closing steps, so the shield stays visible and
                // canDamaged stays false until the next ShieldEffect ends.
                StopCoroutine(shieldCor);
            }
            //如果是主机
            if (FightingManager.Instance.isHost)
            {
                //开启无敌效果
                RpcSetShield(bornShieldTime);
                //继续游戏
                RpcContinue();
                //等级变低
                ReduceOneGrade();
                //重置生命值
                Healthy.CurrentHealthy = MaxHealthy;
            }
        }
        /// <summary>
        /// 下降一个等级
        /// </summary>
        private void ReduceOneGrade()
        {
            // Drops one level but never below DefaultGrade. For example, grade 3 with default 1
            // becomes 2, and grade 1 with default 2 is clamped up to 2.
            int grade = CurrentGrade - 1;
            if (grade < DefaultGrade)
            {
                grade = DefaultGrade;
            }
            SetGrade(grade);
        }
        /// <summary>
        /// 坦克死亡（客户端调用）
        /// </summary>
        public override void RpcDestroyed()
        {
            //爆炸特效
            Instantiate(explosion, transform.position + new Vector3(0, 1, 0), Quaternion.identity);
            // The object is hidden before the host pauses it and reports, so a destroyed tank is
            // gone at once on every client that runs this.
            gameObject.SetActive(false);
            //如果是主机
            if (FightingManager.Instance.isHost)
            {
                //暂停游戏
                RpcPause();
                // tankType tells FightingManager which player was lost, so RpcSetPlayer2 must have
                // run for the second tank to be reported as Player2.
                FightingManager.Instance.PlayerDestroyed(tankType);
            }
        }
        /// <summary>
        /// 暂停（客户端调用）
        /// </summary>
        public override void RpcPause()
        {
            //禁止瞄准开火组件
            aimAndFire.canControl = false;
            //禁止机动组件
            movement.canControl = false;
            //声音暂停
            audioSource.Pause();
        }
        /// <summary>
        /// 继续（客户端调用）
        /// </summary>
        public override void RpcContinue()
        {
            //激活瞄准开火组件
            aimAndFire.canControl = true;
            //激活机动组件
            movement.canControl = true;
            //声音播放
            audioSource.Play();
        }
        /// <summary>
        /// 玩家升级
        /// </summary>
        /// <param name="upToMax">一次是否升到顶级</param>
        public void Upgrade(bool upToMax = false)
        {
            // Steps up one level unless asked to go straight to the top or already there. Grade 3
            // goes to 4, while grade 5 is set to 5 again and the effect still plays.
            if (!upToMax && CurrentGrade < maxGrade)
            {
                SetGrade(CurrentGrade + 1);
            }
            else
            {
                SetGrade(maxGrade);
            }
            //显示升级特效
            RpcUpgradeEffect();
        }
        /// <summary>
        /// 显示升级特效（客户端调用）
        /// </summary>
        [ClientRpc]
        public void RpcUpgradeEffect()
        {
            //显示升级强化效果
            upgradeEffect.Play();
        }
        /// <summary>
        /// 显示无敌效果（客户端调用）
        /// </summary>
        /// <param name="time">无敌的时间</param>
        [ClientRpc]
        public void RpcSetShield(float time)
        {
            //关闭护盾
            if (shieldCor != null)
            {
                // Cancels a running shield so its earlier end cannot hide the shield and re-enable
                // damage partway through the new timer.
                StopCoroutine(shieldCor);
            }
            //开启护盾
            shieldCor = StartCoroutine(ShieldEffect(time));
        }
        /// <summary>
        /// 无敌特效
        /// </summary>
        /// <param name="time">无敌的时间</param>
        IEnumerator ShieldEffect(float time)
        {
            //激活护盾
            shield.SetActive(true);
            //如果主机
            if (FightingManager.Instance.isHost)
            {
                //禁止碰撞体检测
                Healthy.canDamaged = false;
            }
            //等待指定时间
            yield return new WaitForSeconds(time);
            // Only the host changes canDamaged, so on clients the shield is purely visual.
            if (FightingManager.Instance.isHost)
            {
                //允许碰撞体检测
                Healthy.canDamaged = true;
            }
            //关闭护盾
            shield.SetActive(false);
        }
        /// <summary>
        /// 升级到指定等级
        /// </summary>
        /// <param name="grade"></param>
        void SetGrade(int grade)
        {
            // Each level first applies the level below, then overrides some stats, so the effects
            // add up. For example, grade 4 runs 3, 2 and 1 and ends with reload 0.5, turn 600, aim
            // 660, move 12, bullet force 17 and one bullet. A grade outside 1–5 matches no case
            // and leaves every stat as it was.
            switch (grade)
            {
                case 1:
                    movement.rotateSpeed = grade1RotateSpeed;
                    movement.moveForwardSpeed = grade1MoveSpeed;
                    aimAndFire.reloadTime = grade1ReloadTime;
                    aimAndFire.AimSpeed = grade1AimSpeed;
                    aimAndFire.bulletForce = grade1BulletForce;
                    aimAndFire.bulletCount = grade1BulletCount;
                    break;
                case 2:
                    SetGrade(1);
                    movement.rotateSpeed = grade2RotateSpeed;
                    aimAndFire.AimSpeed = grade2AimSpeed;
                    aimAndFire.reloadTime = grade2ReloadTime;
                    movement.moveForwardSpeed = grade2MoveSpeed;
                    break;
                case 3:
                    SetGrade(2);
                    aimAndFire.reloadTime = grade3ReloadTime;
                    aimAndFire.bulletForce = grade3BulletForce;
                    movement.moveForwardSpeed = grade3MoveSpeed;
                    break;
                case 4:
                    SetGrade(3);
                    aimAndFire.reloadTime = grade4ReloadTime;
                    movement.rotateSpeed = grade4RotateSpeed;
                    aimAndFire.AimSpeed = grade4AimSpeed;
                    break;
                case 5:
                    SetGrade(4);
                    aimAndFire.bulletCount = grade5BulletCount;
                    break;
            }

            // The nested calls each write their own level here, but the outermost call writes
            // last, so CurrentGrade ends up equal to the requested grade, including one outside
            // 1–5.
            CurrentGrade = grade;
        }
        /// <summary>
        /// 进入冰面（客户端调用）
        /// </summary>
        /// <param name="tankEnterDrag"></param>
        [ClientRpc]
        public void RpcEnterIce(float tankEnterDrag)
        {
            // The host skips this, so the ice drag and the gravity switch are applied only on the
            // other clients.
            if (!FightingManager.Instance.isHost)
            {
                Rigidbody rigidbody = GetComponent<Rigidbody>();
                rigidbody.drag = tankEnterDrag;
                rigidbody.useGravity = false;
            }
        }

        /// <summary>
        /// 离开冰面（客户端调用）
        /// </summary>
        /// <param name="tankDefaultDrag"></param>
        [ClientRpc]
        public void RpcExitIce(float tankDefaultDrag)
        {
            if (!FightingManager.Instance.isHost)
            {
                Rigidbody rigidbody = GetComponent<Rigidbody>();
                rigidbody.drag = tankDefaultDrag;
                rigidbody.useGravity = true;
            }
        }
        /// <summary>
        /// 暂停游戏（客户端调用）
        /// </summary>
        [ClientRpc]
        public void RpcPauseGame()
        {
            // The host skips the call, so FightingManager.Pause runs only on the other clients.
            if (!FightingManager.Instance.isHost)
            {
                FightingManager.Instance.Pause();
            }
        }
        /// <summary>
        /// 开始游戏（客户端调用）
        /// </summary>
        [ClientRpc]
        public void RpcContinueGame()
        {
            // FightingManager.Continue runs only on clients that are not the host.
            if (!FightingManager.Instance.isHost)
            {
                FightingManager.Instance.Continue();
            }
        }
        /// <summary>
        /// 重新开始游戏（客户端调用）
        /// </summary>
        [ClientRpc]
        public void RpcRestartGame()
        {
            // Restart runs only on clients that are not the host.
            if (!FightingManager.Instance.isHost)
            {
                FightingManager.Instance.Restart();
            }
        }
        /// <summary>
        /// 游戏挑战失败（客户端调用）
        /// </summary>
        [ClientRpc]
        public void RpcLoseGame(bool isEagleDestoyed)
        {
            // The eagle flag is passed unchanged to Lose on clients that are not the host.
            if (!FightingManager.Instance.isHost)
            {
                FightingManager.Instance.Lose(isEagleDestoyed);
            }
        }
        /// <summary>
        /// 开始游戏场景（客户端调用）
        /// </summary>
        [ClientRpc]
        public void RpcStartScene()
        {
            // StartScene runs only on clients that are not the host.
            if (!FightingManager.Instance.isHost)
            {
                FightingManager.Instance.StartScene();
            }
        }
        /// <summary>
        /// 玩家2重新加入游戏（客户端调用）
        /// </summary>
        [ClientRpc]
        public void RpcPlayer2Reconnect()
        {
            // Player2Reconnect runs only on clients that are not the host.
            if (!FightingManager.Instance.isHost)
            {
                FightingManager.Instance.Player2Reconnect();
            }
        }
        /// <summary>
        /// 敌人开火（客户端调用）
        /// </summary>
        /// <param name="bulletGO"></param>
        /// <param name="bulletForce"></param>
        /// <param name="spawnPos"></param>
        /// <param name="forward"></param>
        /// <param name="rotation"></param>
        [ClientRpc]
        public void RpcEnemyFire(GameObject bulletGO, float bulletForce, Vector3 spawnPos, Vector3 forward, Quaternion rotation)
        {
            // Only the host enables the Bullet script. Every client makes the body non-kinematic,
            // places it, and gives it the same impulse; for example, forward (0,0,1) with force 14
            // gives an impulse of (0,0,14), which changes velocity by that amount divided by the
            // bullet's mass.
            Bullet bullet = bulletGO.GetComponent<Bullet>();
            if (FightingManager.Instance.isHost)
            {
                bullet.enabled = true;
            }
            Rigidbody rigidbody = bulletGO.GetComponent<Rigidbody>();
            rigidbody.isKinematic = false;
            bulletGO.transform.position = spawnPos;
            bulletGO.transform.rotation = rotation;
            Vector3 impulse = forward * bulletForce;
            rigidbody.AddForce(impulse, ForceMode.Impulse);
            bullet.PlayeFire();
        }
        /// <summary>
        /// 重置财宝（客户端调用）
        /// </summary>
        [ClientRpc]
        public void RpcResetTreasure()
        {
            // Runs on every client, including the host, unlike the FightingManager relays above.
            TreasureManager.Instance.ResetTreasures();
        }
        /// <summary>
        /// 随机设置财宝（客户端调用）
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="startPos"></param>
        [ClientRpc]
        public void RpcSetTreasure(int treaIndex, Vector3 pos, Vector3 startPos)
        {
            // The index, position and start position are passed unchanged, so every client places
            // the same treasure at the same point.
            TreasureManager.Instance.SetTreasure(treaIndex, pos, startPos);
        }
        /// <summary>
        /// 隐藏财宝（客户端调用）
        /// </summary>
        /// <param name="treaIndex"></param>
        [ClientRpc]
        public void RpcHideTreasure(int treaIndex)
        {
            // Hides the treasure with the given index on every client.
            TreasureManager.Instance.HideTreasure(treaIndex);
        }
        /// <summary>
        /// 镜头开始跟随（客户端调用）
        /// </summary>
        [ClientRpc]
        public void RpcCameraStartFollow()
        {
            // Starts camera follow on every client, including the host.
            FightingCamera.Instance.StartFollow();
        }
        /// <summary>
        /// 镜头结束跟随（客户端调用）
        /// </summary>
        [ClientRpc]
        public void RpcCameraOverlook()
        {
            // Switches the camera to the overlook view on every client.
            FightingCamera.Instance.Overlook();
        }
        /// <summary>
        /// 镜头重置（客户端调用）
        /// </summary>
        [ClientRpc]
        public void RpcCameraResetTrans()
        {
            // Resets the camera transform on every client.
            FightingCamera.Instance.ResetTrans();
        }
        /// <summary>
        /// 坦克剩余生命用尽（客户端调用）
        /// </summary>
        [ClientRpc]
        public void RpcLifeUseUp()
        {
            // Only the client that owns this tank switches its camera to the other player and
            // shows the out-of-lives panel.
            if (isLocalPlayer)
            {
                FightingCamera.Instance.FollowOther(tankType);
                FightingUIManager.Instance.ShowLifeUseUpPanel();
            }
        }
        /// <summary>
        /// 游戏开始警报（客户端调用）
        /// </summary>
        [ClientRpc]
        public void RpcAlarm()
        {
            // The alarm plays on every client, including the host.
            FightingManager.Instance.Alarm();
        }
        /// <summary>
        /// 更新玩家剩余生命值显示（客户端调用）
        /// </summary>
        /// <param name="player1Life"></param>
        /// <param name="player2Life"></param>
        [ClientRpc]
        public void RpcUpdatePlayerLifeShow(int player1Life, int player2Life)
        {
            // The post-decrement tests the value that was passed in and then displays one less,
            // never below zero. For example, 3 shows 2, 1 shows 0, and 0 shows 0.
            FightingUIManager.Instance.SetPlayer1Life(player1Life-- > 0 ? player1Life : 0);
            FightingUIManager.Instance.SetPlayer2Life(player2Life-- > 0 ? player2Life : 0);
        }
        /// <summary>
        /// 更新敌人的剩余数量（客户端调用）
        /// </summary>
        /// <param name="count"></param>
        [ClientRpc]
        public void RpcUpdateEnemyCount(int count)
        {
            // The count is shown exactly as received.
            FightingUIManager.Instance.SetEnemyCount(count);
        }
        /// <summary>
        /// 更新关卡名称（客户端调用）
        /// </summary>
        /// <param name="name"></param>
        [ClientRpc]
        public void RpcUpdateStageName(string name)
        {
            // Sets the stage name on every client, including the host.
            FightingUIManager.Instance.SetStageName(name);
        }
        /// <summary>
        /// 显示游戏结束面板
        /// </summary>
        /// <param name="win"></param>
        [ClientRpc]
        public void RpcShowGameOverPanel(bool win, bool nextStageButtonInteractable, int player1DestroyEnemy, int player2DestroyEnemy)
        {
            // Only the host receives nextStageButtonInteractable; other clients always get false,
            // so only the host can enable the next-stage button.
            if (FightingManager.Instance.isHost)
            {
                FightingUIManager.Instance.ShowGameOverPanel(win, nextStageButtonInteractable, player1DestroyEnemy, player2DestroyEnemy);
            }
            else
            {
                FightingUIManager.Instance.ShowGameOverPanel(win, false, player1DestroyEnemy, player2DestroyEnemy);
            }
        }
    }
}
