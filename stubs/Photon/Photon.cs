// Stand-in for Photon PUN classic. TODO: the relay.
using System;

namespace ExitGames.Client.Photon
{
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnConnectionFail(DisconnectCause cause) { }
        public virtual void OnDisconnectedFromPhoton() { }
        public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
    }
}

public enum DisconnectCause
{
    ExceptionOnConnect,
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
}

public struct PhotonMessageInfo
{
}

public class PhotonStream
{
}

[AttributeUsage(AttributeTargets.Method)]
public sealed class PunRPC : Attribute
{
}

public class PhotonPlayer
{
    public string NickName { get; set; }
}

public class RoomOptions
{
    public byte MaxPlayers { get; set; }
}

public class TypedLobby
{
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;

    public void RPC(string methodName, PhotonTargets target, params object[] parameters) => throw new NotImplementedException();
}

public static class PhotonNetwork
{
    public static bool autoJoinLobby { get; set; }
    public static bool automaticallySyncScene { get; set; }
    public static bool connected { get; }
    public static bool isMasterClient { get; }
    public static PhotonLogLevel logLevel { get; set; }
    public static string playerName { get; set; }

    public static bool ConnectUsingSettings(string gameVersion) => throw new NotImplementedException();
    public static bool JoinRandomRoom() => throw new NotImplementedException();
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) => throw new NotImplementedException();
    public static void Disconnect() => throw new NotImplementedException();
    public static void LoadLevel(string levelName) => throw new NotImplementedException();
}
