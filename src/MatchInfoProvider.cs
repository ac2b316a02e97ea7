/*
 * Supplies player and opponent names, loadouts and avatar indexes for a match. The base class
 * returns fixed debug names and one default loadout. The computer and multiplayer subclasses read
 * nicknames and current loadouts from GameInfo's users but keep the base avatars "0" and "1".
 */
using System;
using Firebase.Auth;
using Firebase.Database;
using Proyecto26;
using UnityEngine;

public class ComputerMatchInfoProvider : MatchInfoProvider
{
  public ComputerMatchInfoProvider()
  {
    // Creating this provider replaces the opponent with a user named after the AI level. That user
    // copies the player's current loadout and has an empty Firebase id. The provider also
    // re-randomizes which color the player gets.
    GameInfo.opponentUser = new JellyUser(GameInfo.computerLevel.ToString(), GameInfo.playerUser.GetLoadoutArray(), String.Empty);
    GameInfo.RandomizePlayerColor();
  }
  public override string GetPlayerName()
  {
    return GameInfo.playerUser.nickname;
  }

  public override string GetOpponentName()
  {
    return GameInfo.opponentUser.nickname;
  }

  public override StoneType[] GetPlayerLoadout()
  {
    return GameInfo.playerUser.GetLoadoutArray();
  }

  public override StoneType[] GetOpponentLoadout()
  {
    return GameInfo.opponentUser.GetLoadoutArray();
  }
}

public class MultiplayerMatchInfoProvider : MatchInfoProvider
{
  public override string GetPlayerName()
  {
    return GameInfo.playerUser.nickname;
  }

  public override string GetOpponentName()
  {
    return GameInfo.opponentUser.nickname;
  }

  public override StoneType[] GetPlayerLoadout()
  {
    return GameInfo.playerUser.GetLoadoutArray();
  }

  public override StoneType[] GetOpponentLoadout()
  {
    return GameInfo.opponentUser.GetLoadoutArray();
  }
}

public class MatchInfoProvider
{
  /// <summary>
  /// Both loadout getters return this same array instance, so a change made through one shows
  /// through the other.
  /// </summary>
  private StoneType[] defaultLoadout = new StoneType[]
  {
    StoneType.Bomb, StoneType.Drill, StoneType.Weight, StoneType.Shield
  };

  public virtual string GetPlayerName()
  {
    return "Debugger";
  }

  public virtual string GetOpponentName()
  {
    return "Dummy";
  }

  public virtual StoneType[] GetPlayerLoadout()
  {
    return defaultLoadout;
  }

  public virtual StoneType[] GetOpponentLoadout()
  {
    return defaultLoadout;
  }

  public virtual string GetPlayerAvatar()
  {
    return "0";
  }

  public virtual string GetOpponentAvatar()
  {
    return "1";
  }
}
