/*
 * Holds match-wide static state: game type, colors, whose turn it is, the AI level, both users and
 * the match info provider. SetGameType replaces the provider to match the chosen type. InitGame
 * resets the turn to white and randomizes colors while the debug flag is still set. It then sets
 * the opponent to the other color and enters the prep phase.
 */
using System;
using Firebase.Auth;
using UnityEngine;

public enum GameType
{
  quickPlay,
  versusAI,
  versusOffline,
  replay
}

public static class GameInfo
{
  public static bool isInit; // Is game initialized?

  public static bool isPlayerWhite;
  public static bool isOpponentWhite;

  private static GameType gameType = GameType.versusAI;
  
  public static bool isWhiteTurn; // White turn?

  public static string gameVersion = "x.x.x";

  public static bool isConnectionTestSuccessful = false;

  public static bool IsMultiplayerGame
  {
    // Only quickPlay counts as multiplayer; versusOffline does not.
    get { return gameType == GameType.quickPlay; }
  }

  public static ComputerType computerLevel = ComputerType.MediumAI;

  public static JellyUser playerUser = new JellyUser();
  public static JellyUser opponentUser = new JellyUser();
  
  private static bool isDebugGame = true;
  
  public static GameRecord ReplayGameRecord { get; set; }

  public static MatchInfoProvider matchInfoProvider = new MatchInfoProvider();

  public static void InitGame()
  {
    isWhiteTurn = true;
    // isDebugGame starts true, so colors are re-randomized on every init until DisableDebugGame is
    // called.
    if (isDebugGame)
    {
      RandomizePlayerColor();
    }

    isOpponentWhite = !isPlayerWhite;

    gamePhase = GamePhase.Prep;
  }

  public static void RandomizePlayerColor()
  {
    isPlayerWhite = UnityEngine.Random.Range(0, 2) == 0;
  }


  public static bool IsPlayerTurn()
  {
    return isPlayerWhite == isWhiteTurn;
  }

  public static void ChangeTurn()
  {
    isWhiteTurn = !isWhiteTurn;
  }

  public static string GetCurrentColorString()
  {
    return isWhiteTurn ? "white" : "black";
  }

  public static string GetPlayerDescription(bool isRed, bool isPlayer)
  {
    // For example, GetVersusDescription with the player white yields "white player VS black
    // opponent".
    return (isRed ? "white" : "black") + " " + (isPlayer ? "player" : "opponent");
  }

  public static string GetVersusDescription()
  {
    return GetPlayerDescription(isPlayerWhite, true) + " VS " + GetPlayerDescription(isOpponentWhite, false);
  }

  public static void DisableDebugGame()
  {
    isDebugGame = false;
  }

  public static GamePhase gamePhase;
  public static GameOverResult matchResult;

  public static int GetGameLevelIndex()
  {
    if (IsMultiplayerGame)
    {
      return 0;
    }

    // Returns 0 for multiplayer and otherwise the numeric value of computerLevel.
    return (int)computerLevel;
  }

  public static GameType GetGameType()
  {
    return gameType;
  }

  public static void SetGameType(GameType gameType)
  {
    GameInfo.gameType = gameType;
    
    // versusOffline has no case, so the previous provider stays in place. Building a
    // ComputerMatchInfoProvider also replaces opponentUser and randomizes colors.
    switch (gameType) {
      case GameType.quickPlay:
        matchInfoProvider = new MultiplayerMatchInfoProvider();
        break;
      case GameType.versusAI:
        matchInfoProvider = new ComputerMatchInfoProvider();        
        break;
      case GameType.replay:
        matchInfoProvider = new ReplayMatchInfoProvider();
        break;
    }
  }

  public static void ValidateGameVersion() {

  }


}
