/*
 * Network manager that spawns the two player tanks on the server and handles disconnects. The
 * first player added becomes player 1 at its spawn point, every later one becomes player 2, and
 * each is registered with FightingManager. A client that loses its connection waits for it to
 * return and otherwise goes back to the start scene. On the server, a disconnect removes player 2
 * and tells FightingManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;

namespace TankMission
{
    public class MyNetworkManager : NetworkManager
    {
        public Vector3 player1SpawnPos;
        public Vector3 player2SpawnPos;

        /// <summary>
        /// Cleared in OnStopHost, so the next hosted session again gives its first player the
        /// player 1 slot.
        /// </summary>
        private bool isPlayer1Join = false;
        private bool hasDisconnect = false;
        private NetworkConnection player2Conn;

        public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (!isPlayer1Join)
            {
                GameObject player = Instantiate(playerPrefab, player1SpawnPos, Quaternion.identity);
                PlayerHandler ph = player.GetComponent<PlayerHandler>();
                ph.tankType = TankType.Player1;
                FightingManager.Instance.player1 = ph;
                NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
                isPlayer1Join = true;
            }
            else
            {
                player2Conn = conn;
                GameObject player = Instantiate(playerPrefab, player2SpawnPos, Quaternion.identity);
                PlayerHandler ph = player.GetComponent<PlayerHandler>();
                ph.tankType = TankType.Player2;
                FightingManager.Instance.player2 = ph;
                NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
                FightingManager.Instance.Player2Join();
            }
        }

        public override void OnStopHost()
        {
            base.OnStopHost();
            isPlayer1Join = false;
        }

        public override void OnClientDisconnect(NetworkConnection conn)
        {
            // The flag ensures only one reconnect wait runs at a time. It is cleared when the wait
            // ends.
            if (hasDisconnect)
                return;
            // hasDisconnect is false at this point, so this sets it to true.
            hasDisconnect = !hasDisconnect;
            StartCoroutine(WaitReConnect());
        }

        IEnumerator WaitReConnect()
        {
            yield return new WaitForSecondsRealtime(2f);
            if (!IsClientConnected())
            {
                // A client already in the scene with build index 0 only has its flag cleared.
                if (SceneManager.GetActiveScene().buildIndex != 0)
                {
                    StopClient();
                    yield return new WaitForSecondsRealtime(1f);
                    hasDisconnect = false;
                    GameSceneManager.Instance.LoadStartScene();
                }
            }
            hasDisconnect = false;
        }

        public override void OnServerDisconnect(NetworkConnection conn)
        {
            base.OnServerDisconnect(conn);
            NetworkServer.DestroyPlayersForConnection(conn);
            // Both the dropped connection's players and player 2's are destroyed, whichever
            // connection dropped.
            NetworkServer.DestroyPlayersForConnection(player2Conn);
            if (FightingManager.Instance.player2)
            {
                Destroy(FightingManager.Instance.player2.gameObject);
            }
            FightingManager.Instance.Player2Disconnect();
        }
    }
}
