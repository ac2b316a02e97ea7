using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Applies stone effects to a BoardData. Subclasses override the virtual steps to add visuals while
/// keeping the same rules.
/// </summary>
public class BoardMutator
{
    protected byte cachedByte;
    protected StoneType executionType;
    public delegate void ExecutionHandler(BoardData boardData);

    public BoardMutator()
    {
    }

    public IndexPair ExecutionIndex { get; set; }

    #region overriding methods
    // virtual functions
    public virtual void BreakStone(BoardData boardData, int x, int y)
    {
        boardData.BreakAt(x, y);
    }

    public virtual void CleanseStone(BoardData boardData, int x, int y)
    {
        byte currentByte = boardData.Values[x, y];
        if (currentByte > 0)
        {
            // Same formula as BoardData.CleanseByte. Empty cells are skipped.
            boardData.Values[x, y] = (byte)((currentByte - 1) % 2 + 1);
        }
    }

    //This is for adding spicy graphics and sound effects.
    public virtual void PreExecuteStone(int x, int y)
    {
    }

    public virtual void PlaceStone(BoardData boardData, bool isRed, int x, int y, StoneType stoneType = StoneType.Draw)
    {
        cachedByte = BoardData.StoneToByte(stoneType, isRed);
        boardData.Values[x, y] = cachedByte;
        this.ExecutionIndex = new IndexPair(x, y);
    }

    public virtual void MoveStone(BoardData boardData, int x1, int y1, int x2, int y2)
    {
        boardData.Values[x2, y2] = boardData.Values[x1, y1];
        boardData.Values[x1, y1] = (int)BoardValue.Empty;
    }

    public virtual void SlideStonesLeft(BoardData boardData, List<IndexPair> slideIndexes)
    {
        SlideStones(boardData, slideIndexes, -1);
    }

    public virtual void SlideStonesRight(BoardData boardData, List<IndexPair> slideIndexes)
    {
        SlideStones(boardData, slideIndexes, 1);
    }

    private void SlideStones(BoardData boardData, List<IndexPair> slideIndexes, int deltaX)
    {
        // Goes from the farthest stone back toward the pusher, so each target cell is already
        // empty before a stone moves in.
        for (int i = slideIndexes.Count - 1; i >= 0; --i)
        {
            var index = slideIndexes[i];
            MoveStone(boardData, index.x, index.y, index.x + deltaX, index.y);
        }
    }

    /// <summary>
    /// Returns the first shield in list order, which is the one nearest the pusher, or null if
    /// there is none.
    /// </summary>
    private IndexPair? FindShieldIndex(BoardData boardData, List<IndexPair> indexes)
    {
        IndexPair? shieldIndex = null;

        for (int i = 0; i < indexes.Count; ++i)
        {
            var index = indexes[i];
            if (boardData.GetStoneAt(index.x, index.y) == StoneType.Shield)
            {
                shieldIndex = index;
                break;
            }
        }

        return shieldIndex;
    }
    #endregion

    #region simulate methods
    private BoardData currentData;

    public void DropStone(BoardData boardData, bool isRed, int x, StoneType stoneType = StoneType.Draw)
    {
        int y;
        // Stops at the first occupied cell, or at BoardHeight. The cell above it is the landing
        // row.
        for (y = 0; y < Board.BoardHeight && boardData.Values[x, y] == (int)BoardValue.Empty; ++y) { }

        --y;

        // store local variables for execution logic
        currentData = boardData;
        executionType = stoneType;

        // Store in case we need it later
        PlaceStone(boardData, isRed, x, y, stoneType);
    }

    // Same signature as a mutator option (public void ExecuteStone(boardData, bool isRed, x)), except board data isn't needed
    public void ExecuteOnPlay()
    {
        ExecutionHandler executionHandler = ExecuteNone;

        // Drill and Shield have no on-play effect. Drill acts at the start of its owner's turn
        // instead, through ExecuteOnStart.
        switch (executionType)
        {
            case StoneType.Draw:
                executionHandler = ExecuteDraw;
                break;
            case StoneType.AxeLeft:
                executionHandler = ExecuteAxeLeft;
                break;
            case StoneType.AxeRight:
                executionHandler = ExecuteAxeRight;
                break;
            case StoneType.Bomb:
                executionHandler = ExecuteBomb;
                break;
            case StoneType.Weight:
                executionHandler = ExecuteWeight;
                break;
            case StoneType.PushLeft:
                executionHandler = ExecutePushLeft;
                break;
            case StoneType.PushRight:
                executionHandler = ExecutePushRight;
                break;
        }

        executionHandler(currentData);
    }

    // Same signature as a mutator option (public void ExecuteStone(boardData, bool isRed, x)), except board data isn't needed
    public void ExecuteOnStart()
    {
        ExecutionHandler executionHandler = ExecuteNone;

        switch (executionType)
        {
            case StoneType.Drill:
                executionHandler = ExecuteDrill;
                break;
        }

        executionHandler(currentData);
    }

    public void ExecuteNone(BoardData boardData) { }

    public virtual void ExecuteDraw(BoardData boardData) { }

    // Breaks the stone to the left. A shield is turned into a normal stone instead.
    public void ExecuteAxeLeft(BoardData boardData)
    {
        int x = ExecutionIndex.x;
        int y = ExecutionIndex.y;

        PreExecuteStone(x, y);

        if (BoardData.IsValid(x - 1, y))
        {
            BreakStone(boardData, x - 1, y);
        }
    }

    public void ExecuteAxeRight(BoardData boardData)
    {
        int x = ExecutionIndex.x;
        int y = ExecutionIndex.y;

        PreExecuteStone(x, y);

        if (BoardData.IsValid(x + 1, y))
        {
            BreakStone(boardData, x + 1, y);
        }
    }

    // Breaks all blocks in current row.
    public void ExecuteBomb(BoardData boardData)
    {
        int x = ExecutionIndex.x;
        int y = ExecutionIndex.y;

        PreExecuteStone(x, y);

        // Includes the bomb's own cell, so the bomb stone is removed too unless it is a shield.
        for (int bombX = 0; bombX < Board.BoardWidth; ++bombX)
        {
            BreakStone(boardData, bombX, y);
        }
    }

    // Breaks the stone at the bottom of the current column, unless this stone is on the bottom.
    public void ExecuteWeight(BoardData boardData)
    {
        int x = ExecutionIndex.x;
        int y = ExecutionIndex.y;

        PreExecuteStone(x, y);

        // A weight that lands on the bottom row breaks nothing.
        if (y < Board.BoardHeight - 1)
        {
            BreakStone(boardData, x, Board.BoardHeight - 1);
        }
    }

    /// <summary>
    /// For each column, moves the lowest floating stone into the lowest gap, then repeats the same
    /// column until nothing moves.
    /// </summary>
    public virtual void ApplyGravity(BoardData boardData)
    {
        for (int x = 0; x < Board.BoardWidth; ++x)
        {
            bool changed = false;
            int y;

            // Find the first empty slot
            for (y = Board.BoardHeight - 1; y >= 0 && boardData.Values[x, y] != (int)BoardValue.Empty; y--) { }

            int emptySlot = y;
            y--;

            // Find the first non-empty slot after the first empty slot
            for (; y >= 0; --y)
            {
                if (boardData.Values[x, y] > (int)BoardValue.Empty)
                {
                    changed = true;

                    // Move the stone down into the empty slot
                    MoveStone(boardData, x, y, x, emptySlot);

                    break;
                }
            }

            if (changed)
            {
                // This column might still have a floating stone; 
                // continue processing this column !
                --x;
            }
        }
    }

    // Breaks the stone below. A shield is turned into a normal stone instead.
    public void ExecuteDrill(BoardData boardData)
    {
        int x = ExecutionIndex.x;
        int y = ExecutionIndex.y;

        PreExecuteStone(x, y);

        // A drill on the bottom row has nothing to break and becomes a plain stone of its colour.
        if (y < Board.BoardHeight - 1)
        {
            BreakStone(boardData, x, y + 1);
        }
        else
        {
            // Repair into normal stone
            CleanseStone(boardData, x, y);
        }
    }

    // Pushes other stones to the left, breaking the end stone.
    // If a shield is in the way, it is turned into a normal stone and nothing moves.
    public void ExecutePushLeft(BoardData boardData)
    {
        int x = ExecutionIndex.x;
        int y = ExecutionIndex.y;

        PreExecuteStone(x, y);

        var slideIndexes = new List<IndexPair>();
        bool breakFlag = false;

        // Collects the unbroken run of stones to the left. The run stops at the first empty cell.
        for (int pushX = x - 1; pushX >= 0; pushX--)
        {
            if (!BoardData.IsValid(pushX, y) || boardData.Values[pushX, y] == (int)BoardValue.Empty)
            {
                break;
            }

            // A stone at column 0 would be pushed off the board, so it is broken instead of moved.
            if (pushX > 0)
            {
                slideIndexes.Add(new IndexPair(pushX, y));
            }
            else
            {
                // The stone at the border gets broken
                breakFlag = true;
                break;
            }
        }

        // Only stones that would slide are checked for a shield; the stone at column 0 is not.
        var shieldIndex = FindShieldIndex(boardData, slideIndexes);

        // Shield blocks the push
        if (shieldIndex.HasValue)
        {
            CleanseStone(boardData, shieldIndex.Value.x, shieldIndex.Value.y);
        }
        else
        {
            if (breakFlag)
            {
                // Breaking column 0 first frees the cell that the stone at column 1 slides into.
                BreakStone(boardData, 0, y);
            }

            SlideStonesLeft(boardData, slideIndexes);
        }
    }

    // Pushes other stones to the right, breaking the end stone.
    // If a shield is in the way, it is turned into a normal stone and nothing moves.
    public void ExecutePushRight(BoardData boardData)
    {
        int x = ExecutionIndex.x;
        int y = ExecutionIndex.y;

        PreExecuteStone(x, y);

        var slideIndexes = new List<IndexPair>();
        bool breakFlag = false;

        // Mirror of ExecutePushLeft. The stone at the right edge is broken instead of moved.
        for (int pushX = x + 1; pushX < Board.BoardWidth; pushX++)
        {
            if (!BoardData.IsValid(pushX, y) || boardData.Values[pushX, y] == (int)BoardValue.Empty)
            {
                break;
            }


            if (pushX < Board.BoardWidth - 1)
            {
                slideIndexes.Add(new IndexPair(pushX, y));
            }
            else
            {
                // The stone at the border gets broken
                breakFlag = true;
                break;
            }
        }

        var shieldIndex = FindShieldIndex(boardData, slideIndexes);

        if (shieldIndex.HasValue)
        {
            CleanseStone(boardData, shieldIndex.Value.x, shieldIndex.Value.y);
        }
        else
        {
            if (breakFlag)
            {
                BreakStone(boardData, Board.BoardWidth - 1, y);
            }

            SlideStonesRight(boardData, slideIndexes);
        }
    }
    #endregion

    #region Showdown Execution
    /// <summary>
    /// Runs each start-of-turn effect, such as Drill, for every stone of the given colour. Cells
    /// are scanned top to bottom, left to right, and each one sees the board as changed by earlier
    /// effects.
    /// </summary>
    public virtual void ApplyOnPrepExecution(BoardData boardData, bool isRed)
    {
        currentData = boardData;

        for (int y = 0; y < Board.BoardHeight; ++y)
        {
            for (int x = 0; x < Board.BoardWidth; ++x)
            {
                byte val = boardData.Values[x, y];

                // isRed is passed as the white flag, so red means byte colour 1.
                if (BoardData.IsByteCurrentTurn(val, isRed))
                {
                    ExecutionIndex = new IndexPair(x, y);
                    executionType = BoardData.ByteToStone(val);

                    ExecuteOnStart();
                }
            }
        }
    }
    #endregion
}
