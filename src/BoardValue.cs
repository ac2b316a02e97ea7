/// <summary>
/// The byte of a cell with no stone.
/// </summary>
public enum BoardValue
{
    Empty = 0,
}
