/// <summary>
/// Outcome of a finished game from one side: win, lose or draw.
/// </summary>
public enum GameOverResult
{
    Win,
    Lose,
    Draw,
}
