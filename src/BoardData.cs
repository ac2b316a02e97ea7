/*
 * Holds the board as a width-by-height byte grid indexed [x, y] and defines the stone byte
 * encoding: 0 is empty, odd bytes are red, even bytes blue, with 3/4 for Drill and 5/6 for Shield.
 * Static helpers convert between stone types and bytes and strip a byte down to its colour.
 * BreakAt and CleanseAt use those helpers to edit cells in place.
 */
using System.Collections.Generic;

public class BoardData
{
    public BoardData(byte[,] values)
    {
        Values = values;
    }

    public BoardData() : this(new byte[Board.BoardWidth, Board.BoardHeight]) { }

    /// <summary>
    /// Deep-copies other's cells into a fresh board-sized array, so later edits to either board
    /// don't touch the other; other must be at least board-sized.
    /// </summary>
    public BoardData(BoardData other) : this()
    {
        for (int i = 0; i < Values.GetLength(0); ++i)
        {
            for (int j = 0; j < Values.GetLength(1); ++j)
            {
                Values[i, j] = other.Values[i, j];
            }
        }
    }

    public byte[,] Values { get; set; }

    public override bool Equals(object obj)
    {
        var data = obj as BoardData;
        if (data == null)
        {
            return false;
        }

        // Compares cell by cell, so both grids must share dimensions.
        for (int x = 0; x < Values.GetLength(0); ++x)
        {
            for (int y = 0; y < Values.GetLength(1); ++y)
            {
                if (Values[x, y] != data.Values[x, y])
                {
                    return false;
                }
            }
        }

        return true;
    }

    public override string ToString()
    {
        string str = string.Empty;
        // Prints one line per row y, with cells separated by commas.
        for (int y = 0; y < Values.GetLength(1); ++y)
        {
            for (int x = 0; x < Values.GetLength(0); ++x)
            {
                str += Values[x, y];
                if (x < Values.GetLength(0) - 1)
                {
                    str += ", ";
                }
            }
            if (y < Values.GetLength(1) - 1)
            {
                str += "\n";
            }
        }

        return str;
    }

    /// <summary>
    /// The hash depends on the cells' contents, as Equals does.
    /// </summary>
    public override int GetHashCode()
    {
        int hash = 1291433875;
        foreach (byte value in Values)
        {
            hash = hash * 31 + value;
        }
        return hash;
    }

    public static bool IsValid(int x, int y)
    {
        return x >= 0 && x < Board.BoardWidth && y >= 0 && y < Board.BoardHeight;
    }

    public static byte StoneToByte(StoneType stoneType, bool isRed)
    {
        // Any type other than Drill and Shield encodes as plain 1 or 2. Example: a blue Shield is
        // 5 + 1 = 6.
        byte value = 1;

        switch (stoneType)
        {
            case StoneType.Drill:
                value = 3;
                break;
            case StoneType.Shield:
                value = 5;
                break;
        }

        if (!isRed)
        {
            value += 1;
        }

        return value;
    }

    public static StoneType ByteToStone(byte value)
    {
        if (value == 3 || value == 4)
        {
            return StoneType.Drill;
        }

        if (value == 5 || value == 6)
        {
            return StoneType.Shield;
        }

        // Red and blue are both Draw
        return StoneType.Draw;
    }

    // if this thing is equal to red/blue, for example, getting stone type
    public static bool IsByteCurrentTurn(byte value, bool isWhiteTurn)
    {
        // isWhiteTurn true matches colour 1 (odd bytes); false matches colour 2.
        return CleanseByte(value) == (isWhiteTurn ? 1 : 2);
    }

    public static bool IsByteWhite(byte value)
    {
        return CleanseByte(value) == 1;
    }

    public void BreakAt(int x, int y)
    {
        var stone = GetStoneAt(x, y);

        // A shield survives a break as a plain stone of its colour; any other stone is cleared.
        if (stone == StoneType.Shield)
        {
            CleanseAt(x, y);
        }
        else
        {
            Values[x, y] = (int)BoardValue.Empty;
        }
    }

    public void CleanseAt(int x, int y)
    {
        Values[x, y] = CleanseByte(Values[x, y]);
    }

    // Reduces a stone value to its plain colour: odd values become 1, even values become 2, empty stays 0.
    public static byte CleanseByte(byte value)
    {
        // Example: 6 gives (5 % 2) + 1 = 2; for 0 the C# remainder of -1 is -1, so the result is
        // 0.
        return (byte)((value - 1) % 2 + 1);
    }

    public StoneType GetStoneAt(int x, int y)
    {
        return ByteToStone(Values[x, y]);
    }
}
