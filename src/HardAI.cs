/*
 * Searches four plies deep, falling back to random when none is found.
 */
using UnityEngine;

public class HardAI : BaseAI {
  protected override AIMove CalculateAIMove() {
    AIMove result = GetMinimaxMove(4);
    if (result.x > -1) return result;
    return base.CalculateAIMove();
  }
}
