/*
 * Scene-persistent singleton for LAN discovery: the first instance survives scene loads, and later
 * copies destroy themselves. When a host's broadcast is heard, it stops discovery, loads the fight
 * scene, points NetworkManager at the sender's address and connects as a client from a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace TankMission
{
    public class MyNetworkDiscovery : NetworkDiscovery
    {
        public static MyNetworkDiscovery Instance
        {
            get; private set;
        }

        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }

        public override void OnReceivedBroadcast(string fromAddress, string data)
        {
            StopBroadcast();
            GameSceneManager.Instance.LoadFightScene();
            // The address is set before the coroutine's first StartClient call, which comes at
            // least 0.2 seconds later.
            NetworkManager.singleton.networkAddress = fromAddress;
            // 可能延时
            StartCoroutine(Connect());
        }

        IEnumerator Connect()
        {
            // Real-time waits are unaffected by timeScale. If the client has not connected after a
            // second, it tries once more.
            yield return new WaitForSecondsRealtime(0.2f);
            NetworkManager.singleton.StartClient();
            yield return new WaitForSecondsRealtime(1f);
            if (!NetworkManager.singleton.IsClientConnected())
            {
                NetworkManager.singleton.StartClient();
            }
        }
    }
}
