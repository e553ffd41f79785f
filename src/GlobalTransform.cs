/*
 * Each frame copies world position, Euler rotation and lossy scale into public fields.
 */
using UnityEngine;

namespace TankMission
{
public class GlobalTransform : MonoBehaviour {
    public Vector3 position;
    public Vector3 rotation;
    public Vector3 scale;
    void Update () {
        position =transform.position;
        rotation =transform.rotation.eulerAngles;
        scale = transform.lossyScale;
    }
}
}
