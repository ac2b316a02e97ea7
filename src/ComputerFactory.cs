/*
 * Adds the AI component matching GameInfo.computerLevel in games against the computer, or a
 * ReplayBot for replays; other game types get neither.
 */
using UnityEngine;

public class ComputerFactory : MonoBehaviour {
  private void Awake() {
    if (GameInfo.GetGameType() == GameType.versusAI) {
      switch (GameInfo.computerLevel) {
        case ComputerType.EasyAI:
          gameObject.AddComponent<EasyAI>();
          break;
        case ComputerType.MediumAI:
          gameObject.AddComponent<MediumAI>();
          break;
        case ComputerType.HardAI:
          gameObject.AddComponent<HardAI>();
          break;
      }
    } else if (GameInfo.GetGameType() == GameType.replay) {
      gameObject.AddComponent<ReplayBot>();
    }
  }
}
