/// <summary>
/// Others is 0, so the default value excludes the sending client.
/// </summary>
public enum ReceiverGroup : byte
{
    /// <summary>Event is sent to all clients in the same room but not back to this client.</summary>
    Others = 0,

    /// <summary>Event is sent to all clients in the same room, including this client.</summary>
    All,

    /// <summary>Event is sent only to the Master Client.</summary>
    MasterClient
}
