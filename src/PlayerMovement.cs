/*
 * Drives the tank hull from an on-screen move joystick. The hull turns toward the stick's angle at
 * rotateSpeed and drives forward only while its heading is within maxAngleDelta of that angle.
 * Joystick callbacks on the local player set targetAngle and the move flag, and Update turns and
 * moves each frame. Touch start and end also send a server command that switches every client's
 * engine sound between the move and idle clips.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace TankMission
{
    public class PlayerMovement : NetworkBehaviour
    {
        [Header("玩家坦克转向速度 角度/秒")]
        [SyncVar]
        public float rotateSpeed = 360;

        [SyncVar]
        [Header("玩家坦克向前行驶最大角度差，摇杆角度与坦克朝向角度的差的绝对值小于这个值才进行移动")]
        public float maxAngleDelta = 15;

        [Header("玩家坦克向前行驶速度 米/秒")]
        [SyncVar]
        public float moveForwardSpeed = 8;

        [SyncVar]
        public bool canControl = true; // 玩家是否可以操作坦克

        private ETCJoystick moveJoy;

        private float targetAngle;

        private bool isJoystickMove = false;

        // 组件缓存
        private Rigidbody rigidbody;

        public AudioClip idle;
        public AudioClip move;
        private AudioSource engineAudio;
        private void Awake()
        {
            rigidbody = GetComponent<Rigidbody>();
            engineAudio = GetComponent<AudioSource>();
            // All copies of the tank subscribe to the shared move joystick, and the isLocalPlayer
            // checks let only the local copy respond; the end of a move comes from onTouchUp.
            moveJoy = ETCInput.GetControlJoystick("MoveJoystick");

            moveJoy.onMoveStart.AddListener(OnJoystickMoveStart);
            moveJoy.onMove.AddListener(OnJoystickMove);
            moveJoy.onTouchUp.AddListener(OnJoystickMoveEnd);
        }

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

            if (isJoystickMove)
            {
                MoveToTargetAngle();
                // The hull always turns first, and a forward velocity is set only once the heading
                // is close enough to the stick.
                if (canMoveForward())
                {
                    MoveForward();
                }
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

        #region 坦克移动相关

        private bool canMoveForward()
        {
            // 判断当前朝向与摇杆朝向是否相差角度大于 maxAngleDelta
            float currentAngle = transform.rotation.eulerAngles.y;
            // DeltaAngle gives the signed shortest difference: from 350 to a target of 10 it is
            // 20, over the default 15, so there is no move; from 5 to 15 it is 10, so the tank
            // moves.
            float deltaAngle = Mathf.DeltaAngle(currentAngle, targetAngle);
            // 计算绝对值
            deltaAngle = deltaAngle > 0 ? deltaAngle : -deltaAngle;
            if (deltaAngle <= maxAngleDelta)
            {
                return true;
            }

            return false;
        }

        private void MoveForward()
        {
            // 根据摇杆的 推动程度判断前进速度
            float horizontalValue = ETCInput.GetAxis("MoveH");
            float verticalValue = ETCInput.GetAxis("MoveV");

            // 抹掉负值
            horizontalValue = horizontalValue > 0 ? horizontalValue : -horizontalValue;
            verticalValue = verticalValue > 0 ? verticalValue : -verticalValue;

            // Speed grows with the squared push, and the 1.1 factor lets a near-full push reach
            // full speed: 0.6 on both axes gives 0.72 × 1.1 = 0.792, or 6.336 m/s at the default
            // 8.
            float speedIntensity = (horizontalValue * horizontalValue + verticalValue * verticalValue) * 1.1f;
            speedIntensity = speedIntensity > 1 ? 1 : speedIntensity;

            rigidbody.velocity = transform.forward * moveForwardSpeed * speedIntensity;
        }

        /// <summary>
        /// 朝摇杆x>y方向转向
        /// </summary>
        private void MoveToTargetAngle()
        {
            // 获取角度
            Vector3 eulerAngles = Vector3.zero;
            // At 360 degrees per second and a 0.02 s frame the hull turns at most 7.2 degrees, and
            // pitch and roll become zero.
            eulerAngles.y = Mathf.MoveTowardsAngle(transform.rotation.eulerAngles.y, targetAngle, rotateSpeed * Time.deltaTime);
            transform.rotation = Quaternion.Euler(eulerAngles);
        }

        #region 摇杆控制相关

        /// <summary>
        /// 得到摇杆的角度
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
        /// 开始触摸摇杆
        /// </summary>
        public void OnJoystickMoveStart()
        {
            if (!isLocalPlayer)
            {
                return;
            }

            isJoystickMove = true;
            CmdPlayMove();
        }

        /// <summary>
        /// 触摸结束摇杆
        /// </summary>
        public void OnJoystickMoveEnd()
        {
            if (!isLocalPlayer)
            {
                return;
            }

            isJoystickMove = false;
            CmdPlayIdle();
        }

        #endregion

        #endregion

        #region 音效

        [Command]
        void CmdPlayIdle()
        {
            // The server relays through the RPC so every client hears the engine change.
            RpcPlayIdle();
        }

        [Command]
        void CmdPlayMove()
        {
            RpcPlayMove();
        }

        [ClientRpc]
        void RpcPlayIdle()
        {
            engineAudio.clip = idle;
            engineAudio.Play();
        }

        [ClientRpc]
        void RpcPlayMove()
        {
            engineAudio.clip = move;
            engineAudio.Play();
        }

        #endregion
    }
}
