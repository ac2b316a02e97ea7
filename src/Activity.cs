/// <summary>
/// Declares a single Process call that returns a bool result.
/// </summary>
public interface Activity
{
    bool Process();
}
