/// <summary>
/// Fixed is 0, so an unset field means fixed ownership; the other values follow declaration order.
/// </summary>
public enum OwnershipOption
{
    /// <summary>
    /// Ownership is fixed. Instantiate with PhotonNetwork.Instantiate will set the (initial) owner automatically.
    /// </summary>
    Fixed,

    /// <summary>
    /// Ownership can be taken away from the current owner who can't object.
    /// </summary>
    Takeover,

    /// <summary>
    /// Ownership can be requested with PhotonView.RequestOwnership but the current owner has to agree to give up ownership. The owner has to implement IPunCallbacks.OnOwnershipRequested to react the ownership requests.
    /// </summary>
    Request,
}
