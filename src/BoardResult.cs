/// <summary>
/// Board state: Ongoing is -1, then Draw 0, RedWin 1, BlueWin 2.
/// </summary>
public enum BoardResult
{
    Ongoing = -1,
    Draw,       // 0
    RedWin,     // 1
    BlueWin,    // 2
}
