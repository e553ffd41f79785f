/*
 * Singleton camera with three modes, chosen in Update in priority order: orbit the base, overlook
 * from above, or follow a player tank. Nothing moves until followTarget has been set by SetTarget,
 * StartFollow or FollowOther. The base mode first glides to a point above the base. It then
 * parents itself under a pivot at basePos and turns the pivot, so the camera circles the base.
 * ResetTrans returns to the overlook state. OnGUI draws an FPS readout and shadow toggles.
 */
using System.Collections;
using UnityEngine;

namespace TankMission
{
    public class FightingCamera : MonoBehaviour
    {
        public static FightingCamera Instance { get; private set; }
        /// <summary>
        /// Compared against squared distance, so 0.05 becomes 0.0025.
        /// </summary>
        public float arriveThrehold = 0.05f;
        /// <summary>
        /// Used as the Lerp factor deltaTime*smoothing: at 60 fps the camera covers about 13% of
        /// the remaining gap each frame.
        /// </summary>
        public float smoothing = 8f;
        public Vector3 overlookPos = new Vector3(16.25f, 30, 16.25f);
        public Vector3 followOffset = new Vector3(0, 30, -5);
        public Vector3 basePos = new Vector3(16.25f, 1f, 1.25f);
        public float rotateBaseAngleSpeed = 15;
        public float lookBaseSpeed = 0.1f;
        public float rotateBasePosSpeed = 0.1f;
        public float rotateBaseHight = 15;
        public float rotateBaseDistance = 8;

        public bool onGUI = true;

        /// <summary>
        /// While this is null, Update returns early and the camera does not move in any mode.
        /// </summary>
        GameObject followTarget;
        Quaternion followRotation = Quaternion.Euler(65, 0, 0);
        Quaternion overlookRotation = Quaternion.Euler(90, 0, 0);
        bool isOverlook = true, arriveTarget, isLookBase;
        private Camera camera;
        private GameObject rotateCenter;
        private AudioSource audioSource;

        void Awake ()
        {
            audioSource = GetComponent<AudioSource>();
            Instance = this;
            camera = GetComponent<Camera>();
            // The pivot that the base orbit turns; it is placed at basePos once, in Awake.
            rotateCenter = new GameObject("RotateCenter");
            rotateCenter.transform.position = basePos;
            audioSource.mute = !Config.openSound;
        }

        public void SetTarget ()
        {
            // The host follows player1 from FightingManager, and a client searches the scene for
            // the Player2 handler; if none is found, followTarget stays unchanged.
            if (FightingManager.Instance.isHost) {
                followTarget = FightingManager.Instance.player1.gameObject;
            }
            else {
                var ps = FindObjectsOfType<PlayerHandler> ();
                foreach (var p in ps) {
                    if (p.tankType == TankType.Player2) {
                        followTarget = p.gameObject;
                        return;
                    }
                }
            }
        }

        public void FollowOther (TankType thisPlayer)
        {
            // Switches to the other player's tank: Player1 gets player2 from FightingManager, and
            // anyone else gets the Player1 handler found in the scene.
            if (thisPlayer == TankType.Player1) {
                followTarget = FightingManager.Instance.player2.gameObject;
            }
            else {
                var ps = FindObjectsOfType<PlayerHandler> ();
                foreach (var p in ps) {
                    if (p.tankType == TankType.Player1) {
                        followTarget = p.gameObject;
                        return;
                    }
                }
            }
        }


        void Update ()
        {
            if (followTarget == null) {
                return;
            }

            // Base mode takes priority over both overlook and follow once LookBase has been
            // called.
            if (isLookBase) {
                LookingBase ();
                return;
            }

            if (isOverlook) {
                Overlooking ();
            }
            else {
                Following ();
            }
        }

        /// <summary>
        /// Overlooks for the given time and then switches to follow mode, even if Overlook() was
        /// called in between.
        /// </summary>
        public void Overlook (float time)
        {
            StartCoroutine (OverlookCor (time));
        }

        public void Overlook ()
        {
            isOverlook = true;
        }

        public void LookBase ()
        {
            isLookBase = true;
        }

        void LookingBase ()
        {
            if (!arriveTarget) {
                var target = basePos + followOffset;
                var sqrMag = Vector3.SqrMagnitude(target - transform.position);
                if (sqrMag > arriveThrehold * arriveThrehold) {
                    transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * smoothing);
                }
                else {
                    arriveTarget = true;
                }
            }
            else {
                // The camera is parented once, so its local position is then measured from the
                // pivot at basePos.
                if (transform.parent == null) {
                    transform.parent = rotateCenter.transform;
                }
                var targetRotate = Quaternion.LookRotation(basePos - transform.position);
                transform.rotation = Quaternion.Lerp(transform.rotation, targetRotate, Time.deltaTime * lookBaseSpeed);  
                var localPosition = transform.localPosition;
                var target = localPosition;
                target.y = rotateBaseHight;
                target.z = rotateBaseDistance;    
                // The factor deltaTime*speed*0.1 is tiny: at 60 fps with speed 0.1 it is about
                // 0.00017, so the height and distance change very slowly.
                transform.localPosition = Vector3.Lerp(localPosition, target, Time.deltaTime * rotateBasePosSpeed * 0.1f); 
                // Turns the pivot about Y at rotateBaseAngleSpeed (15 degrees per second by
                // default), carrying the child camera around the base.
                transform.parent.rotation = Quaternion.Euler(new Vector3(0, transform.parent.rotation.eulerAngles.y + Time.deltaTime * rotateBaseAngleSpeed, 0));    
            }
        }

        public void ResetTrans ()
        {
            isOverlook = true;
            isLookBase = false;
            arriveTarget = false;
            // The camera is detached before the world position is set; the pivot keeps whatever
            // rotation it had reached.
            transform.parent = null;
            transform.position = overlookPos;
            transform.rotation = overlookRotation;
        }

        public void StartFollow ()
        {
            SetTarget ();
            isOverlook = false;
        }

        IEnumerator OverlookCor (float time)
        {
            isOverlook = true;
            yield return new WaitForSeconds (time);
            isOverlook = false;
        }

        void Overlooking ()
        {
            transform.position = Vector3.Lerp (transform.position, overlookPos, Time.deltaTime * smoothing);
            transform.rotation = Quaternion.Lerp (transform.rotation, overlookRotation, Time.deltaTime * smoothing);
        }

        void Following ()
        {
            var target = followTarget.transform.position + followOffset;
            transform.position = Vector3.Lerp (transform.position, target, Time.deltaTime * smoothing);
            transform.rotation = Quaternion.Lerp (transform.rotation, followRotation, Time.deltaTime * smoothing);
        }

        public void PlayAlarm ()
        {
            audioSource.Play ();
        }

        void OnGUI ()
        {
            if (!onGUI) {
                return;
            }
            // FPS comes from one frame's deltaTime, so the shown value changes from frame to
            // frame.
            GUI.TextField (new Rect(0, 150, 200, 50), "FPS: " + (1/Time.deltaTime));
            if (GUI.Button (new Rect(200, 150, 200, 50), "    no shadow    "))
            {
                QualitySettings.shadows = ShadowQuality.Disable;
            }
            if (GUI.Button (new Rect(400, 150, 200, 50), "    open shadow    "))
            {
                QualitySettings.shadows = ShadowQuality.All;
            }
        }
    }
}
