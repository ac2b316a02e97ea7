/*
 * Raises the turn-end event once and finishes in the same call.
 */
using UnityEngine;

public class TurnEndActivity : Activity
{
    public TurnEndActivity() { }

    public bool Process()
    {
        Events.Instance.DoTurnEnd();
        return true;
    }
}
