/*
 * Owns the 6-by-5 board of UI slots, turns slot contents into byte grids for the board analyzer,
 * and drives play. Update runs the preparation phase one step per frame through SlotsBoardMutator
 * until it finishes. It then settles stones, switches to play, and starts the first turn unless
 * the game is already decided. AddPiece validates a column, has the mutator place the selected
 * stone, applies gravity and checks for a result. One move is allowed per turn, reopened by the
 * turn-start event. Animations are queued as activities through Events.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Slots : MonoBehaviour {

    /// <summary>
    /// Inspector rows, each expected to hold Columns slots; Awake copies Row1 into y=0 through Row5
    /// into y=4.
    /// </summary>
    public Slot[] Row1;
    public Slot[] Row2;
    public Slot[] Row3;
    public Slot[] Row4;
    public Slot[] Row5;

    public RectTransform stonesParent;
    public RectTransform stoneShadowsParent;
    [SerializeField]
    private Transform stones3DParent;
    [SerializeField]
    private Slots3D slots3D;

    public const int Columns = 6;
    public const int Rows = 5;
    /// <summary>
    /// Indexed [x, y], with x the column 0 to 5 and y the row 0 to 4; row 4 is the bottom where
    /// gravity settles stones.
    /// </summary>
    Slot[,] slots = new Slot[Columns, Rows];
    /// <summary>
    /// Scratch grid reused by MakeSlotValues, GetSlotValues and MakeBoardData; GetSlotValues
    /// returns this same array, so a later call overwrites what it returned.
    /// </summary>
    byte[,] slotValues = new byte[Columns, Rows];
    private const int connectNum = 4;
    bool isGameOver = false;

    bool isMoveAvailable = true;
    Events events;
    Hand playerHand;
    Hand enemyHand;

    SlotsBoardMutator mutator;
    StoneLibrary stoneLibrary;

    bool isReady = false;
    /// <summary>
    /// Set while a gravity pass runs, so Update starts no prep step or second pass until it
    /// completes.
    /// </summary>
    bool isApplyingGravity = false;

    private void Awake() {
        mutator = new SlotsBoardMutator(this, slots3D);

        List<Slot[]> arrays = new List<Slot[]> { Row1, Row2, Row3, Row4, Row5 };
        for (int y = 0; y < Rows; y++) {
            for (int x = 0; x < Columns; x++) {
                AddSlot(arrays[y][x], x, y);
            }
        }

        stoneLibrary = StoneLibrary.GetInstance();
    }

    void Start() {
        playerHand = Hand.GetPlayerHand();
        enemyHand = Hand.GetOpponentHand();
        events = Events.Instance;
        events.OnTurnStart += OnTurnStart;

        mutator.GD = GameObject.FindGameObjectWithTag("GameSystem").GetComponent<GameDirector>();

        isReady = true;
    }

    async void Update() {
        // Update is async void: the awaited gravity pass resumes in a later frame, and
        // isApplyingGravity keeps the frames in between out.
        if (!isReady || isApplyingGravity) return;
        switch (GameInfo.gamePhase) {
        case GamePhase.Prep:
            // Each frame runs at most one prep step; the mutator itself returns early while
            // activities are pending.
            if (!mutator.IsPrepDone) {
                try {
                    Log.GD("Prep execution", LogType.Normal);
                    mutator.ApplyOnPrepExecution(MakeBoardData(), GameInfo.isWhiteTurn);
                } catch (Exception e) {
                    Log.GD("Exception happened during prep execution: " + e, LogType.Error);
                }
            } else {
                // starting game
                mutator.Reset();
                isApplyingGravity = true;
                await ApplyGravity();
                isApplyingGravity = false;
                GameInfo.gamePhase = GamePhase.Play;
                // A preparation effect may already have decided the game, and then no turn starts.
                if (!VerifyWinningCondition()) {
                    events.DoTurnStart(GameInfo.isWhiteTurn);
                }
            }
            break;
        }
    }

    private void OnTurnStart(bool isRedTurn) {
        // A turn start for either side reopens moves.
        isMoveAvailable = true;
    }

    public void ForceTurnEnd() {
        // Moves are closed before turn end is raised, so no further piece can be added this turn.
        isMoveAvailable = false;
        events.DoTurnEnd();
    }

    public void AddSlot(Slot slot, int x, int y) {
        // Also stores the coordinates in the slot; a later call for the same position, as from
        // SlotSpawner, replaces the entry.
        slots[x, y] = slot;
        slot.x = x;
        slot.y = y;
    }

    public void AddPlayerPiece(int x) {
        if (GameInfo.IsPlayerTurn()) {
            AddPiece(x);
        }
    }

    public async void AddPiece(int x) {
        if (isGameOver) { return; }

        // Game over, a move already made this turn, an out-of-range column, or a full column all
        // return without effect.
        if (!isMoveAvailable || x < 0 || x >= Columns) { return; }

        BoardData boardData = MakeBoardData();
        bool available = !BoardAnalyzer.IsColumnFull(boardData.Values, x);
        if (available) {
            events.DoStonePlay(GetStoneTypeSelection(), x);
            // Closed before the awaits, so repeated requests during the animation are ignored.
            isMoveAvailable = false;

            mutator.SpawnStone(boardData, GameInfo.isWhiteTurn, x);

            if (GameInfo.IsPlayerTurn()) {
                // Reports the move, then clears the selection with index -1, which PlayerHand maps
                // back to StoneType.Draw.
                events.DoPlayerStoneMove(playerHand.StoneSelection, x);
                events.DoPlayerStoneSelect(-1);
            }

            await ApplyGravity();
            // If nobody has won yet, a one-second pause and a turn-end activity are queued.
            if (!VerifyWinningCondition()) {
                events.DoNewActivity(new SleepActivity(1.0f));
                events.DoNewActivity(new TurnEndActivity());
            }
        }
    }

    private bool VerifyWinningCondition() {
        List<IndexPair> redIndexes = new List<IndexPair>();
        List<IndexPair> blueIndexes = new List<IndexPair>();
        // Refreshes the shared grid; the analyzer fills the two index lists with positions whose
        // stones are then highlighted.
        MakeSlotValues(slotValues);
        BoardResult gameResult = BoardAnalyzer.AnalyzeGameResult(slotValues, redIndexes, blueIndexes);

        if (gameResult != BoardResult.Ongoing) {
            isGameOver = true;

            List<Stone> winningStones = new List<Stone>();
            foreach (IndexPair indexPair in redIndexes) {
                winningStones.Add(slots[indexPair.x, indexPair.y].GetStone());
            }
            foreach (IndexPair indexPair in blueIndexes) {
                winningStones.Add(slots[indexPair.x, indexPair.y].GetStone());
            }
            Log.GD("Game ended with " + winningStones.Count + " winning stones.", LogType.Normal);

            if (winningStones.Count > 0) {
                foreach (Stone stone in winningStones) {
                    events.DoNewActivity(new WinStoneOverlayActivity(stone.Slot.winImage));
                }
            }

            events.DoNewActivity(new SleepActivity(2));
            // The analyzer's result is converted to win, lose or draw from the local player's
            // point of view.
            events.DoNewActivity(new GameOverActivity(IntToGameOverResult((int) gameResult)));
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Runs on a thread-pool thread through Task.Run, and exceptions are logged rather than
    /// rethrown. For each column it finds the lowest empty row, then the nearest stone above it,
    /// moves that one stone down and queues its 3D drop. After a move, i-- repeats the same column.
    /// Example: stones at rows 1 and 3: the pass moves 3 to 4, the next pass moves 1 to 3, and a
    /// pass with no move goes to the next column.
    /// </summary>
    public Task ApplyGravity() {
        Log.GD("ApplyGravity task", LogType.Normal);
        return Task.Run(() => {
            try {
                Log.GD("ApplyGravity run", LogType.Normal);
                List<Activity> activities = new List<Activity>();
                for (int i = 0; i < Columns; i++) {
                    bool hasMoved = false;
                    int stoppedIndex = Rows - 1;
                    // Scanning up from the bottom row; a value of 0 marks an empty slot.
                    while (stoppedIndex >= 0 && slots[i, stoppedIndex].GetValue() != 0) {
                        stoppedIndex--;
                    }
                    int k = stoppedIndex;
                    while (k >= 0) {
                        // if has stone, move it to end
                        if (slots[i, k].GetValue() > 0) {
                            hasMoved = true;
                            var slotFrom = slots[i, k];
                            var slotTo = slots[i, stoppedIndex];
                            Slot3D slot3D = slots3D.GetSlot(i, stoppedIndex);
                            activities.Add(slotFrom.GetStone().CreateDrop3D(slot3D.SlotPosition));
                            slotFrom.TransferStoneTo(slotTo);
                            break;
                        }
                        k--;
                    }
                    if (hasMoved) {
                        i--;
                    }
                }
                if (activities.Count > 0) {
                    // All drops from the whole pass animate together as one parallel activity.
                    events.DoNewActivity(new ParallelActivity(activities));
                }
            } catch (Exception e) {
                Log.GD("Exception happened during apply gravity: " + e, LogType.Error);
            }
        });
    }

    private void PrintSlots() {
        for (int i = 0; i < Columns; i++) {
            for (int j = 0; j < Rows; j++) {
                Debug.Log("x=" + i + ",y=" + j + ",v=" + slots[i, j].GetValue());
            }
        }
    }

    public Stone CreateStoneFromSelection() {
        return stoneLibrary.CreateStone(GetStoneTypeSelection(), stonesParent, stones3DParent);
    }

    public StoneType GetStoneTypeSelection() {
        // The selection comes from the hand whose turn it is.
        return GameInfo.IsPlayerTurn() ? playerHand.StoneSelection : enemyHand.StoneSelection;
    }

    public void BreakStone(int x, int y) {
        // Coordinates outside the board are ignored, so a caller may pass any cell.
        if (x < 0 || x >= Columns || y < 0 || y >= Rows) {
            return;
        }
        Slot slot = slots[x, y];
        // The break animation is queued for the slot before its contents are cleared.
        events.DoNewActivity(new StoneBreakActivity(slot));
        slot.Clear();
    }

    public byte[,] GetSlotValues() {
        MakeSlotValues(slotValues);
        return slotValues;
    }

    public void MakeSlotValues(byte[,] values) {
        // A null or wrong-size array is logged and left unchanged.
        if (values == null || values.GetLength(0) != Columns || values.GetLength(1) != Rows) {
            Log.GD("Error with values array when trying to make values.", LogType.Error);
            return;
        }
        for (int y = 0; y < Rows; y++) {
            for (int x = 0; x < Columns; x++) {
                values[x, y] = slots[x, y].GetValue();
            }
        }
    }

    public BoardData MakeBoardData() {
        MakeSlotValues(slotValues);
        return new BoardData(slotValues);
    }

    public int GetSlotValue(int x, int y) {
        return slots[x, y].GetValue();
    }

    public Slot GetSlot(int x, int y) {
        return slots[x, y];
    }

    private GameOverResult IntToGameOverResult(int n) {
        // Results of zero or below count as a draw; 1 means white won and 2 means black won. For a
        // black player, 2 gives Win and 1 gives Lose.
        if (n <= 0) {
            return GameOverResult.Draw;
        } else {
            int winningState = GameInfo.isPlayerWhite ? 1 : 2;
            return n == winningState ? GameOverResult.Win : GameOverResult.Lose;
        }
    }
}
