using UnityEngine;

public class MediumAI : BaseAI {
  /// <summary>
  /// Searches two plies and falls back to random when nothing was found.
  /// </summary>
  protected override AIMove CalculateAIMove() {
    AIMove result = GetMinimaxMove(2);
    if (result.x > -1) return result;
    return base.CalculateAIMove();
  }
}
