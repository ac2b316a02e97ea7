// Stand-in for Photon PUN classic's PhotonNetwork: one client per process, talking through a
// PhotonPeer to the room relay in stubs/Cloud at JELLY_PHOTON_SERVER (default 127.0.0.1:5055).
// Everything that comes in (relay messages, the peer's closing, a Disconnect) is handled in order on
// the main thread (UnityEngine.Host.Context); the callbacks go to each Photon.PunBehaviour of the
// scene that is current then. As PUN, LoadLevel pauses that queue until the scene is loaded.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using ExitGames.Client.Photon;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class PhotonNetwork
{
    static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
    static readonly Dictionary<(Type, string), MethodInfo> rpcMethods = new Dictionary<(Type, string), MethodInfo>();
    static int drainPosted;
    static PhotonPeer peer;
    static bool inRoom;
    static int playerId, masterId;
    static string loadingScene;
    static int loadingFrame;

    public static bool autoJoinLobby { get; set; }
    public static bool automaticallySyncScene { get; set; }
    public static bool connected { get; private set; }
    public static bool isMasterClient => inRoom && masterId == playerId;
    public static PhotonLogLevel logLevel { get; set; }

    /// <summary>
    /// The NickName that the others of a room see; it is sent when this client joins or creates a room.
    /// </summary>
    public static string playerName { get; set; }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (peer != null)
        {
            Debug.LogWarning("PhotonNetwork: ConnectUsingSettings() while connecting or connected.");
            return false;
        }
        string endpoint = Environment.GetEnvironmentVariable("JELLY_PHOTON_SERVER");
        if (string.IsNullOrEmpty(endpoint)) endpoint = "127.0.0.1:5055";
        Info("PhotonNetwork: connecting to " + endpoint + ", game version " + gameVersion);
        peer = new PhotonPeer(
            (from, message) => Enqueue(() => { if (from == peer) Handle(message); }),
            (from, cause) => Enqueue(() => Lost(from, cause)));
        peer.Connect(endpoint, gameVersion);
        return true;
    }

    public static bool JoinRandomRoom()
    {
        if (!CanJoin("JoinRandomRoom")) return false;
        peer.Send(new JObject { ["op"] = "join", ["name"] = playerName });
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!CanJoin("CreateRoom")) return false;
        peer.Send(new JObject { ["op"] = "create", ["name"] = playerName, ["room"] = roomName, ["max"] = roomOptions?.MaxPlayers ?? 0 });
        return true;
    }

    /// <summary>
    /// Closes the connection, which leaves the room; OnDisconnectedFromPhoton follows on the main thread.
    /// </summary>
    public static void Disconnect()
    {
        if (peer == null) return;
        Info("PhotonNetwork: disconnecting");
        peer.Close();
        peer = null;
        connected = false;
        inRoom = false;
        Enqueue(() => Raise(b => b.OnDisconnectedFromPhoton()));
    }

    /// <summary>
    /// Loads the scene here and, with automaticallySyncScene in a room, on the other clients of the room.
    /// </summary>
    public static void LoadLevel(string levelName)
    {
        if (automaticallySyncScene && inRoom) peer.Send(new JObject { ["op"] = "load", ["scene"] = levelName });
        Load(levelName);
    }

    internal static void SendRpc(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        if (!connected || !inRoom)
        {
            Debug.LogWarning("PhotonNetwork: RPC \"" + methodName + "\" needs a room; it is not sent.");
            return;
        }
        peer.Send(new JObject
        {
            ["op"] = "rpc",
            ["view"] = view.viewID,
            ["method"] = methodName,
            ["target"] = target.ToString(),
            ["args"] = JArray.FromObject(parameters ?? new object[0]),
        });
    }

    static bool CanJoin(string operation)
    {
        if (!connected || inRoom)
        {
            Debug.LogError("PhotonNetwork: " + operation + "() needs a connection and no room.");
            return false;
        }
        return true;
    }

    static void Handle(JObject message)
    {
        if (logLevel == PhotonLogLevel.Full) Debug.Log("PhotonNetwork: received " + message.ToString(Newtonsoft.Json.Formatting.None));
        switch ((string)message["op"])
        {
            case "welcome":
                connected = true;
                playerId = (int)message["id"];
                Info("PhotonNetwork: connected as player " + playerId);
                Raise(b => b.OnConnectedToMaster());
                break;
            case "joined":
                inRoom = true;
                masterId = (int)message["master"];
                Info("PhotonNetwork: joined room " + message["room"]);
                Raise(b => b.OnJoinedRoom());
                break;
            case "joinFailed":
                var codeAndMsg = new object[] { (short)message["code"], (string)message["msg"] };
                Raise(b => b.OnPhotonRandomJoinFailed(codeAndMsg));
                break;
            case "createFailed":
                Debug.LogError("PhotonNetwork: CreateRoom failed: " + message["code"] + " " + message["msg"]);
                break;
            case "entered":
                Info("PhotonNetwork: player " + message["id"] + " entered the room");
                Raise(b => b.OnPhotonPlayerConnected(new PhotonPlayer((string)message["name"])));
                break;
            case "left":
                masterId = (int)message["master"];
                Info("PhotonNetwork: player " + message["id"] + " left the room; the master is " + masterId);
                break;
            case "rpc":
                ExecuteRpc((int)message["view"], (string)message["method"], (JArray)message["args"]);
                break;
            case "load":
                if (automaticallySyncScene) Load((string)message["scene"]);
                break;
        }
    }

    static void Lost(PhotonPeer from, DisconnectCause cause)
    {
        if (from != peer) return;
        bool wasConnected = connected;
        peer = null;
        connected = false;
        inRoom = false;
        Info("PhotonNetwork: connection " + (wasConnected ? "lost: " : "failed: ") + cause);
        if (wasConnected) Raise(b => b.OnConnectionFail(cause));
        else Raise(b => b.OnFailedToConnectToPhoton(cause));
        // As in PUN, OnDisconnectedFromPhoton follows either.
        Raise(b => b.OnDisconnectedFromPhoton());
    }

    static void Load(string scene)
    {
        try
        {
            SceneManager.LoadScene(scene);
        }
        catch (Exception e)
        {
            Debug.LogError("PhotonNetwork: LoadLevel(" + scene + "): " + e.Message);
            return;
        }
        loadingScene = scene;
        loadingFrame = Host.FrameCount;
    }

    /// <summary>
    /// Calls the [PunRPC] method of that name on the components of the view with that id, with the
    /// arguments converted back to the parameter types.
    /// </summary>
    static void ExecuteRpc(int viewId, string methodName, JArray args)
    {
        PhotonView view = Host.Components<PhotonView>().Find(v => v.viewID == viewId);
        if (view == null)
        {
            Debug.LogWarning("PhotonNetwork: RPC \"" + methodName + "\" for view " + viewId + ", which is not in scene "
                + Host.SceneName + "; dropped.");
            return;
        }
        bool found = false;
        foreach (UnityEngine.MonoBehaviour behaviour in Host.Components<UnityEngine.MonoBehaviour>())
        {
            if (behaviour.gameObject != view.gameObject) continue;
            MethodInfo method = FindRpc(behaviour.GetType(), methodName);
            if (method == null) continue;
            found = true;
            try
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length != args.Count)
                {
                    throw new ArgumentException(args.Count + " arguments for " + parameters.Length + " parameters");
                }
                var values = new object[parameters.Length];
                for (int i = 0; i < values.Length; i++) values[i] = args[i].ToObject(parameters[i].ParameterType);
                method.Invoke(behaviour, values);
            }
            catch (Exception e)
            {
                Exception error = e is TargetInvocationException ? e.InnerException : e;
                Debug.LogError("PhotonNetwork: RPC " + behaviour.GetType().Name + "." + methodName + ": " + error);
            }
        }
        if (!found) Debug.LogError("PhotonNetwork: view " + viewId + " has no [PunRPC] method \"" + methodName + "\".");
    }

    static MethodInfo FindRpc(Type type, string name)
    {
        if (rpcMethods.TryGetValue((type, name), out MethodInfo found)) return found;
        for (Type t = type; found == null && t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (method.Name == name && method.IsDefined(typeof(PunRPC), false))
                {
                    found = method;
                    break;
                }
            }
        }
        return rpcMethods[(type, name)] = found;
    }

    static void Raise(Action<Photon.PunBehaviour> callback)
    {
        foreach (Photon.PunBehaviour behaviour in Host.Components<Photon.PunBehaviour>())
        {
            try
            {
                callback(behaviour);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    static void Info(string message)
    {
        if (logLevel >= PhotonLogLevel.Informational) Debug.Log(message);
    }

    static void Enqueue(Action action)
    {
        inbox.Enqueue(action);
        if (Interlocked.Exchange(ref drainPosted, 1) == 0) Host.Context.Post(_ => Drain(), null);
    }

    /// <summary>
    /// Runs the queued actions in order; while a LoadLevel is pending it waits for the next frame.
    /// </summary>
    static void Drain()
    {
        Volatile.Write(ref drainPosted, 0);
        while (!inbox.IsEmpty)
        {
            if (Paused())
            {
                if (Interlocked.Exchange(ref drainPosted, 1) == 0) Host.Context.Post(_ => Drain(), null);
                return;
            }
            if (!inbox.TryDequeue(out Action action)) continue;
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError("PhotonNetwork: " + e);
            }
        }
    }

    static bool Paused()
    {
        if (loadingScene == null) return false;
        if (Host.FrameCount > loadingFrame && Host.SceneName == loadingScene)
        {
            loadingScene = null;
            return false;
        }
        if (Host.FrameCount > loadingFrame + 2)
        {
            Debug.LogWarning("PhotonNetwork: scene " + loadingScene + " was not loaded; messages go on in " + Host.SceneName + ".");
            loadingScene = null;
            return false;
        }
        return true;
    }
}
