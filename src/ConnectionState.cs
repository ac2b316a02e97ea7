/// <summary>
/// Detailed connection state of the client. Values are same as in Photon 3.
/// </summary>
public enum ConnectionState
{
    /// <summary>
    /// Not running. Only resets the PeerBase if needed. Changed in OpCommonRelationRequest, if this triggers a Disconnect.
    /// </summary>
    Disconnected,

    /// <summary>
    /// Currently trying to connect to a server. Changed in Connect.
    /// </summary>
    Connecting,

    /// <summary>
    /// Started a Connect call, opens any TCP connection and when that's done, calls get into relevant methods.
    /// </summary>
    Connected,

    /// <summary>
    /// Informational value, when the connection gets closed in a clean way.
    /// </summary>
    Disconnecting,

    /// <summary>
    /// Only used by the AppId request / property internally.
    /// </summary>
    InitializingApplication,
}
