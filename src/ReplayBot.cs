/*
 * Replays a stored game by feeding its recorded moves back into the board. Awake parses the
 * comma-separated move list of GameInfo.ReplayGameRecord into a queue and gives each Hand its
 * recorded draws. Every turn start arms a countdown that is scaled by the replay speed and frozen
 * while paused. When the countdown runs out, the next move is dequeued; it either ends the turn as
 * a timeout or selects a stone and drops it in the recorded column.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Simulated bot based on game record history.
/// </summary>
public class ReplayBot : MonoBehaviour
{
    /// <summary>
    /// One parsed move. A timeout leaves column and stone at their defaults.
    /// </summary>
    private struct ReplayMove
    {
        public int column;
        public StoneType stone;
        public bool isTimeOut;
    }

    private Slots slots;
    private Hand player1Hand;
    private Hand player2Hand;
    private const float WaitTimeBeforeMove = 4f;
    /// <summary>
    /// Seconds left until the next move, in replay time. A value of zero or less means no move is
    /// pending.
    /// </summary>
    private float TimeBeforeMove;
    private bool isPaused;
    private Queue<ReplayMove> moveHistory = new Queue<ReplayMove>();
    private float playSpeed = 1f;

	private void Awake()
	{
        Events events = Events.Instance;
        events.OnTurnStart += OnTurnStart;

        events.OnReplayPausePlay += (bool isPaused) => 
        {
            this.isPaused = isPaused;
        };

        events.OnReplaySpeedUpdate += (float speed) =>
        {
            playSpeed = speed;
        };

        player1Hand = Hand.GetPlayerHand();
        player1Hand.SetReplayDrawHistory(GameInfo.ReplayGameRecord.player1.drawHistory);
        player2Hand = Hand.GetOpponentHand();
        player2Hand.SetReplayDrawHistory(GameInfo.ReplayGameRecord.player2.drawHistory);

        slots = GameObject.FindGameObjectWithTag(S.Tag.Slots).GetComponent<Slots>();
        CreateMoveHistory();
    }

    // Parse the game record's move history into a queue of ReplayMoves.
    private void CreateMoveHistory()
    {
        // Each comma-separated entry becomes exactly one queued move, in recorded order.
        string[] moves = GameInfo.ReplayGameRecord.moveHistory.Split(',');

        foreach (string move in moves)
        {
            ReplayMove replayMove = new ReplayMove();

            if (move.Equals(GameRecord.TimeOutNotation()))
            {
                replayMove.isTimeOut = true;
            }
            else
            {
                // A move that is not a timeout takes its column from its first character.
                char letter = move[0];
                replayMove.column = GameRecord.LetterToColumn(letter);
                replayMove.stone = GameRecord.MoveNotationToStone(move);
            }

            moveHistory.Enqueue(replayMove);
        }
    }
    
	private void Update()
	{
        if (isPaused) return;

        // At speed 2, for example, the 4-second wait passes in 2 real seconds. DoMove fires once,
        // on the frame the countdown crosses zero, and not again until the next turn start rearms
        // it.
        if (TimeBeforeMove > 0f)
        {
            TimeBeforeMove -= Time.deltaTime * playSpeed;
            if (TimeBeforeMove <= 0f)
            {
                DoMove();
            }
        }
    }

    private void OnTurnStart(bool isRedTurn)
    {
        TimeBeforeMove = WaitTimeBeforeMove;
    }

    // Execute the ReplayMove on the current turn.
    private void DoMove()
    {
        // Dequeue throws if the turns outlast the recorded moves.
        ReplayMove replayMove = moveHistory.Dequeue();

        if (replayMove.isTimeOut)
        {
            slots.ForceTurnEnd();
        }
        else
        {
            // The hand follows whose turn it is, so the stone is selected on the right side before
            // AddPiece drops it.
            Hand hand = GameInfo.IsPlayerTurn() ? player1Hand : player2Hand;
            hand.StoneSelection = replayMove.stone;
            slots.AddPiece(replayMove.column);
        }
    }
}
