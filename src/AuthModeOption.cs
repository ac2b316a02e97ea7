/// <summary>
/// Implicit values are Auth 0, AuthOnce 1 and AuthOnceWss 2; inserting a member shifts the later
/// ones.
/// </summary>
public enum AuthModeOption
{
    /// <summary>Uses PhotonNetwork.AuthValue to authenticate once and connect to Name Server, Master and Game servers.</summary>
    Auth,
    /// <summary>Uses PhotonNetwork.AuthValues only for Name Server connection but expects Master and Game to use a token.</summary>
    AuthOnce,
    /// <summary>Uses PhotonNetwork.AuthValues only for Name Server and Master but uses a WSS connection to the Game server. Also uses a token.</summary>
    AuthOnceWss,
}
