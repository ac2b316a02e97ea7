/*
 * Holds one match's record as strings: each player's nickname, loadout, user id and draw history,
 * plus game type, version, start date and time and move history. The constructor fills most fields
 * from GameInfo when the record is created. Draw histories and user ids are set later through
 * their setters. Static helpers convert between moves and short text notation.
 */
using System;
using System.Collections.Generic;

public class GameRecord {

	public const char Separator = ',';

	public enum RowName {
		a, b, c, d, e, f
	}

	public PlayerRecord player1; // white
	public PlayerRecord player2; // black

	public string clock 	= "HHmmss";
	public string date 		= "yyyyMMdd";
	public string gameType	= string.Empty;
	public string gameVersion = string.Empty;
	public string moveHistory = string.Empty;

	public GameRecord() {
		player1 = new PlayerRecord();
		player2 = new PlayerRecord();

		gameType = GameInfo.GetGameType().ToString();
		clock = DateTime.Now.ToString("HHmmss");
		date = DateTime.Now.ToString("yyyyMMdd");
		gameVersion = GameInfo.gameVersion;

		// player1 always gets the white side's user and player2 the black side's, whichever seat
		// the local player holds.
		JellyUser whiteUser = GameInfo.isPlayerWhite ? GameInfo.playerUser : GameInfo.opponentUser;
		JellyUser blackUser = GameInfo.isPlayerWhite ? GameInfo.opponentUser : GameInfo.playerUser;

		player1.nickname = whiteUser.nickname;
		player1.loadout = whiteUser.GetLoadoutString();

		player2.nickname = blackUser.nickname;
		player2.loadout = blackUser.GetLoadoutString();
	}

	public void SetDrawHistory(List<string> player1DrawHistory, List<string> player2DrawHistory) {
		// Each list is joined with commas, so the entries "3" and "5" become "3,5", the form that
		// Hand.SetReplayDrawHistory splits again.
		player1.drawHistory = string.Join(Separator.ToString(), player1DrawHistory.ToArray());
		player2.drawHistory = string.Join(Separator.ToString(), player2DrawHistory.ToArray());
	}

    public void SetUserId(string player1UserId, string player2UserId) {
        player1.userId = player1UserId;
        player2.userId = player2UserId;
    }

	public string GetTimestamp() {
		return DateTime.Now.ToString("yyyyMMdd_HHmmss");
	}

    public bool IsGameTypeVersusAI() {
        return gameType.Equals(GameType.versusAI.ToString());
    }

	public static string CreateMoveNotation(int x, StoneType stoneType) {
		// The column index becomes its letter, followed by the stone type's number, so x=2 with
		// stone value 3 gives "c3".
		return ((RowName) x).ToString() + ((int) stoneType);
	}

	public static int LetterToColumn(char letter) {
		return letter - 'a';
	}

	public static StoneType MoveNotationToStone(string notation) {
		// An empty notation maps to a Draw stone; otherwise the first character is the column
		// letter and the rest is parsed, so "c3" gives stone type 3.
		if (notation.Length == 0) { return StoneType.Draw; }
		return (StoneType) int.Parse(notation.Substring(1));
	}

	public static string TimeOutNotation() {
		return "t";
	}
	
    public string GetTitle() {
        // Produces the nicknames, then the date and time in the yyyyMMdd and HHmmss forms set by
        // the constructor.
        return string.Format("{0} V.S. {1},{2} - {3}", player1.nickname, player2.nickname, date, clock);
    }
}
