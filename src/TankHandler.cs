/*
 * Abstract networked tank base that declares ClientRpc hooks for birth, destruction, pause and
 * resume for subclasses to implement, and holds the explosion object they share.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace TankMission
{
    public abstract class TankHandler : NetworkBehaviour
    {
        public GameObject explosion;

        /// <summary>
        /// 当坦克出生时呼叫
        /// </summary>
        [ClientRpc]
        public abstract void RpcBorn();

        /// <summary>
        /// 当坦克被摧毁式使用
        /// </summary>
        [ClientRpc]
        public abstract void RpcDestroyed();

        /// <summary>
        /// 当坦克被炸弹摧毁时呼叫
        /// </summary>
        /// <param name="attacker">发出炸弹的坦克类型</param>
        [ClientRpc]
        public virtual void RpcDestroyedByBomb(TankType attacker)
        {
            // By default the attacker is ignored and a bomb kill is handled as an ordinary
            // destruction; subclasses may override this to use it.
            RpcDestroyed();
        }

        /// <summary>
        /// 当坦克暂停时
        /// </summary>
        [ClientRpc]
        public abstract void RpcPause();

        /// <summary>
        /// 当坦克从暂停恢复时
        /// </summary>
        [ClientRpc]
        public abstract void RpcContinue();
    }
}
