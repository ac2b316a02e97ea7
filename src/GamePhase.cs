/// <summary>
/// Splits a game into a Prep phase and a Play phase.
/// </summary>
public enum GamePhase
{
    Prep,
    Play,
}
