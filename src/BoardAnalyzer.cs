/*
 * Finds four-in-a-row lines on a grid of stone bytes and turns them into a game result.
 * AnalyzeGameResult scans rows, columns and both diagonal directions through
 * GetWinningSlotsInLine, which appends each winning run's cells to a red or blue list by colour.
 * The list counts then decide win, draw or ongoing. Cells are compared by colour only, via
 * BoardData.CleanseByte, so special stones count as plain ones.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BoardAnalyzer
{
    public static bool IsValidSlot(int x, int y)
    {
        return x >= 0 && x < Board.BoardWidth && y >= 0 && y < Board.BoardHeight;
    }

    public static bool IsValidSlot(IndexPair index)
    {
        return IsValidSlot(index.x, index.y);
    }

    // Adds the first run of four or more equal stones in this line to the winner's slots.
    public static void GetWinningSlotsInLine(IndexPair start, IndexPair direction, byte[,] values,
                                             List<IndexPair> redSlots, List<IndexPair> blueSlots)
    {
        // Walks the line one cell per step; start is a struct copy, so moving it here leaves the
        // caller's value alone. Each occupied cell is tested as the head of a four-cell run, and
        // the walk stops once that run's fourth cell would leave the board.
        while (IsValidSlot(start))
        {
            byte val = BoardData.CleanseByte(values[start.x, start.y]);

            if (val == 0)
            {
                start.Add(direction);
                continue;
            }

            IndexPair lastStone = start;

            lastStone.Add(direction);
            lastStone.Add(direction);
            lastStone.Add(direction);

            if (!IsValidSlot(lastStone))
            {
                break;
            }

            IndexPair a = start; a.Add(direction);
            IndexPair b = a; b.Add(direction);

            byte aVal = BoardData.CleanseByte(values[a.x, a.y]);
            byte bVal = BoardData.CleanseByte(values[b.x, b.y]);
            byte lastStoneVal = BoardData.CleanseByte(values[lastStone.x, lastStone.y]);

            var equality = val == aVal && aVal == bVal && bVal == lastStoneVal;
            if (!equality)
            {
                start.Add(direction);
                continue;
            }

            // Colour 1 is red; anything else (colour 2) is blue.
            List<IndexPair> winningSlots = (val == 1) ? redSlots : blueSlots;

            winningSlots.Add(start);
            winningSlots.Add(a);
            winningSlots.Add(b);
            winningSlots.Add(lastStone);

            // Extends the run past four while colours match, so a line of five adds five cells;
            // the return then leaves any later run in the same line unchecked.
            lastStone.Add(direction);

            while (IsValidSlot(lastStone))
            {
                aVal = BoardData.CleanseByte(values[lastStone.x, lastStone.y]);

                if (aVal != val)
                {
                    break;
                }

                winningSlots.Add(lastStone);
                lastStone.Add(direction);
            }

            // Found a winning slot!
            return;
        }
    }

    public static void GetWinningSlotsByRow(byte[,] values, List<IndexPair> redSlots, List<IndexPair> blueSlots)
    {
        for (int y = 0; y < Board.BoardHeight; ++y)
        {
            GetWinningSlotsInLine(new IndexPair(0, y), new IndexPair(1, 0), values, redSlots, blueSlots);
        }
    }

    public static void GetWinningSlotsByCol(byte[,] values, List<IndexPair> redSlots, List<IndexPair> blueSlots)
    {
        for (int x = 0; x < Board.BoardWidth; ++x)
        {
            GetWinningSlotsInLine(new IndexPair(x, 0), new IndexPair(0, 1), values, redSlots, blueSlots);
        }
    }

    public static void GetWinningSlotsByDiagSE(byte[,] values, List<IndexPair> redSlots, List<IndexPair> blueSlots)
    {
        // Down-right diagonals start at top-row cells x = 0 to 2 and at the left-column cell y =
        // 1.
        for (int x = 0; x < 3; ++x)
        {
            GetWinningSlotsInLine(new IndexPair(x, 0), new IndexPair(1, 1), values, redSlots, blueSlots);
        }

        for (int y = 1; y < 2; ++y)
        {
            GetWinningSlotsInLine(new IndexPair(0, y), new IndexPair(1, 1), values, redSlots, blueSlots);
        }
    }

    public static void GetWinningSlotsByDiagSW(byte[,] values, List<IndexPair> redSlots, List<IndexPair> blueSlots)
    {
        // Down-left diagonals start at top-row cells x = 5, 4 and 3 and at x = 5, y = 1.
        for (int x = 5; x > 2; --x)
        {
            GetWinningSlotsInLine(new IndexPair(x, 0), new IndexPair(-1, 1), values, redSlots, blueSlots);
        }

        for (int y = 1; y < 2; ++y)
        {
            GetWinningSlotsInLine(new IndexPair(5, y), new IndexPair(-1, 1), values, redSlots, blueSlots);
        }
    }

    public static BoardResult AnalyzeGameResult(byte[,] values, List<IndexPair> redSlots, List<IndexPair> blueSlots)
    {
        // The lists are appended to and never cleared, so callers pass empty lists for the counts
        // to reflect this board alone.
        GetWinningSlotsByRow(values, redSlots, blueSlots);
        GetWinningSlotsByCol(values, redSlots, blueSlots);
        GetWinningSlotsByDiagSE(values, redSlots, blueSlots);
        GetWinningSlotsByDiagSW(values, redSlots, blueSlots);

        var redWin = redSlots.Count > 0;
        var blueWin = blueSlots.Count > 0;

        // Lines for both colours at once count as a draw, checked before either win.
        if (redWin && blueWin)
        {
            return BoardResult.Draw;
        }

        if (redWin)
        {
            return BoardResult.RedWin;
        }

        if (blueWin)
        {
            return BoardResult.BlueWin;
        }

        // With no line, a board with no empty cell is a draw; the scan stops at the first empty
        // one.
        bool allFilled = true;
        foreach (var value in values)
        {
            if (value == (int)BoardValue.Empty)
            {
                allFilled = false;
                break;
            }
        }

        if (allFilled)
        {
            return BoardResult.Draw;
        }

        return BoardResult.Ongoing;
    }

    public static bool IsColumnFull(byte[,] values, int x)
    {
        // Row 0 is the top, since dropped stones settle toward the highest y, so a column is full
        // once its top cell is occupied.
        return values[x, 0] != (int)BoardValue.Empty;
    }
}
