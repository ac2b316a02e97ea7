/// <summary>
/// Marks a log entry as normal output or as an error.
/// </summary>
public enum LogType
{
    Normal,
    Error,
}
