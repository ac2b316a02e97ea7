/**
 * Declares if and how this PhotonView will synchronize. Set in Editor or just before instantiating the PhotonView.
 **/

public enum ViewSynchronization
{
    /// <summary>Off. Note: While observed, Instantiation data is not sent with updates, so it gets cleared when updates are applied.</summary>
    Off = 0,

    /// <summary>(Default) Sends updates (need observed component) and sends creation parameters with each update.</summary>
    ReliableDeltaCompressed = 1,

    /// <summary>[OFF/NOT RECOMMENDED] Does not clean deltas. This option is not recommended as it will break the server state without chance of recovery.</summary>
    Unreliable = 2,

    /// <summary>[OFF/NOT RECOMMENDED] Does not clean deltas. This option is not recommended as it will break the server state without chance of recovery.</summary>
    UnreliableOnChange = 3,
}
