using UnityEngine;

/// <summary>
/// Defines the OnPhotonSerializeView method to make it easy to implement correctly for observable scripts.
/// </summary>
public interface IPunObservable
{
    /// <summary>
    /// The reading side must consume values in the same order and types as the writing side sent
    /// them.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
