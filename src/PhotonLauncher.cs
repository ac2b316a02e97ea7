/*
 * Drives Photon matchmaking for quick play and swaps both players' setup before loading the game
 * scene. Connect sets isConnecting, then either joins a random room or first connects, with
 * OnConnectedToMaster doing the join. A failed random join creates a room capped at
 * MaxPlayersPerRoom. When another player arrives, the master client randomizes colours and sends
 * its side, nickname, loadout and user id by RPC. The other client stores these and replies
 * through ReplySlaveInfo, and the master then loads "Game". The failure callbacks set
 * HasFailedConnection, which ConnectionTest reads.
 */
using UnityEngine;
using ExitGames.Client.Photon;


public class PhotonLauncher : Photon.PunBehaviour
{
    #region Public Variables

    /// <summary>
    /// Only the two failure callbacks set this, always to true; nothing here resets it.
    /// </summary>
    public bool HasFailedConnection { get; private set; }

    [Tooltip("The maximum number of players per room. When a room is full, it can't be joined by new players, and so new room will be created")]
    public byte MaxPlayersPerRoom = 2;

    #endregion
    
    public SimpleButton connectButton;
    public SimpleButton disconnectButton;

    #region Private Variables

    /// <summary>
    /// True from Connect until Disconnect. While it is set, reaching the master server goes on to
    /// join a room.
    /// </summary>
    bool isConnecting;

    /// <summary>
    /// The Photon Loglevel. Makes output errors and/or information.
    /// </summary>
    public PhotonLogLevel Loglevel = PhotonLogLevel.Informational;

    #endregion

    #region MonoBehaviour CallBacks

    // Use this for initialization
    void Start()
    {
        // No lobby is joined automatically. automaticallySyncScene makes the master's LoadLevel
        // move everyone in the room to the same scene.
        PhotonNetwork.autoJoinLobby = false;
        PhotonNetwork.automaticallySyncScene = true;
        PhotonNetwork.logLevel = Loglevel;
        // GameInfo.playerUser must be set before Start, since its nickname becomes the Photon
        // player name.
        PhotonNetwork.playerName = GameInfo.playerUser.nickname;

        // The buttons are wired here, so they do nothing before Start runs.
        connectButton.OnButtonRelease += Connect;
        disconnectButton.OnButtonRelease += Disconnect;
    }

    #endregion
    
    public void Disconnect()
    {
        // A later connection, such as TestConnect's, joins no room unless Connect asks again.
        isConnecting = false;
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }
    }

    /// <summary>
    /// Start the connection process.
    /// - If already connected, we attempt joining a random room
    /// - if not yet connected, Connect this application instance to Photon Cloud Network
    /// </summary>
    public void Connect()
    {
        isConnecting = true;
        if (PhotonNetwork.connected)
        {
            // When already connected, matchmaking starts at once; otherwise the join happens in
            // OnConnectedToMaster once the connection is up.
            PhotonNetwork.JoinRandomRoom();
        }
        else
        {
            // The game version passed here keeps clients of different versions apart.
            PhotonNetwork.ConnectUsingSettings(GameInfo.gameVersion);
        }
    }

    public void TestConnect()
    {
        // Connects without setting isConnecting, so reaching the master server joins no room.
        // ConnectionTest uses this to probe connectivity.
        PhotonNetwork.ConnectUsingSettings(GameInfo.gameVersion);
    }

#region Photon.PunBehaviour CallBacks

    public override void OnConnectedToMaster()
    {
        Debug.Log("OnConnectedToMaster() was called by PUN");

        // Only a connection started through Connect goes on to matchmaking.
        if (isConnecting)
        {
            PhotonNetwork.JoinRandomRoom();
        }
    }

    public override void OnConnectionFail(DisconnectCause cause)
    {
        Log.Net("OnConnectionFail() was called by PUN", LogType.Error);
        HasFailedConnection = true;
    }

    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Log.Net("OnFailedToConnectToPhoton() was called by PUN", LogType.Error);
        HasFailedConnection = true;
    }

    public override void OnDisconnectedFromPhoton()
    {
        Debug.LogWarning("OnDisconnectedFromPhoton() was called by PUN");
    }

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        Log.Net("OnPhotonRandomJoinFailed() was called by PUN. No random room available, so we create one." +
            "\nCalling: PhotonNetwork.CreateRoom(...);", LogType.Error);

        // With the default of 2, the room is full once a second player joins. A null name lets the
        // server generate one.
        RoomOptions options = new RoomOptions() { MaxPlayers = MaxPlayersPerRoom };
        PhotonNetwork.CreateRoom(null, options, null);
    }

    public override void OnJoinedRoom()
    {
        Debug.Log("OnJoinedRoom() called by PUN. Now this client is in a room.");
    }
#endregion

    private void PrepareGameInfo()
	{
        // Only the master client sets up the match; any other client just logs an error.
        if (!PhotonNetwork.isMasterClient)
        {
            Debug.LogError("PhotonNetwork : Trying to Load a level but we are not the master Client");
        }
        else
        {
            Debug.Log("PhotonNetwork : Loading Level");

            // Set game info
            InitMasterInfo();
        }
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer other)
    {
        Debug.Log("OnPhotonPlayerConnected() " + other.NickName);

        if (PhotonNetwork.isMasterClient)
        {
            Debug.Log("OnPhotonPlayerConnected isMasterClient " + PhotonNetwork.isMasterClient);
            // Only the master reacts to an arriving player by preparing and sending the match
            // info.
            PrepareGameInfo();
        }
    }

    private void InitMasterInfo()
    {
        GameInfo.RandomizePlayerColor();
        GameInfo.SetGameType(GameType.quickPlay);
        // The other client is sent the opposite colour, so if the master is white it receives
        // false and plays black. The call needs FirebaseSystem.CurrentUser to be set.
        photonView.RPC("InitSlaveInfo", PhotonTargets.Others, !GameInfo.isPlayerWhite, GameInfo.playerUser.nickname, 
            GameInfo.playerUser.GetLoadoutArray(-1), FirebaseSystem.CurrentUser.UserId);
    }

    /// <summary>
    /// Called by Master after Slave enters the room.
    /// Store game info to send back.
    /// </summary>
    [PunRPC]
    void InitSlaveInfo(bool isPlayerWhite, string opponentName, StoneType[] opponentLoadout, string firebaseUserId)
    {
        // The colour arrives already inverted by the master, so it is stored as is.
        GameInfo.isPlayerWhite = isPlayerWhite;
        GameInfo.opponentUser = new JellyUser(opponentName, opponentLoadout, firebaseUserId);
        GameInfo.SetGameType(GameType.quickPlay);

        StoneType[] loadout = GameInfo.playerUser.GetLoadoutArray(-1);
        // Replies only to the master with this client's own nickname, loadout and user id. Like
        // the master, it needs FirebaseSystem.CurrentUser to be set.
        photonView.RPC("ReplySlaveInfo", PhotonTargets.MasterClient, GameInfo.playerUser.nickname, loadout,
            FirebaseSystem.CurrentUser.UserId);
    }

    /// <summary>
    /// Called by Slave after Master replies with its game info.
    /// </summary>
    [PunRPC]
    void ReplySlaveInfo(string opponentName, StoneType[] opponentLoadout, string firebaseUserId)
    {
        GameInfo.opponentUser = new JellyUser(opponentName, opponentLoadout, firebaseUserId);

        // Only the master receives ReplySlaveInfo, so only it loads "Game"; automaticallySyncScene
        // brings the other client along.
        PhotonNetwork.LoadLevel("Game");
    }
}
