// Stand-in for Mirror networking and its Ignorance transport, which can't be had here. Commands and
// ClientRpcs are plain calls on the same object, as for the host in Mirror's host mode. The server
// listens on TCP and keeps one connection, with a player of its own, for each open client socket; no
// state crosses processes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Mirror
{
    /// <summary>
    /// These attributes only mark members in this stub; in Mirror they are woven into synced fields
    /// and remote calls.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class SyncVarAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { }

    public class NetworkConnectionToClient
    {
        public int connectionId;
        internal TcpClient socket;
        internal GameObject player;
    }

    public static class NetworkServer
    {
        public static bool active;
        public static Dictionary<int, NetworkConnectionToClient> connections = new Dictionary<int, NetworkConnectionToClient>();
        static TcpListener listener;
        static int nextId;
        static GameObject playerPrefab;

        internal static void Listen(string address, int port, GameObject prefab)
        {
            playerPrefab = prefab;
            listener = new TcpListener(IPAddress.Parse(address), port);
            listener.Start();
            active = true;
            Debug.Log("Server listening on " + address + ":" + port);
        }

        internal static NetworkConnectionToClient Add(TcpClient socket) => connections[++nextId] = new NetworkConnectionToClient { connectionId = nextId, socket = socket };

        /// <summary>Each frame: takes new client sockets, each with a player of its own, and drops the closed ones with theirs.</summary>
        internal static void Poll()
        {
            while (listener != null && listener.Pending())
                Add(listener.AcceptTcpClient()).player = Object.Instantiate(playerPrefab);
            foreach (var c in connections.Values.Where(c => c.socket != null && c.socket.Client.Poll(0, SelectMode.SelectRead) && c.socket.Available == 0).ToList())
            {
                c.socket.Close();
                Object.Destroy(c.player);
                connections.Remove(c.connectionId);
            }
        }

        /// <summary>
        /// Does nothing in this stub, whereas Mirror's NetworkServer.Spawn spawns the object on
        /// connected clients.
        /// </summary>
        public static void Spawn(GameObject obj) { }
        public static void Destroy(GameObject obj) => Object.Destroy(obj);

        internal static void Shutdown()
        {
            listener?.Stop();
            listener = null;
            foreach (var c in connections.Values)
                c.socket?.Close();
            connections.Clear();
            active = false;
            NetworkClient.connection?.Close();
            NetworkClient.connection = null;
            NetworkClient.active = false;
            NetworkClient.localPlayer = null;
        }
    }

    public static class NetworkClient
    {
        public static bool active;
        public static NetworkIdentity localPlayer;
        internal static TcpClient connection;
    }

    public static class NetworkTime
    {
        /// <summary>
        /// Fixed at 0 here, unlike Mirror, which measures round-trip time.
        /// </summary>
        public static double rtt => 0;
    }

    public class NetworkIdentity : MonoBehaviour
    {
        /// <summary>
        /// Here netId is the Unity instance ID, not an id that the server assigns as in Mirror.
        /// </summary>
        public uint netId => (uint)GetInstanceID();
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkIdentity netIdentity => GetComponent<NetworkIdentity>();
        public uint netId => netIdentity.netId;
        public bool isServer => NetworkServer.active;
        public bool isLocalPlayer => NetworkClient.localPlayer != null && NetworkClient.localPlayer == netIdentity;
        public bool isClient => NetworkClient.active && (!NetworkServer.active || isLocalPlayer);
        public bool isServerOnly => isServer && !isClient;
        public virtual void OnStartClient() { }
    }

    public class NetworkAnimator : NetworkBehaviour { }

    public class IgnoranceThreaded : MonoBehaviour
    {
        public int CommunicationPort = 7777;
        public string ServerBindAddress = "127.0.0.1";
    }

    public class NetworkManager : MonoBehaviour
    {
        public string networkAddress = "localhost";
        public GameObject playerPrefab;

        public void StartServer()
        {
            IgnoranceThreaded transport = GetComponent<IgnoranceThreaded>();
            NetworkServer.Listen(transport.ServerBindAddress, transport.CommunicationPort, playerPrefab);
        }

        /// <summary>Joins this process's server, else connects to networkAddress; then spawns the local player.</summary>
        public void StartClient()
        {
            int port = GetComponent<IgnoranceThreaded>().CommunicationPort;
            if (NetworkServer.active)
                NetworkServer.Add(null);
            else
            {
                TcpClient socket = new TcpClient();
                try
                {
                    if (!socket.ConnectAsync(networkAddress, port).Wait(3000))
                        throw new TimeoutException("timed out");
                }
                catch (Exception e)
                {
                    socket.Close();
                    Debug.LogError("Could not connect to " + networkAddress + ":" + port + ": " + e.GetBaseException().Message);
                    return;
                }
                NetworkClient.connection = socket;
            }
            NetworkClient.active = true;
            GameObject player = Instantiate(playerPrefab);
            NetworkClient.localPlayer = player.GetComponent<NetworkIdentity>();
            foreach (NetworkBehaviour b in player.GetComponentsInChildren<NetworkBehaviour>())
                b.OnStartClient();
        }
    }
}
