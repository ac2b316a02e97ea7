/*
 * Shows the watch list and requests its entries on every entry, and a Success event fills the menu
 * from the list left in the shared Args. Picking an entry stores its reference under
 * GameRecordDatabaseRef and moves to WatchElementState, which reads it there. A Fail leaves the
 * menu as it is.
 */
using System.Collections.Generic;

public class WatchListState : State
{
    private readonly WatchMenu watchMenu;

    public WatchListState(GameLauncher gameLauncher)
    {
        watchMenu = gameLauncher.GetMenu<WatchMenu>();
        watchMenu.backButton.OnButtonRelease += () => TransitionTo<HomeState>();
        watchMenu.OnWatchListElementSelect += (gameRecordDatabaseRef) =>
        {
            stateMachine.Args["GameRecordDatabaseRef"] = gameRecordDatabaseRef;
            TransitionTo<WatchElementState>();
        };
    }

    public override void OnStateEnter()
    {
        watchMenu.gameObject.SetActive(true);
        FirebaseSystem.GetWatchList(stateMachine);
    }

    public override void OnStateEvent(string eventName)
    {
        switch (eventName)
        {
            case "Success":
                if (stateMachine.Args.ContainsKey("GameRecordDatabaseRefList"))
                {
                    watchMenu.SetData((List<GameRecordDatabaseRef>)stateMachine.Args["GameRecordDatabaseRefList"]);
                    // Removing the list after use keeps a later Success from reusing it.
                    stateMachine.Args.Remove("GameRecordDatabaseRefList");
                }
                break;
            case "Fail":
                break;
            default:
                break;
        }
    }

    public override void OnStateExit()
    {
        watchMenu.gameObject.SetActive(false);
    }
}
