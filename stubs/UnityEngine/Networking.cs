// Stand-in for UNet (UnityEngine.Networking): one process is the host, so RPCs, commands and
// SyncVars are plain; the manager, server, connections and LAN discovery keep their state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Networking
{
	[AttributeUsage(AttributeTargets.Field)] public class SyncVarAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute { }

	public class NetworkBehaviour : MonoBehaviour
	{
		[field: NonSerialized] public bool isLocalPlayer { get; internal set; }
	}

	public class NetworkConnection
	{
		public int connectionId;
		public string address;
		internal readonly List<GameObject> players = new List<GameObject>();
	}

	public static class NetworkServer
	{
		internal static readonly List<NetworkConnection> connections = new List<NetworkConnection>();
		internal static NetworkConnection local;
		private static int nextId;
		public static bool active { get; internal set; }

		/// <summary>
		/// Does nothing here, unlike UNet, where the server spawns the object on every ready
		/// client.
		/// </summary>
		public static void Spawn(GameObject obj) { }

		public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
		{
			conn.players.Add(player);
			foreach (NetworkBehaviour b in player.GetComponentsInChildren<NetworkBehaviour>(true)) b.isLocalPlayer = conn == local;
			return true;
		}

		public static void DestroyPlayersForConnection(NetworkConnection conn)
		{
			if (conn == null) return;
			foreach (GameObject p in conn.players) Object.Destroy(p);
			conn.players.Clear();
		}

		public static void DisconnectAll() { connections.RemoveAll(c => c != local); }

		internal static NetworkConnection Connect(string address)
		{
			NetworkConnection conn = new NetworkConnection { connectionId = nextId++, address = address };
			connections.Add(conn);
			return conn;
		}

		internal static void Reset()
		{
			connections.Clear();
			local = null;
			nextId = 0;
		}
	}

	public class NetworkManager : MonoBehaviour
	{
		public static NetworkManager singleton;
		public GameObject playerPrefab;
		public string networkAddress = "localhost";
		public int networkPort = 7777;
		[NonSerialized] public bool isNetworkActive;
		[NonSerialized] private bool clientConnected;
		[NonSerialized] private int attempt;

		private void Awake()
		{
			if (singleton != null && singleton != this)
			{
				Destroy(gameObject);
				return;
			}
			singleton = this;
			DontDestroyOnLoad(gameObject);
		}

		public void StartHost()
		{
			attempt++;
			NetworkServer.Reset();
			NetworkServer.active = true;
			NetworkServer.local = NetworkServer.Connect("localClient");
			isNetworkActive = clientConnected = true;
			OnServerAddPlayer(NetworkServer.local, 0);
		}

		public void StopHost()
		{
			OnStopHost();
			foreach (NetworkConnection c in NetworkServer.connections) NetworkServer.DestroyPlayersForConnection(c);
			NetworkServer.Reset();
			NetworkServer.active = false;
			StopClient();
		}

		/// <summary>No host is ever reachable from this process: the attempt fails after a second.</summary>
		public void StartClient()
		{
			isNetworkActive = true;
			clientConnected = false;
			StartCoroutine(FailConnect(new NetworkConnection { address = networkAddress }, attempt));
		}

		private IEnumerator FailConnect(NetworkConnection conn, int started)
		{
			yield return new WaitForSecondsRealtime(1f);
			if (started == attempt && isNetworkActive) OnClientDisconnect(conn);
		}

		public void StopClient()
		{
			attempt++;
			isNetworkActive = clientConnected = false;
		}

		public bool IsClientConnected() { return clientConnected; }

		public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
		{
			NetworkServer.AddPlayerForConnection(conn, Instantiate(playerPrefab), playerControllerId);
		}

		public virtual void OnStopHost() { }
		public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }
		public virtual void OnServerDisconnect(NetworkConnection conn) { NetworkServer.DestroyPlayersForConnection(conn); }

		/// <summary>Host: a second device connects to the running host and asks for its player.</summary>
		internal static void ConnectRemote()
		{
			if (singleton && NetworkServer.active) singleton.OnServerAddPlayer(NetworkServer.Connect("127.0.0.1"), 0);
		}

		/// <summary>Host: the last connected second device leaves.</summary>
		internal static void DisconnectRemote()
		{
			NetworkConnection conn = NetworkServer.connections.LastOrDefault(c => c != NetworkServer.local);
			if (conn == null || !singleton) return;
			NetworkServer.connections.Remove(conn);
			singleton.OnServerDisconnect(conn);
		}
	}

	/// <summary>LAN discovery: keeps its state and sends nothing; the host delivers broadcasts.</summary>
	public class NetworkDiscovery : MonoBehaviour
	{
		[NonSerialized] private bool server, client;
		public bool running { get { return server || client; } }
		public bool isServer { get { return server; } }
		public bool isClient { get { return client; } }

		public bool Initialize() { return true; }
		public bool StartAsServer() { return Begin(true); }
		public bool StartAsClient() { return Begin(false); }
		private bool Begin(bool asServer)
		{
			if (running) return false;
			server = asServer;
			client = !asServer;
			return true;
		}
		public void StopBroadcast() { server = client = false; }

		public virtual void OnReceivedBroadcast(string fromAddress, string data) { }

		/// <summary>Host: a broadcast reaches every discovery listening as a client.</summary>
		internal static void DeliverBroadcast(string address, string data)
		{
			foreach (NetworkDiscovery d in FindObjectsOfType<NetworkDiscovery>())
				if (d.isClient) d.OnReceivedBroadcast(address, data);
		}
	}
}

namespace UnityEngine.Networking.NetworkSystem
{
	internal class Placeholder { }
}
