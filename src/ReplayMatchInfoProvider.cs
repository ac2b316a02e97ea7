/*
 * Supplies match details from the stored replay record: player1 fills the player's name and
 * loadout, player2 the opponent's, with each loadout string parsed into stone types.
 */
using UnityEngine;

public class ReplayMatchInfoProvider : MatchInfoProvider
{
    public ReplayMatchInfoProvider() : base()
    {
        // Player1 is always shown as white.
        GameInfo.isPlayerWhite = true;
    }

    public override string GetPlayerName()
    {
        return GameInfo.ReplayGameRecord.player1.nickname;
    }

    public override string GetOpponentName()
    {
        return GameInfo.ReplayGameRecord.player2.nickname;
    }

    public override StoneType[] GetPlayerLoadout()
    {
        return JellyUser.ParseLoadoutString(GameInfo.ReplayGameRecord.player1.loadout);
    }

    public override StoneType[] GetOpponentLoadout()
    {
        return JellyUser.ParseLoadoutString(GameInfo.ReplayGameRecord.player2.loadout);
    }
}
