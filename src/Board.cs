/// <summary>
/// Size of the board in columns and rows.
/// </summary>
public static class Board
{
    public const int BoardWidth = 6;
    public const int BoardHeight = 5;
}
