// Stand-in for Photon PUN classic's types that Jelly's scripts use: Photon.MonoBehaviour and
// Photon.PunBehaviour (the callbacks), PhotonView (RPCs by view id), PhotonPlayer, RoomOptions and the
// small enums and attributes. The network itself is in PhotonNetwork.cs and PhotonPeer.cs.
using System;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    /// <summary>
    /// PhotonNetwork calls these on the main thread, in each PunBehaviour of the current scene.
    /// </summary>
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
    /// <summary>The relay refused the connection or could not be reached.</summary>
    ExceptionOnConnect,
    /// <summary>The relay did not answer in time.</summary>
    DisconnectByClientTimeout,
    /// <summary>The relay closed the connection.</summary>
    DisconnectByServerLogic,
    /// <summary>The connection broke.</summary>
    Exception,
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
    internal PhotonPlayer(string nickName)
    {
        NickName = nickName;
    }

    public string NickName { get; set; }
}

public class RoomOptions
{
    /// <summary>
    /// A room with this many players is full; 0 means no limit.
    /// </summary>
    public byte MaxPlayers { get; set; }
}

public class TypedLobby
{
}

/// <summary>
/// The scene gives each view a viewID; an RPC reaches the view with the same id in the receiver's scene.
/// </summary>
public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.SendRpc(this, methodName, target, parameters);
    }
}
