/// <summary>
/// These constants are keys 0, 1 and 2; the 0 and 10 noted under Mode match EncryptionMode.
/// </summary>
public static class EncryptionDataParameters
{
    // 0 = no encryption (default)
    // 10 = Datagram encryption with GCM
    public const byte Mode = 0;
    // null
    public const byte Secret1 = 1;
    // null
    public const byte Secret2 = 2;
}
