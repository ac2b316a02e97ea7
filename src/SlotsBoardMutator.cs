/*
 * Applies BoardMutator operations to the on-screen Slots board and its 3D counterpart, queuing the
 * matching animations as activities. SpawnStone places a new stone at the execution index left by
 * DropStone and then runs its on-play effect. During preparation, ApplyOnPrepExecution walks the
 * cells row by row from the top, left to right within a row. Each call runs at most one start
 * effect, for the side in turn, and IsPrepDone is set after the last row. Reset rewinds that walk.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlotsBoardMutator : BoardMutator {

    private Stone stone;
    private readonly Slots slots;
    private readonly Slots3D slots3D;
    private Events events;

    /// <summary>
    /// Next cell in the prep walk; x runs across the columns, then y moves on to the next row.
    /// </summary>
    private IndexPair prepIndex;

    public SlotsBoardMutator(Slots slots, Slots3D slots3D) {
        this.slots = slots;
        this.slots3D = slots3D;
        IsPrepDone = false;
        prepIndex = new IndexPair(0, 0);
        events = Events.Instance;
    }

    public GameDirector GD { get; set; }
    public bool IsPrepDone { get; private set; }

    public void SpawnStone(BoardData boardData, bool isRed, int x) {
        Stone stone = slots.CreateStoneFromSelection();
        DropStone(boardData, isRed, x, stone.stoneType);

        // The slot at ExecutionIndex, as left by DropStone, receives the stone, its 3D animation
        // target and its byte value.
        Slot slot = slots.GetSlot(ExecutionIndex.x, ExecutionIndex.y);
        slot.SetStone(stone);
        stone.Slot = slot;
        stone.Animate3D(slots3D.GetSlot(ExecutionIndex.x, ExecutionIndex.y).transform.position);
        // The byte encodes both stone type and side, which the board analysis reads.
        stone.SetValue(BoardData.StoneToByte(stone.stoneType, isRed));
        stone.OnPlay();

        // ExecuteOnPlay is called only once the stone, its slot and its value are all set.
        ExecuteOnPlay();
    }

    public override void BreakStone(BoardData boardData, int x, int y) {
        // Shield stones are cleansed rather than broken.
        if (boardData.GetStoneAt(x, y) == StoneType.Shield) {
            CleanseStone(boardData, x, y);
        } else {
            slots.BreakStone(x, y);
        }
    }

    public override void CleanseStone(BoardData boardData, int x, int y) {
        Slot slot = slots.GetSlot(x, y);
        slot.GetStone().Cleanse();
    }

    public override void ExecuteDraw(BoardData boardData) {
        // Prepares the stone at the execution index, then queues a draw activity for that cell.
        PreExecuteStone(ExecutionIndex.x, ExecutionIndex.y);
        Events.Instance.DoNewActivity(new DrawStoneActivity(ExecutionIndex.x, ExecutionIndex.y));
    }

    public override void ApplyGravity(BoardData boardData) {
        // Starts the Slots gravity pass without waiting for its Task.
        slots.ApplyGravity();
    }

    public override void ApplyOnPrepExecution(BoardData boardData, bool isRed) {
        // Returns until GameDirector reports no pending activity, so one prep effect's animations
        // finish before the next; Slots.Update calls this every frame.
        if (!GD.IsActivityFree()) {
            return;
        }

        while (true) {
            // Past the last row the walk is complete.
            if (prepIndex.y == Slots.Rows) {
                IsPrepDone = true;
                break;
            }
            byte slotValue = boardData.Values[prepIndex.x, prepIndex.y];
            // Cells that are not the current side's are skipped within the same call, and the loop
            // stops after one executed cell.
            if (BoardData.IsByteCurrentTurn(slotValue, isRed)) {
                ExecutionIndex = prepIndex;
                executionType = BoardData.ByteToStone(slotValue);
                ExecuteOnStart();
                // Steps past the executed cell, so the next call resumes after it.
                IncrementPrepIndex();
                break;
            } else {
                IncrementPrepIndex();
            }
        }

    }

    public override void SlideStonesLeft(BoardData boardData, List<IndexPair> slideIndexes) {
        if (slideIndexes.Count == 0) { return; }

        List<Activity> activities = new List<Activity>();
        // Sources are processed from the last entry back; each stone moves to column x-1 in its
        // row, and all slides animate together.
        for (int i = slideIndexes.Count - 1; i >= 0; i--) {
            IndexPair sourcePair = slideIndexes[i];
            Slot sourceSlot = slots.GetSlot(sourcePair.x, sourcePair.y);
            Slot targetSlot = slots.GetSlot(sourcePair.x - 1, sourcePair.y);
            Slot3D targetSlot3D = slots3D.GetSlot(sourcePair.x - 1, sourcePair.y);
            activities.Add(sourceSlot.GetStone().CreateSlide3D(targetSlot3D.transform.position));
            sourceSlot.TransferStoneTo(targetSlot);
        }
        events.DoNewActivity(new ParallelActivity(activities));
    }

    public override void SlideStonesRight(BoardData boardData, List<IndexPair> slideIndexes) {
        if (slideIndexes.Count == 0) { return; }

        List<Activity> activities = new List<Activity>();
        // Sources are processed from the last entry back; each stone moves to column x+1 in its
        // row, and all slides animate together.
        for (int i = slideIndexes.Count - 1; i >= 0; i--) {
            IndexPair sourcePair = slideIndexes[i];
            Slot sourceSlot = slots.GetSlot(sourcePair.x, sourcePair.y);
            Slot targetSlot = slots.GetSlot(sourcePair.x + 1, sourcePair.y);
            Slot3D targetSlot3D = slots3D.GetSlot(sourcePair.x + 1, sourcePair.y);
            activities.Add(sourceSlot.GetStone().CreateSlide3D(targetSlot3D.transform.position));
            sourceSlot.TransferStoneTo(targetSlot);
        }
        events.DoNewActivity(new ParallelActivity(activities));
    }

    private void IncrementPrepIndex() {
        // Row-major step: (5,0) becomes (0,1), and (2,0) becomes (3,0).
        if (prepIndex.x == Slots.Columns - 1) {
            prepIndex.x = 0;
            prepIndex.y++;
        } else {
            prepIndex.x++;
        }
    }

    public void Reset() {
        // Slots calls this once prep is done, so IsPrepDone is false again afterwards.
        prepIndex = new IndexPair(0, 0);
        IsPrepDone = false;
    }
}
