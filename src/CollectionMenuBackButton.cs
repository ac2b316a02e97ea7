/*
 * Back button that, after the normal release handling, saves loadouts only if they were edited: it
 * clears the dirty flag, stores the data locally and sends it through the GameSystem state
 * machine.
 */
using UnityEngine;

public class CollectionMenuBackButton : SimpleButton
{
    StateMachine stateMachine;

	protected override void Awake()
    {
        base.Awake();
        stateMachine = GameObject.FindGameObjectWithTag("GameSystem").GetComponent<GameLauncher>().GetStateMachine();
	}

    public override void OnRelease()
    {
        base.OnRelease();

        if (GameInfo.playerUser.IsLoadoutDirty)
        {
            GameInfo.playerUser.IsLoadoutDirty = false;
            StorageSystem.Save();
            FirebaseSystem.SaveLoadout(stateMachine);
        }
    }
}
