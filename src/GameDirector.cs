/*
 * Runs one match. Awake subscribes to game Events. Local draws and moves go to the other client
 * through Photon RPCs, and the RPC methods apply the opponent's draws and moves. Queued activities
 * run one at a time from Update, which also ticks the mover's clock. The clock state is
 * playerTime, opponentTime, overtime and isMoveDone, and OnTurnStart and Events_OnStonePlay reset
 * or freeze it. The draw histories and moveList build up during play, and on game over they are
 * packed into a GameRecord and may be uploaded through Firebase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Firebase.Analytics;

public class GameDirector : Photon.PunBehaviour
{
    public Slots slots;
    public TimeControl timeControl;

    private Events events;
    private Hand opponentHand;

    /// <summary>
    /// Main clock in seconds for each side. It is also the cap, so a turn-start bonus never lifts a
    /// clock above 99.
    /// </summary>
    private const float StartingTime = 99.0f;
    /// <summary>
    /// Seconds added to the mover's clock at each turn start, but only while that clock still has
    /// at least 1 second.
    /// </summary>
    private const float IncrementalTime = 10.0f;
    private float playerTime;
    private float opponentTime;
    private List<Activity> activities = new List<Activity>();

    /// <summary>
    /// Grace period per turn once the main clock is under 1 second. OnTurnStart resets it to this
    /// value, and the timer bar shows overtime divided by it.
    /// </summary>
    private const float StartingOvertime = 10.0f;
    private float overtime;

    // Game record stuff
    private GameRecord gameRecord = new GameRecord();
    private List<string> playerDrawHistory = new List<string>();
    private List<string> opponentDrawHistory = new List<string>();
    private List<string> moveList = new List<string>();
    /// <summary>
    /// Set when a stone is played and cleared at turn start. While it is true, UpdateClockTime
    /// counts nothing.
    /// </summary>
    private bool isMoveDone;

    private void Awake()
    {
        playerTime = StartingTime;
        opponentTime = StartingTime;
        GameInfo.InitGame();

        opponentHand = Hand.GetOpponentHand();
        events = Events.Instance;
        events.OnTurnStart += OnTurnStart;
        events.OnTurnPrep += OnTurnPrep;
        events.OnTurnEnd += OnTurnEnd;
        events.OnStonePlay += Events_OnStonePlay;
        events.OnPlayerStoneMove += OnPlayerStoneMove;
        events.OnPlayerStoneDraw += OnPlayerStoneDraw;
        // Opponent draws are stored as the stone type's integer value in text, the same form used
        // for the player's draws.
        events.OnOpponentStoneDraw += (StoneType stoneType) => opponentDrawHistory.Add(((int)stoneType).ToString());
        events.OnGameOver += Events_OnGameOver;
    }

    private void Events_OnStonePlay(StoneType stoneType, int x)
    {
        // Freezes both clocks for the rest of this turn, until OnTurnStart clears the flag.
        isMoveDone = true;
        string moveNotation = GameRecord.CreateMoveNotation(x, stoneType);
        Log.GD("Move played: " + moveNotation, LogType.Normal);
        moveList.Add(moveNotation);
    }

    private void Start()
    {
        Log.GD("Game started, " + GameInfo.GetVersusDescription());
        FirebaseSystem.OnLevelStart(GameInfo.GetGameLevelIndex());
        // Starts the first prep phase with true as the colour flag; OnTurnEnd later passes
        // GameInfo.isWhiteTurn instead.
        events.DoTurnPrep(true);
        // Activities are accepted only from Start on, so any raised before this subscription are
        // not queued.
        events.OnNewActivity += OnNewActivity;
    }

    // This is called from PUN
    public override void OnDisconnectedFromPhoton()
    {
        Log.GD("OnDisconnectedFromPhoton() was called by PUN");
        SceneManager.LoadScene("PostMatch");
    }

    private void OnTurnPrep(bool b)
    {
        Log.GD(GameInfo.GetCurrentColorString() + " Prep Phase");
        GameInfo.gamePhase = GamePhase.Prep;
    }

    private void OnPlayerStoneDraw(StoneType stoneType, int x, int y)
    {
        playerDrawHistory.Add(((int)stoneType).ToString());

        if (GameInfo.IsMultiplayerGame)
        {
            // Sends the draw to every other client, where it arrives at OnOpponentStoneDraw with
            // the same type and coordinates.
            photonView.RPC("OnOpponentStoneDraw", PhotonTargets.Others, stoneType, x, y);
        }
    }

    [PunRPC]
    private void OnOpponentStoneDraw(StoneType stoneType, int x, int y)
    {
        opponentHand.Draw(stoneType, x, y);
    }

    private void OnPlayerStoneMove(StoneType stoneType, int x)
    {
        if (GameInfo.IsMultiplayerGame)
        {
            // Mirrors the move on other clients, where OnOpponentStoneMove sets the hand selection
            // and adds the piece at column x.
            photonView.RPC("OnOpponentStoneMove", PhotonTargets.Others, stoneType, x);
        }
    }

    [PunRPC]
    private void OnOpponentStoneMove(StoneType stoneType, int x)
    {
        opponentHand.StoneSelection = stoneType;
        slots.AddPiece(x);
    }

    [PunRPC]
    private void OnOpponentTimeOut()
    {
        Log.GD("Opponent timed out.");
        // Records the remote timeout in the move list so the uploaded record includes it, then
        // ends the turn locally, as PlayerTimeOut does on the sending client.
        moveList.Add(GameRecord.TimeOutNotation());
        slots.ForceTurnEnd();
    }

    private void Update()
    {
        // Activities form a FIFO queue. Only the head is processed each frame, and it is removed
        // once Process returns true, so they run one at a time in arrival order.
        if (activities.Count > 0)
        {
            if (activities[0].Process())
            {
                activities.RemoveAt(0);
            }
        }

        // Replays skip the clock entirely.
        if (GameInfo.GetGameType() != GameType.replay)
        {
            UpdateClockTime();
        }
    }

    private void UpdateClockTime()
    {
        if (!isMoveDone)
        {
            // Overtime is judged before this frame's decrement, so a clock that just dropped below
            // 1 enters overtime on the next frame. Example: 1.02 with a 0.03 frame becomes 0.99
            // without overtime, and the following frame starts draining overtime.
            bool isOvertime = false;
            if (GameInfo.IsPlayerTurn())
            {
                // Player is in overtime.
                if (playerTime < 1f)
                {
                    isOvertime = true;
                }

                playerTime = Mathf.Max(playerTime - Time.deltaTime, 0);
                // The display truncates, so 0.7 seconds left shows as 0.
                timeControl.SetTime((int)playerTime);
            }
            else
            {
                // Opponent is in overtime.
                if (opponentTime < 1f)
                {
                    isOvertime = true;
                }

                opponentTime = Mathf.Max(opponentTime - Time.deltaTime, 0);
                timeControl.SetTime((int)opponentTime);
            }

            if (isOvertime)
            {
                overtime = Mathf.Max(overtime - Time.deltaTime, 0f);
                timeControl.SetBar(overtime / StartingOvertime);

                // Only the local player's expiry triggers a timeout here. The opponent's timeout
                // arrives through the OnOpponentTimeOut RPC, while their overtime bar just runs
                // down to zero on this side.
                if (GameInfo.IsPlayerTurn() && overtime <= 0)
                {
                    PlayerTimeOut();
                }
            }
        }
    }

    private void PlayerTimeOut()
    {
        Log.GD("Player timed out.");
        moveList.Add(GameRecord.TimeOutNotation());
        slots.ForceTurnEnd();

        // The other client is told only while connected to Photon; there it runs
        // OnOpponentTimeOut.
        if (PhotonNetwork.connected)
        {
            photonView.RPC("OnOpponentTimeOut", PhotonTargets.Others);
        }
    }

    private void OnNewActivity(Activity a)
    {
        activities.Add(a);
    }

    private void OnTurnStart(bool isP1)
    {
        Log.GD(GameInfo.GetCurrentColorString() + " Start Phase");

        string text = string.Empty;
        if (GameInfo.IsPlayerTurn())
        {
            text = "YOUR TURN";
            // A clock already under 1 second gets no bonus, so a side in overtime stays there.
            // Example: 50 becomes 60, but 95 becomes 99 because of the cap.
            if (playerTime >= 1)
            {
                playerTime = Mathf.Min(playerTime + IncrementalTime, StartingTime);
            }
        }
        else
        {
            text = "OPPONENT'S TURN";
            if (opponentTime >= 1)
            {
                opponentTime = Mathf.Min(opponentTime + IncrementalTime, StartingTime);
            }
        }
        timeControl.StartTurn(text);

        // Restarts the clock for the new turn with a full 10 seconds of overtime.
        isMoveDone = false;
        overtime = StartingOvertime;
    }

    private void OnTurnEnd()
    {
        Log.GD(GameInfo.GetCurrentColorString() + " End Phase");
        // The turn flips before prep is raised, so the prep phase runs for the side that moves
        // next.
        GameInfo.ChangeTurn();
        events.DoTurnPrep(GameInfo.isWhiteTurn);
    }

    /// <summary>
    /// True only when every queued activity has finished processing.
    /// </summary>
    public bool IsActivityFree()
    {
        return activities.Count == 0;
    }

    private void Events_OnGameOver(GameOverResult result)
    {

        // Nothing is reported or uploaded for replays or when the connection test failed, so past
        // this point that test is known to have passed.
        if (GameInfo.GetGameType() == GameType.replay || !GameInfo.isConnectionTestSuccessful) return;
        FirebaseSystem.OnLevelEnd(GameInfo.GetGameLevelIndex(), (int)result);

        // Check condition for game record upload.
        bool shouldUploadGameRecord = GameInfo.isConnectionTestSuccessful;
        if (shouldUploadGameRecord)
        {
            // On a draw the record is uploaded when the match is against the AI, and otherwise
            // only by the white player, so just one side sends it. On a loss it is uploaded only
            // against the AI, since the winning side always uploads. Any other result keeps the
            // value true.
            switch (result)
            {
                case GameOverResult.Draw:
                    shouldUploadGameRecord = gameRecord.IsGameTypeVersusAI() || GameInfo.isPlayerWhite;
                    break;
                case GameOverResult.Lose:
                    shouldUploadGameRecord = gameRecord.IsGameTypeVersusAI();
                    break;
                case GameOverResult.Win:
                    shouldUploadGameRecord = true;
                    break;
            }
        }

        // Upload game record.
        if (shouldUploadGameRecord)
        {
            // The record is stored by colour: white's draw history and user id are always passed
            // first, whichever side is local.
            if (GameInfo.isPlayerWhite)
            {
                gameRecord.SetDrawHistory(playerDrawHistory, opponentDrawHistory);
                gameRecord.SetUserId(GameInfo.playerUser.FirebaseUserId, GameInfo.opponentUser.FirebaseUserId);
            }
            else
            {
                gameRecord.SetDrawHistory(opponentDrawHistory, playerDrawHistory);
                gameRecord.SetUserId(GameInfo.opponentUser.FirebaseUserId, GameInfo.playerUser.FirebaseUserId);
            }

            // Moves are joined in play order with the record's separator character.
            gameRecord.moveHistory = string.Join(GameRecord.Separator.ToString(), moveList.ToArray());
            FirebaseSystem.UploadGameRecord(gameRecord);
        }
    }
}
