/*
 * Turns a tank turret toward the angle of an on-screen aim joystick and fires when that joystick
 * is released. It then shows a reload ring that fills over reloadTime and fades out. Joystick
 * callbacks on the local player set targetAngle and the touch flag, and Update turns the turret
 * and advances the reload timer each frame. A shot sets reloading, which blocks further shots
 * until Reload clears it, and a coroutine sends one server command per bullet. The server takes a
 * bullet from the pool, spawns it on the network and tells every client to place it at the muzzle
 * and push it forward.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace TankMission
{
    public class PlayerAimAndFire : NetworkBehaviour
    {
        public GameObject tankTurret;

        [SyncVar]
        public float AimSpeed = 450f; // 坦克炮筒瞄准速度 角度/秒

        [SyncVar]
        public float bulletForce = 14; // 子弹发射动力

        [SyncVar]
        public float reloadTime = 1.0f; // 子弹上膛时间

        [SyncVar]
        public float reloadAnimationDuration = 0.5f; // 上膛动画持续时间
        [SyncVar]
        public int bulletCount = 1; // 发射子弹数

        [SyncVar]
        public bool canControl = true; // 是否可控制

        private ETCJoystick aimJoy;
        private Image reloadFillImage;
        private Image reloadBG;
        private Image reloadOutlineImage;

        private bool isJoystickTouch = false;

        private float targetAngle; // 摇杆控制的目标转向角度

        private Transform firePostion; // 发射子弹的位置

        private float spawnBulletDelta = 0.1f; // 连续发射时每发子弹的间隔
        private bool reloading = false; // 是否上膛 如果没上膛 则不能发射
        private float reloadTimer = 0f; // 冷却计时器
        bool isReloadAnimation;

        PlayerHandler player;
        
        private Tween reloadFillTween, reloadBGTween, reloadOutlineTween;

        private void Awake()
        {
            // The turret's first child is used as the muzzle: bullets are placed at its position
            // and rotation and pushed along its forward axis.
            firePostion = tankTurret.transform.GetChild(0);
            player = GetComponent<PlayerHandler>();

            // 配置摇杆
            aimJoy = ETCInput.GetControlJoystick("AimJoystick");
            reloadBG = aimJoy.GetComponent<Image>();
            reloadFillImage = aimJoy.transform.Find("FillImage").GetComponent<Image>();
            reloadOutlineImage = aimJoy.transform.Find("OutlineImage").GetComponent<Image>();

            // Awake runs on every copy of the tank, so every copy subscribes to the same shared
            // aim joystick; the isLocalPlayer checks in the handlers make only the local player's
            // copy react.
            aimJoy.onMoveStart.AddListener(OnJoystickMoveStart);
            aimJoy.onMove.AddListener(OnJoystickMove);
            aimJoy.onMoveEnd.AddListener(OnJoystickTouchEnd);

            InitFillImageAnimation();
        }

        // Update is called once per frame
        private void Update()
        {
            if (!isLocalPlayer)
            {
                return;
            }

            if (!canControl)
            {
                return;
            }

            if (isJoystickTouch)
            {
                MoveToTargetAngle();
            }

            if (reloading)
            {
                Reload();
            }
        }

        private void LateUpdate()
        {
            if (!isLocalPlayer)
            {
                return;
            }

            if (!canControl)
            {
                return;
            }

            // The ring background and fill stay shown while the joystick is visible, a reload is
            // counting or the fade is playing; otherwise only the background is hidden here, and
            // OnAnimationComplete hides the rest.
            if (aimJoy.visible || reloading || isReloadAnimation)
            {
                reloadBG.enabled = true;
                reloadFillImage.enabled = true;
            }
            else
            {
                reloadBG.enabled = false;
            }
        }

        private void OnEnable()
        {
            canControl = true;
        }

        private void OnDisable()
        {
            canControl = false;
        }

        /// <summary>
        /// 当玩家的坦克死亡后 对状态重置
        /// </summary>
        public void Reset()
        {
            // Clearing reloading lets the next release of the joystick fire at once.
            reloadFillImage.fillAmount = 0f;
            reloadTimer = 0f;
            isJoystickTouch = false;
            reloading = false;
        }

        /// <summary>
        /// 转向
        /// </summary>
        private void MoveToTargetAngle()
        {
            // 获取角度
            Vector3 eulerAngles = Vector3.zero;
            // MoveTowardsAngle turns the shorter way round and caps each step at AimSpeed times
            // the frame time, so at 450 degrees per second and a 0.02 s frame the turret turns at
            // most 9 degrees; only yaw is kept, so pitch and roll become zero.
            eulerAngles.y = Mathf.MoveTowardsAngle(tankTurret.transform.rotation.eulerAngles.y, targetAngle, AimSpeed * Time.deltaTime);
            tankTurret.transform.rotation = Quaternion.Euler(eulerAngles);
        }

        #region 摇杆信息

        /// <summary>
        /// 瞄准转向
        /// </summary>
        /// <param name="vector2"></param>
        public void OnJoystickMove(Vector2 vector2)
        {
            if (!isLocalPlayer)
            {
                return;
            }

            targetAngle = Tools.GetAngle(vector2.x, vector2.y);
        }

        /// <summary>
        /// 开始触摸瞄准摇杆
        /// </summary>
        public void OnJoystickMoveStart()
        {
            if (!isLocalPlayer)
            {
                return;
            }

            isJoystickTouch = true;
        }

        /// <summary>
        /// 触摸结束了瞄准摇杆
        /// </summary>
        public void OnJoystickTouchEnd()
        {
            if (!isLocalPlayer)
            {
                return;
            }

            isJoystickTouch = false;
            // Releasing the stick is the trigger: a shot is tried on every release, and Fire drops
            // it while a reload runs.
            Fire();
        }

        #endregion

        #region 瞄准与炮筒转动

        /// <summary>
        ///开火
        /// </summary>
        private void Fire()
        {
            // reloading is set before the coroutine starts, so a release during a burst or the
            // reload is ignored.
            if (!reloading && tankTurret.activeInHierarchy)
            {
                reloading = true;
                StartCoroutine(GenerateBullet());
            }
        }

        IEnumerator GenerateBullet()
        {
            // Each bullet is its own server command, spaced spawnBulletDelta apart; with
            // bulletCount 3 the commands go at 0, 0.1 and 0.2 seconds while the reload timer is
            // already counting.
            for (int i = 0; i < bulletCount; i++)
            {
                CmdFire();
                yield return new WaitForSeconds(spawnBulletDelta);
            }
        }
        
        /// <summary>
        /// 真正的炮弹生成与发射
        /// </summary>
        [Command]
        private void CmdFire()
        {
            // 炮弹会在所有客户端上都生成 只是服务器的hit方法会搞定破坏
            GameObject bulletGo = ObjectPool.Instance.PopBullet(BulletType.PlayerDefault,firePostion.position,firePostion.rotation);
            // The bullet is spawned on the network before RpcFire so clients can resolve the
            // GameObject passed in the call.
            NetworkServer.Spawn(bulletGo);
            
            RpcFire(bulletGo);
        }

        /// <summary>
        /// 服务器通知所有客户端生成这颗子弹
        /// </summary>
        /// <param name="bulletGo"></param>
        [ClientRpc]
        private void RpcFire(GameObject bulletGo)
        {
            Bullet bulletScirpt = bulletGo.GetComponent<Bullet>();
            bulletScirpt.hurtInf.attacker.type = player.tankType;
            
            // 只有服务器才能操作子弹去搞事情
            if (FightingManager.Instance.isHost)
            {
                // The Bullet component runs only where FightingManager reports isHost; elsewhere
                // the bullet only moves under physics.
                bulletScirpt.enabled = true;
            }

            Rigidbody rigidbody = bulletGo.GetComponent<Rigidbody>();
            // The bullet is made non-kinematic and moved to this client's own muzzle before the
            // impulse, so each client launches it from where it sees the turret.
            rigidbody.isKinematic = false;
            bulletGo.transform.position = firePostion.position;
            bulletGo.transform.rotation = firePostion.rotation;
            Vector3 resultForce = firePostion.forward * bulletForce;
            // With ForceMode.Impulse the force is divided by mass: bulletForce 14 on a body of
            // mass 1 gives a launch speed of 14 units per second.
            rigidbody.AddForce(resultForce, ForceMode.Impulse);
            bulletScirpt.PlayeFire();
        }

        /// <summary>
        /// 上膛
        /// </summary>
        private void Reload()
        {
            reloadTimer += Time.deltaTime;
            // The fill is the elapsed fraction of reloadTime; with reloadTime 1 and 0.02 s frames
            // it grows 0.02 per frame and is full after 50 frames.
            reloadFillImage.fillAmount = reloadTimer / reloadTime;
            if (reloadTimer >= reloadTime)
            {
                reloading = false;
                reloadTimer = 0f;
                // isReloadAnimation keeps the ring shown in LateUpdate until the fade completes.
                PlayHideImageAnimation();
            }
        }

        #region 圆环动画相关

        void InitFillImageAnimation()
        {
            reloadFillImage.enabled = false;
            reloadOutlineImage.enabled = false;
            
            // 准备动画
            reloadFillTween = reloadFillImage.DOFade(0, reloadAnimationDuration).SetEase(Ease.InQuad).SetAutoKill(false).Pause();
            reloadBGTween = reloadBG.DOFade(0, reloadAnimationDuration).SetEase(Ease.InQuad).SetAutoKill(false).Pause();
            // From() makes the outline start at alpha 1 and fade to the image's own alpha over 0.2
            // seconds.
            reloadOutlineTween = reloadOutlineImage.DOFade(1, 0.2f).From().SetEase(Ease.InQuad).SetAutoKill(false).Pause();
            
            
            // Only reloadFillTween has a completion callback. reloadBGTween runs for the same
            // duration, so both finish together.
            reloadFillTween.OnComplete(OnAnimationComplete);
        }

        /// <summary>
        /// 渐隐动画执行完成
        /// </summary>
        void OnAnimationComplete() // 动画执行完成的监听
        {
            isReloadAnimation = false;
            
            // Rewinding puts each image back to its starting alpha, so the next fade starts from a
            // fully visible ring.
            reloadFillTween.Rewind();
            reloadBGTween.Rewind();
            reloadOutlineTween.Rewind();
            
            // 隐藏圆环图片
            reloadBG.enabled = false;
            reloadFillImage.enabled = false;
            reloadOutlineImage.enabled = false;
        }

        /// <summary>
        /// 显示 Outline
        /// </summary>
        void PlayHideImageAnimation()
        {
            reloadOutlineImage.enabled = true;
            reloadFillTween.Play();
            reloadBGTween.Play();
            reloadOutlineTween.Play();
            isReloadAnimation = true;
        }

        #endregion

        #endregion
    }
}
