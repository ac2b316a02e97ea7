using System;

/// <summary>
/// GameAndActor is 3, so test a single bit with HasFlag or a mask, not with equality.
/// </summary>
[Flags]
public enum PropertyTypeFlag : byte
{
    None = 0,

    /// <summary>
    /// Will apply to the in-game room state (use PhotonNetwork.room).
    /// </summary>
    Game = 1 << 0,

    /// <summary>
    /// Will apply to actors (use PhotonPlayer.customProperties).
    /// </summary>
    Actor = 1 << 1,

    /// <summary>
    /// Will apply to actors and game state (all custom properties).
    /// </summary>
    GameAndActor = Game | Actor,
}
