/// <summary>
/// Holds one move: a stone type, an integer x and a prediction text.
/// </summary>
public struct AIMove
{
    public StoneType stone;
    public int x;
    public string prediction;
}
