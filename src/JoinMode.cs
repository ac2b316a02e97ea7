/// <summary>
/// Byte-backed with explicit values 0 to 3, so the numbers stay fixed if members are reordered.
/// </summary>
public enum JoinMode : byte
{
    /// <summary>
    /// Default behavior of matchmaking. This will only join an existing room and return an error if this fails.
    /// </summary>
    Default = 0,

    /// <summary>
    /// If the desired room doesn't exist, it will be created using the parameters provided. In the process, the room will let you override its actual (empty) properties with the Filter parameters.
    /// </summary>
    CreateIfNotExists = 1,

    /// <summary>
    /// The join will also do a rejoin as needed, while creating nonexisting rooms automatically.
    /// </summary>
    JoinOrRejoin = 2,

    /// <summary>
    /// This will only (re)join a room or return an error. This is useful when returning to a room that was closed when everyone left it.
    /// </summary>
    RejoinOnly = 3,
}
