/*
 * Explosion effect that, on Start, lays its scorch decal flat at a fixed height with a random
 * spin, pushes nearby rigidbodies outward, and fades the decal after a delay. The object destroys
 * itself when the 3 s fade ends. A static list holds live instances so that Clear can remove them
 * all at once.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace TankMission
{
    public class Explosion : MonoBehaviour
    {
        public Renderer boomTexture;
        public GameObject trail;
        public float boomTextureDisappearTime = 3;

        public float explosionForce = 10;
        public float explosionRadius = 2;
        [Range(0, 0.1f)]
        public float explosionTextureY = 0.08f;

        /// <summary>
        /// Filled in OnEnable and emptied in OnDestroy, so it holds the explosions that exist now.
        /// </summary>
        private static List<Explosion> instances = new List<Explosion>();

        public static void Clear ()
        {
            foreach (var e in instances) {
                Destroy (e.gameObject);
            }
            instances.Clear ();
        }

        void Awake ()
        {
            // The sound setting is read once in Awake, so a later change does not affect an
            // explosion that already exists.
            GetComponent<AudioSource> ().mute = !Config.openSound;
        }

        void OnEnable ()
        {
            instances.Add (this);
        }

        void OnDestroy ()
        {
            instances.Remove (this);
        }

        // Use this for initialization
        void Start ()
        {
            // With the default delay of 3, the fade starts at 3 s and the object is destroyed at 6
            // s, when the 3 s fade ends.
            Destroy (gameObject, boomTextureDisappearTime + 3);

            var pos = boomTexture.transform.position;
            pos.y = explosionTextureY;
            boomTexture.transform.position = pos;

            // An X rotation of 90 lays the decal on the ground, and the random Z rotation spins it
            // about its normal.
            boomTexture.transform.rotation = Quaternion.Euler (90, 0, Random.Range (0f, 360f));
            boomTexture.material.DOFade (0, 3).SetDelay (boomTextureDisappearTime);
            if (trail) {
                trail.transform.position = pos;
            }
            AddExplosionForce ();
        }

        void AddExplosionForce ()
        {
            Collider[] colls = Physics.OverlapSphere (transform.position, explosionRadius);

            foreach (Collider col in colls) {
                Rigidbody rb = col.GetComponent<Rigidbody> ();
                // Objects tagged Bullet are not pushed; every other rigidbody in the radius is
                // pushed, and the force falls off with distance up to explosionRadius.
                if (rb && rb.tag != "Bullet") {
                    rb.AddExplosionForce (explosionForce, transform.position, explosionRadius);
                }
            }
        }
    }
}
