/// <summary>
/// Ranks log detail in three steps, from errors only to full output.
/// </summary>
public enum PhotonLogLevel
{
    ErrorsOnly,
    Informational,
    Full,
}
