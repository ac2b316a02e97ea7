/*
 * Drives the computer opponent in local games. When a turn starts for the color the player does
 * not hold, it computes a move on a background task. It then returns to the captured
 * synchronization context to set the AI hand's stone, report the prediction text and drop a piece
 * into the chosen column. Subclasses override CalculateAIMove to choose between a minimax search
 * and the random fallback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;


public class BaseAI : MonoBehaviour {

  protected Slots slots;

  protected Hand opponentHand;
  protected Hand playerHand;
  
  Events events;
  
  
  void Awake() {
    events = Events.Instance;
    // Only non-multiplayer games subscribe, so the AI never acts on its own in a quickPlay match.
    if (!GameInfo.IsMultiplayerGame) {
      events.OnTurnStart += OnTurnStart;  
    }
  }

  void Start() {
    slots = GameObject.FindGameObjectWithTag("Slots").GetComponent<Slots>();
    opponentHand = Hand.GetOpponentHand();
    playerHand = Hand.GetPlayerHand();
  }

  private void OnTurnStart(bool isWhiteTurn) {
    // The AI moves when the color whose turn starts differs from the player's color.
    if (isWhiteTurn != GameInfo.isPlayerWhite) {
      OnAITurn();
    }
  }

  protected virtual void OnAITurn() {
    DoMove();
  }

  protected GameMoveCandidate RunMinimax(int depth = 2) {
    // isPlayerTurn is false, so the search starts from the AI's side, which is the opponent hand
    // and bag.
    GameSnapshot gameSnapshot = new GameSnapshot(
      slots.MakeBoardData(),
      false,
      GameInfo.isPlayerWhite,
      opponentHand.GetHandValues(),
      opponentHand.GetBagValues(),
      playerHand.GetHandValues(),
      playerHand.GetBagValues()
      );
    events.DoAIRun(gameSnapshot);
    return Minimax.Run(gameSnapshot, depth);
  }
  
  
  protected AIMove ComputeRandomMove() {
    return ComputeRandomMove(slots.GetSlotValues());
  }

  protected AIMove ComputeRandomMove(byte[,] values) {
    AIMove result = new AIMove();
    
    // ### Select emergency move.
    // Get valid columns.
    List<int> emptyColumns = new List<int>();
    result.stone = StoneType.Draw;

    System.Random rand = new System.Random();

    // The chance is 0.25 per stone in hand, so with four or more stones a special stone is always
    // picked; otherwise the move stays a Draw.
    if ((opponentHand.StonesInHand.Count > 0) && rand.NextDouble() <= GetSpecialStoneChance()) {
      int stoneIndex = rand.Next(0, opponentHand.StonesInHand.Count);
      result.stone = opponentHand.StonesInHand[stoneIndex].Value;  
    }

    emptyColumns.Clear();
    // A column counts as playable when its cell at row 0 is 0.
    for (int x = 0; x < values.GetLength(0); x++) {
      if (values[x, 0] == 0) emptyColumns.Add(x);
    }

    // Pick column.
    int i = rand.Next(0, emptyColumns.Count);
    result.x = emptyColumns[i];
    
    // Prediction
    result.prediction = "Random move.";

    return result;
  }

  private float GetSpecialStoneChance() {
    return opponentHand.StonesInHand.Count * 0.25f;
  }

  protected Task DoMove() {
    AIMove move = default(AIMove);
    // The background task writes move, and only the continuation reads it, after the task has
    // finished. The continuation runs on the synchronization context captured here, so DoMove must
    // be called from a thread that has one, such as Unity's main thread.
    return Task.Run(() => move = CalculateAIMove()).ContinueWith((t) => {
      opponentHand.StoneSelection = move.stone;
      events.DoAIPrediction(move.prediction);
      slots.AddPiece(move.x);
    }, TaskScheduler.FromCurrentSynchronizationContext());

  }

  protected virtual AIMove CalculateAIMove() {
    return ComputeRandomMove();
  }

  protected AIMove GetMinimaxMove(int depth = 2) {
    AIMove result = new AIMove();
    GameMoveCandidate moveCandidate = RunMinimax(depth);
    result.prediction = "The AI is thinking...";
    if (moveCandidate != null) {
      result.x = moveCandidate.x;
      result.stone = moveCandidate.stone;
      result.prediction += "\n" + moveCandidate;
      GameMoveCandidate candidate = moveCandidate;
      while ((candidate = candidate.NextCandidate) != null) {
        result.prediction += "\n" + candidate;
      }
      return result;
    } else {
      // An x of -1 marks that the search found no move; MediumAI and HardAI then fall back to the
      // random move.
      result.x = -1;
      return result;
    }
  }
}
