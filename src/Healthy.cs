/*
 * Abstract network component exposing a health value that subclasses read and write.
 */
using UnityEngine.Networking;

namespace TankMission
{
    public abstract class Healthy : NetworkBehaviour
    {
        public abstract int CurrentHealthy
        {
            get;
            set;
        }
    }

}
