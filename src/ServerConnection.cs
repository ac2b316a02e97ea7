/// <summary>
/// Names the three server kinds a client connects to: master, game and name.
/// </summary>
public enum ServerConnection
{
    MasterServer,
    GameServer,
    NameServer,
}
