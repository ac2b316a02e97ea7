/*
 * Picks the AI's move with minimax search and alpha-beta pruning. GameSnapshot holds a board copy
 * plus both sides' hand and bag lists. GenerateGameMoveCandidates expands a snapshot into one
 * candidate per open column and stone, with draws split by the stone type pulled from the bag. Run
 * scores each root candidate through recursive Step calls; each call flips the turn, scores the
 * board with Evaluate and keeps the best reply as NextCandidate. White's turns maximize the score
 * and black's minimize it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameSnapshot {
  public BoardData boardData;

  public bool isPlayerTurn = true;
  public bool isPlayerWhite = true;

  public List<StoneType> opponentStonesInHand = new List<StoneType>();
  public List<StoneType> opponentStonesInBag = new List<StoneType>();

  public List<StoneType> playerStonesInHand = new List<StoneType>();
  public List<StoneType> playerStonesInBag = new List<StoneType>();

  public GameSnapshot(BoardData boardData,
    bool isPlayerTurn,
    bool isPlayerWhite,
    List<StoneType> opponentStonesInHand,
    List<StoneType> opponentStonesInBag,
    List<StoneType> playerStonesInHand,
    List<StoneType> playerStonesInBag) {
    // The lists are copied element by element, so a candidate can add or remove stones without
    // touching the source snapshot.
    this.boardData = new BoardData(boardData);
    this.isPlayerTurn = isPlayerTurn;
    this.isPlayerWhite = isPlayerWhite;
    foreach (StoneType stone in opponentStonesInHand) {
      this.opponentStonesInHand.Add(stone);
    }

    foreach (StoneType stone in opponentStonesInBag) {
      this.opponentStonesInBag.Add(stone);
    }

    foreach (StoneType stone in playerStonesInHand) {
      this.playerStonesInHand.Add(stone);
    }

    foreach (StoneType stone in playerStonesInBag) {
      this.playerStonesInBag.Add(stone);
    }
  }

  public GameSnapshot(GameSnapshot other) : 
    this(other.boardData, other.isPlayerTurn, other.isPlayerWhite, other.opponentStonesInHand, other.opponentStonesInBag, other.playerStonesInHand, other.playerStonesInBag) {
    
  }
  
  public List<StoneType> GetCurrentHand() {
    return isPlayerTurn ? playerStonesInHand : opponentStonesInHand;
  }

  public List<StoneType> GetCurrentBag() {
    return isPlayerTurn ? playerStonesInBag : opponentStonesInBag;
  }

  public bool IsWhiteTurn() {
    // Equivalent to isPlayerTurn == isPlayerWhite.
    return ((isPlayerTurn && isPlayerWhite) ||
            (!isPlayerTurn && !isPlayerWhite));
  }

  public int GetPlayerStoneCount() {
    return playerStonesInHand.Count + playerStonesInBag.Count;
  }

  public int GetOpponentStoneCount() {
    return opponentStonesInHand.Count + opponentStonesInBag.Count;
  }
}

/// <summary>
/// One move, a column x and a stone, together with the snapshot after it; NextCandidate links to
/// the best reply found, forming the predicted line.
/// </summary>
public class GameMoveCandidate : IComparable<GameMoveCandidate> {
  public GameMoveCandidate NextCandidate { get; set; }

  public GameSnapshot gameSnapshot;
  public StoneType stone;
  public int x;
  
  /// <summary>
  /// cumulativeEvaluation holds the minimax score of the subtree below this move; currentEvaluation
  /// holds the static score of this position alone.
  /// </summary>
  public int cumulativeEvaluation = 0;
  public int currentEvaluation = 0;

  /// <summary>
  /// The alpha-beta window, copied from the parent before the candidate is searched.
  /// </summary>
  public int alphaScore = int.MinValue;
  public int betaScore = int.MaxValue;

  public int alphaBetaCutoffCount = 0;

  public GameMoveCandidate(GameSnapshot gameSnapshot, StoneType stone, int x) {
    this.gameSnapshot = gameSnapshot;
    this.stone = stone;
    this.x = x;
  }

  public int CompareTo(GameMoveCandidate other) {
    // Ascending order, so List.Sort puts the lowest scores first, which Run relies on when picking
    // among ties.
    return cumulativeEvaluation.CompareTo(other.cumulativeEvaluation);
  }

  public override string ToString() {
    return string.Format("{0}@{1},currentEval={2},cumulativeEval={3}", stone.ToString(), x, currentEvaluation, cumulativeEvaluation);
  }

  /// <summary>
  /// The snapshot records the mover at creation; flipping it hands the turn to the replying side.
  /// </summary>
  public void ChangeTurn() {
    gameSnapshot.isPlayerTurn = !gameSnapshot.isPlayerTurn;
  }
  
}

public static class Minimax {

  public const int EmptySideValue = 1;
  public const int ConnectedStoneValue = 10;
  public const int WinningValue = 1000000;
  /// <summary>
  /// Evaluate applies this per stone in hand and in bag alike.
  /// </summary>
  public const int StoneInHandValue = 30;
  public const int DrillTargetValue = 10;

  /// <summary>
  /// The mutator and drawableStones are static, so all searches share them.
  /// </summary>
  private static BoardMutator mutator = new BoardMutator();

  private static System.Random random;

  private static HashSet<StoneType> drawableStones = new HashSet<StoneType>();

  public static GameMoveCandidate Run(GameSnapshot state, int depth = 2) {
    random = new System.Random();

    GameMoveCandidate result = null;

    // When the player is white the AI plays black and takes the minimum score; otherwise it takes
    // the maximum.
    int minimaxScore = state.isPlayerWhite ? int.MaxValue : int.MinValue;
    List<GameMoveCandidate> gameMoveCandidates = GenerateGameMoveCandidates(state);

    int bestCandidateCount = 0;

    int alpha = int.MinValue;
    int beta = int.MaxValue;
    int cutoffCount = 0;
    if (gameMoveCandidates.Count > 0) {
      foreach (GameMoveCandidate gameMoveCandidate in gameMoveCandidates) {
        gameMoveCandidate.alphaScore = alpha;
        gameMoveCandidate.betaScore = beta;
        // Step receives depth - 1. At depth 2, each root move is evaluated and then its replies
        // are evaluated one ply further.
        int score = Step(gameMoveCandidate, depth - 1);
        gameMoveCandidate.cumulativeEvaluation = score;
        cutoffCount += gameMoveCandidate.alphaBetaCutoffCount;

        // Ties with the current best are counted, and a strictly better score resets the count to
        // 1. For example, a white player with root scores 5, 3, 3 ends with a minimum of 3 and a
        // count of 2.
        if (score == minimaxScore) {
          bestCandidateCount++;
        }

        if (state.isPlayerWhite) {
          if (score < minimaxScore) {
            bestCandidateCount = 1;
            minimaxScore = score;
          }

          beta = Mathf.Min(beta, minimaxScore);
        } else {
          if (score > minimaxScore) {
            bestCandidateCount = 1;
            minimaxScore = score;
          }

          alpha = Mathf.Max(alpha, minimaxScore);
        }
        if (alpha > beta) {
          cutoffCount++;
          break;
        }
      }

      gameMoveCandidates.Sort();

      // After sorting, the tied best scores sit at the front for a minimizing AI or at the back
      // for a maximizing one. In the example above, sorting gives 3, 3, 5 and the index is drawn
      // from 0 or 1.
      int selectionIndex = state.isPlayerWhite ? random.Next(0, bestCandidateCount) : random.Next(gameMoveCandidates.Count - bestCandidateCount, gameMoveCandidates.Count);

      result = gameMoveCandidates[selectionIndex];
      // The chosen candidate carries the cutoff total for the whole search.
      result.alphaBetaCutoffCount = cutoffCount;
    }

    return result;
  }

  public static int Step(GameMoveCandidate gameMoveCandidate, int depth) {
    // Flipping first makes IsWhiteTurn below describe the side that replies to this move.
    gameMoveCandidate.ChangeTurn();
    int evaluation = Evaluate(gameMoveCandidate.gameSnapshot);
    gameMoveCandidate.currentEvaluation = evaluation;
    // Once a score reaches the winning magnitude, that line is not searched deeper.
    if (depth == 0 || IsWinningValue(evaluation)) {
      gameMoveCandidate.cumulativeEvaluation = evaluation;
      return evaluation;
    }

    List<GameMoveCandidate> gameMoveCandidates = GenerateGameMoveCandidates(gameMoveCandidate.gameSnapshot);

    // A full board leaves no reply, so its own evaluation is the score.
    int minimaxScore = gameMoveCandidates.Count == 0 ? evaluation : gameMoveCandidate.gameSnapshot.IsWhiteTurn() ? int.MinValue : int.MaxValue;

    GameMoveCandidate bestCandidate = null;

    foreach (GameMoveCandidate candidate in gameMoveCandidates) {
      candidate.alphaScore = gameMoveCandidate.alphaScore;
      candidate.betaScore = gameMoveCandidate.betaScore;
      int score = Step(candidate, depth - 1);
      gameMoveCandidate.alphaBetaCutoffCount += candidate.alphaBetaCutoffCount;
      // White to move raises this node's alpha, and black to move lowers its beta; the narrowed
      // window is passed to the next child.
      if (gameMoveCandidate.gameSnapshot.IsWhiteTurn()) {
        if (score > minimaxScore) {
          minimaxScore = score;
          bestCandidate = candidate;
        }
        gameMoveCandidate.alphaScore = Mathf.Max(gameMoveCandidate.alphaScore, minimaxScore);
      } else {
        if (score < minimaxScore) {
          minimaxScore = score;
          bestCandidate = candidate;
        }
        gameMoveCandidate.betaScore = Mathf.Min(gameMoveCandidate.betaScore, minimaxScore);
        
      }
      
      // Once alpha exceeds beta, the remaining replies cannot change the parent's choice and are
      // skipped.
      if (gameMoveCandidate.alphaScore > gameMoveCandidate.betaScore) {
        gameMoveCandidate.alphaBetaCutoffCount++;
        break;
      }
    }

    // Stores the best reply so GetMinimaxMove can print the predicted line. It stays null when no
    // reply exists or none beat the starting value.
    gameMoveCandidate.NextCandidate = bestCandidate;
    gameMoveCandidate.cumulativeEvaluation = minimaxScore;
    return minimaxScore;
  }

  public static List<GameMoveCandidate> GenerateGameMoveCandidates(GameSnapshot snapshot) {
    GameSnapshot gameSnapshot = new GameSnapshot(snapshot);
    // The prep step and gravity are applied for the mover's color to one board copy before any
    // drop is tried on it.
    mutator.ApplyOnPrepExecution(gameSnapshot.boardData, snapshot.IsWhiteTurn());
    mutator.ApplyGravity(gameSnapshot.boardData);
    
    List<GameMoveCandidate> result = new List<GameMoveCandidate>();
    
    // The list belongs to the copy, and each candidate below gets its own copy, so removing a
    // stone from a candidate's hand leaves this list intact while it is iterated.
    List<StoneType> stonesInHand = snapshot.isPlayerTurn ? gameSnapshot.playerStonesInHand : gameSnapshot.opponentStonesInHand;

    for (int x = 0; x < Board.BoardWidth; x++) {
      // Full columns give no candidates, so a full board returns an empty list.
      if (BoardAnalyzer.IsColumnFull(gameSnapshot.boardData.Values, x)) continue;

      GameSnapshot gs = new GameSnapshot(gameSnapshot);
      mutator.DropStone(gs.boardData, snapshot.IsWhiteTurn(), x, StoneType.Draw);
      mutator.ExecuteOnPlay();
      // The draw drop goes to CreateDrawCandidates, which may turn it into several candidates, one
      // per drawable stone type.
      result.AddRange(CreateDrawCandidates(gs, snapshot.isPlayerTurn, x));
      
      // Each stone in hand yields its own candidate, so a repeated stone yields repeated
      // candidates.
      foreach (StoneType stone in stonesInHand) {
        GameSnapshot gameSnapshotCopy = new GameSnapshot(gameSnapshot);
        mutator.DropStone(gameSnapshotCopy.boardData, snapshot.IsWhiteTurn(), x, stone);
        mutator.ExecuteOnPlay();
        mutator.ApplyGravity(gameSnapshotCopy.boardData);
        
        List<StoneType> nextHand = gameSnapshotCopy.GetCurrentHand();
        // The copy's turn flag still names the mover, and Remove takes out one instance of the
        // played stone.
        nextHand.Remove(stone);

        GameMoveCandidate candidate = new GameMoveCandidate(gameSnapshotCopy, stone, x);

        result.Add(candidate);
      }
    }

    return result;
  }

  public static List<GameMoveCandidate> CreateDrawCandidates(GameSnapshot gameSnapshot, bool isPlayer, int x) {
    List<GameMoveCandidate> result = new List<GameMoveCandidate>();
    // A hand of four counts as full. With a full hand or an empty bag, the drop yields a single
    // Draw candidate and the stones stay unchanged.
    bool handIsFull = (isPlayer ? gameSnapshot.playerStonesInHand : gameSnapshot.opponentStonesInHand).Count == 4;
    bool bagIsEmpty = (isPlayer ? gameSnapshot.playerStonesInBag : gameSnapshot.opponentStonesInBag).Count == 0;
    if (handIsFull || bagIsEmpty) {
      result.Add(new GameMoveCandidate(gameSnapshot, StoneType.Draw, x));
      return result;
    }

    // The set collapses repeated types. A bag of Bomb, Bomb, Drill yields two candidates, each
    // moving one stone of its type from bag to hand.
    drawableStones.Clear();

    foreach (StoneType stoneType in isPlayer ? gameSnapshot.playerStonesInBag : gameSnapshot.opponentStonesInBag) { 
      drawableStones.Add(stoneType);
    }
    foreach (StoneType stone in drawableStones) {
      GameSnapshot copy = new GameSnapshot(gameSnapshot);
      if (isPlayer) {
        copy.playerStonesInHand.Add(stone);
        copy.playerStonesInBag.Remove(stone);
      } else {
        copy.opponentStonesInHand.Add(stone);
        copy.opponentStonesInBag.Remove(stone);
      }

      result.Add(new GameMoveCandidate(copy, StoneType.Draw, x));
    }

    return result;
  }

  public static int Evaluate(GameSnapshot gameSnapshot) {
    int result = EvaluateRows(gameSnapshot.boardData.Values);
    result += EvaluateColumns(gameSnapshot.boardData.Values);
    result += EvaluateDiagonals1(gameSnapshot.boardData.Values);
    result += EvaluateDiagonals2(gameSnapshot.boardData.Values);
    // The line scores for rows, columns and both diagonals are summed with the drill scores before
    // the stone bonus is added.
    result += EvaluatePrep(gameSnapshot.boardData.Values);

    // Scale.
    
    int boostScale = gameSnapshot.isPlayerWhite ? 1 : -1;
    
    // Bonus for stones in hand.
    result += gameSnapshot.GetPlayerStoneCount() * StoneInHandValue * boostScale;
    
    // The player's stones, in hand plus bag, were just added at 30 each with sign +1 for a white
    // player. Flipping the sign makes the opponent's count the other way, so 3 stones against 2
    // nets +30.
    boostScale = -boostScale;
    result += gameSnapshot.GetOpponentStoneCount() * StoneInHandValue * boostScale;

    return result;
  }


  /// <summary>
  /// Steps from startIndex along direction while the next in-bounds cell's cleansed value equals
  /// value. It returns the last matching cell, or startIndex itself when the first neighbor differs
  /// or lies off the board.
  /// </summary>
  public static IndexPair GetLastConnection(IndexPair direction, IndexPair startIndex, byte value, byte[,] slotValues) {
    int xi = startIndex.x;
    int yi = startIndex.y;
    while (IsValid(xi + direction.x, yi + direction.y)) {
      if (BoardData.CleanseByte(slotValues[xi + direction.x, yi + direction.y]) == value) {
        xi += direction.x;
        yi += direction.y;
      } else break;
    }

    return new IndexPair(xi, yi);
  }
  
  public static int EvaluateRows(byte[,] slotValues) {
    int result = 0;

    IndexPair directionVector = new IndexPair(1, 0);

    for (int y = 0; y < Board.BoardHeight; y++) {
      for (int x = 0; x < Board.BoardWidth; x++) {
        byte val = BoardData.CleanseByte(slotValues[x, y]);
        if (val == 0) continue;
        

        IndexPair startIndex = new IndexPair(x, y);
        IndexPair endIndex = GetLastConnection(directionVector, startIndex, val, slotValues);
        int value = startIndex.Distance(endIndex);
        // A lone stone has zero distance and scores nothing.
        if (value == 0) continue;
        
        int set = 0;
        // Each open end, meaning an in-bounds cell with a raw value of 0, adds EmptySideValue.
        set += GetEmptySideValueAt(startIndex - directionVector, slotValues);
        set += GetEmptySideValueAt(endIndex + directionVector, slotValues);
        set += (value + 1) * ConnectedStoneValue;

        // A distance of three or more adds WinningValue, which lifts the total past
        // IsWinningValue's threshold.
        if (value >= 3) {
          set += WinningValue;
        }

        // A cleansed value above 1 counts against the score, and a value of 1 counts for it.
        result += val > 1 ? -set : set;
        
        // Jumping to the run's end lets x++ move past it, so each run is scored once, from its
        // first stone.
        x = endIndex.x;
      }
    }
    return result;
  }

  public static int EvaluateColumns(byte[,] slotValues) {
    int result = 0;

    IndexPair directionVector = new IndexPair(0, 1);

    for (int x = 0; x < Board.BoardWidth; x++) {
      for (int y = 0; y < Board.BoardHeight; y++) {
        byte val = BoardData.CleanseByte(slotValues[x, y]);
        if (val == 0) continue;
        
        IndexPair startIndex = new IndexPair(x, y);
        IndexPair endIndex = GetLastConnection(directionVector, startIndex, val, slotValues);
        int value = startIndex.Distance(endIndex);
        if (value == 0) continue;

        int set = 0;
        set += GetEmptySideValueAt(startIndex - directionVector, slotValues);
        set += GetEmptySideValueAt(endIndex + directionVector, slotValues);
        set += (value + 1) * ConnectedStoneValue;

        if (value >= 3) {
          set += WinningValue;
        }

        result += val > 1 ? -set : set;
        
        // The same skip as in EvaluateRows, applied along y.
        y = endIndex.y;
      }
    }
    return result;
  }

  public static int EvaluateDiagonals1(byte[,] slotValues) {
    int result = 0;

    IndexPair directionVector = new IndexPair(1, 1);

    // startColumn -1 starts at (0,1); the rest start on row 0 at x = startColumn, covering the
    // diagonals long enough to hold four.
    for (int startColumn = -1; startColumn < 3; startColumn++) {
      int x = startColumn;
      int y = 0;
      if (startColumn == -1) {
        x = 0;
        y = 1;
      }

      while (IsValid(x, y)) {
        byte val = BoardData.CleanseByte(slotValues[x, y]);
        if (val > 0) {
          IndexPair startIndex = new IndexPair(x, y);
          IndexPair endIndex = GetLastConnection(directionVector, startIndex, val, slotValues);
          int value = startIndex.Distance(endIndex);
          if (value > 0) {
            int set = 0;
            set += GetEmptySideValueAt(startIndex - directionVector, slotValues);
            set += GetEmptySideValueAt(endIndex + directionVector, slotValues);

            set += (value + 1) * ConnectedStoneValue;

            if (value >= 3) {
              set += WinningValue;
            }

            result += val > 1 ? -set : set;
          }
          // After a run the walk jumps to its end and then steps once more, so runs along a
          // diagonal are scored once.
          x = endIndex.x;
          y = endIndex.y;
        }
        x += directionVector.x;
        y += directionVector.y;
      }
    }

    return result;
  }


  public static int EvaluateDiagonals2(byte[,] slotValues) {
    int result = 0;

    IndexPair directionVector = new IndexPair(-1, 1);

    // startColumn 6 starts at (5,1); the rest start on row 0 at x = startColumn, mirroring
    // EvaluateDiagonals1.
    for (int startColumn = 6; startColumn > 2; startColumn--) {
      int x = startColumn;
      int y = 0;
      if (startColumn == 6) {
        x = 5;
        y = 1;
      }

      // The same walk as EvaluateDiagonals1, moving left as y increases.
      while (IsValid(x, y)) {
        byte val = BoardData.CleanseByte(slotValues[x, y]);
        if (val > 0) {
          IndexPair startIndex = new IndexPair(x, y);
          IndexPair endIndex = GetLastConnection(directionVector, startIndex, val, slotValues);
          int value = startIndex.Distance(endIndex);
          if (value > 0) {
            int set = 0;
            set += GetEmptySideValueAt(startIndex - directionVector, slotValues);
            set += GetEmptySideValueAt(endIndex + directionVector, slotValues);

            set += (value + 1) * ConnectedStoneValue;

            if (value >= 3) {
              set += WinningValue;
            }

            result += val > 1 ? -set : set;
          }
          x = endIndex.x;
          y = endIndex.y;
        }
        x += directionVector.x;
        y += directionVector.y;
      }
    }

    return result;
  }
  

  public static bool IsValid(IndexPair indexPair) {
    return IsValid(indexPair.x, indexPair.y);
  }

  public static bool IsWinningValue(int value) {
    // The threshold sits below WinningValue, so a score that includes a winning line still counts
    // as decided after the smaller terms shift it.
    return Mathf.Abs(value) >= 900000f;
  }

  public static bool IsValid(int x, int y) {
    return 0 <= x && x < Board.BoardWidth && 0 <= y && y < Board.BoardHeight;
  }

  public static int GetEmptySideValueAt(IndexPair index, byte[,] values) {
    // Checks the raw byte, not the cleansed one, so only a raw 0 counts as open.
    return IsValid(index.x, index.y) && values[index.x, index.y] == 0 ? EmptySideValue : 0;
  }

  public static int LinkSideValue(int n) {
    // Maps 1, 2 and 3 to 1, 100 and 1000; any other input, including 0 and negatives, gives
    // 100000.
    switch (n) {
      case 1:
        return 1;
      case 2:
        return 100;
      case 3:
        return 1000;
      default:
        return 100000;
    }
  }

  public static int EvaluatePrep(byte[,] slotValues) {
    int result = 0;
    for (int x = 0; x < Board.BoardWidth; x++) {
      for (int y = 0; y < Board.BoardHeight; y++) {
        int evaluation = 0;
        byte val = slotValues[x, y];
        // The stone type is read from the raw byte, and only Drill cells contribute.
        StoneType operativeStone = BoardData.ByteToStone(val);

        switch (operativeStone) {
          case StoneType.Drill:
            evaluation = EvaluateDrill(slotValues, x, y);
            break;
        }
        result += evaluation;
      }
    }

    return result;
  }

  public static int EvaluateDrill(byte[,] slotValues, int x, int y) {
    // A drill on the last row has no cells beyond it and scores 0.
    if (y == Board.BoardHeight - 1) return 0;
    int evaluation = 0;
    // The cell at y + 1 sets the sign: white gives -1, anything else +1.
    bool isOpponentWhiteStone = BoardData.IsByteWhite(slotValues[x, y + 1]);
    if (isOpponentWhiteStone) evaluation--;
    else evaluation++;

    // The count continues toward higher y, skipping 0 cells and stopping at the first stone of the
    // other color. For example, white at y + 1, then two more whites, then a black gives -3,
    // scored as -30.
    for (int yi = y + 2; yi < Board.BoardHeight; yi++) {
      byte val = slotValues[x, yi];
      if (val == 0) continue;
      bool isWhite = BoardData.IsByteWhite(val);
      if (isWhite != isOpponentWhiteStone) break;
      if (isOpponentWhiteStone) evaluation--;
      else evaluation++;
    }

    // The sign is kept outside GetDrillValue, which scales only the magnitude by DrillTargetValue.
    return (evaluation >= 0) ? GetDrillValue(evaluation) : -GetDrillValue(-evaluation);
  }

  public static int GetDrillValue(int n) {
    return n * DrillTargetValue;
  }

  public static int LinkDiagValue(int n) {
    // Maps 1, 2 and 3 to 1, 50 and 100; any other input gives 100000.
    switch (n) {
      case 1:
        return 1;
      case 2:
        return 50;
      case 3:
        return 100;
      default:
        return 100000;
    }
  }

  private static void PrintRow(byte[,] slotValues) {
    string row = string.Empty;
    for (int x = 0; x < Board.BoardWidth; x++) {
      // Appends the numeric byte of each cell on row BoardHeight - 1, with no separator.
      row += slotValues[x, Board.BoardHeight - 1];
    }

    Log.AI("Last row: " + row, LogType.Normal);
  }
}
