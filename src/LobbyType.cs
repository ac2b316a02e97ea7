public enum LobbyType : byte
{
    /// <summary>Use this for standard matchmaking. This lobby exists implicitly. You don't have to join it.</summary>
    Default = 0,

    /// <summary>Lobby supports SQL-like filters for matchmaking. Room properties are declared to use for matchmaking when the room is created. This lowers performance compared to the standard filter, so use this type only when needed.</summary>
    SqlLobby = 2,

    /// <summary>
    /// No member has the value 1, so casting 1 gives an unnamed LobbyType.
    /// </summary>
    AsyncRandomLobby = 3
}
