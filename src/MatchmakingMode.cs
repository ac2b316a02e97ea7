/// <summary>
/// Byte-backed with implicit values FillRoom 0, SerialMatching 1 and RandomMatching 2, so
/// reordering members changes what each number means.
/// </summary>
public enum MatchmakingMode : byte
{
    /// <summary>
    /// Join rooms in the original way - the rooms in the room list are checked in the order of the server list, and the player(s) will be added to the first room with at least 1 free slot.
    /// </summary>
    FillRoom,

    /// <summary>
    /// Fills up rooms (oldest first) to ensure players are not split up unnecessarily while others might want to play. When sorting the room list by MaxPlayers (asc), the rooms will be sorted by "most likely to fill up" while keeping rooms with zero players at the end of the list.
    /// </summary>
    SerialMatching,

    /// <summary>
    /// Joins a (sql-)random room. Expected properties must be defined in the room list beforehand - they could be custom room properties or the ones defined in TypedLobby.
    /// </summary>
    RandomMatching,
}
