/// <summary>
/// Two encryption modes with fixed codes: payload 0, datagram 10.
/// </summary>
public enum EncryptionMode
{
    PayloadEncryption = 0,
    DatagramEncryption = 10,
}
