/*
 * Loads one recorded game for replay. On entry it takes the selected record reference from the
 * shared Args and requests the record, falling back to the watch list when none is there. On
 * success it parses the JSON into GameInfo.ReplayGameRecord, sets the replay game type and opens
 * match info with the watch list as the back target. A failure returns to the watch list.
 */
using UnityEngine;

public class WatchElementState : State
{
    public WatchElementState() : base() { }

    public override void OnStateEnter()
    {
        var gameRecordDatabaseRefObject = stateMachine.PopArg("GameRecordDatabaseRef");
        if (gameRecordDatabaseRefObject != null)
        {
            FirebaseSystem.GetGameRecord(stateMachine, (GameRecordDatabaseRef) gameRecordDatabaseRefObject);
        }
        else
        {
            Log.SM("Error: Cannot find GameRecordDatabaseRef", LogType.Error);
            TransitionTo<WatchListState>();
        }
    }

    public override void OnStateEvent(string eventName)
    {
        switch (eventName)
        {
            case "Success":
                string gameRecordJson = (string)stateMachine.PopArg("GameRecordJson");
                Log.SM("Success with GetGameRecord:\n" + gameRecordJson, LogType.Normal);
                GameInfo.ReplayGameRecord = JsonUtility.FromJson<GameRecord>(gameRecordJson);

                GameInfo.SetGameType(GameType.replay);
                AddBackState<WatchListState>();
                TransitionTo<MatchInfoState>();
                break;
            case "Fail":
                Log.SM("Fail with GetGameRecord.", LogType.Normal);
                TransitionTo<WatchListState>();
                break;
            default:
                break;
        }
    }
}
