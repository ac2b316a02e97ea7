/*
 * Cracks the slot and breaks the stone it held at construction, then finishes in the same call.
 */
using UnityEngine;

public class StoneBreakActivity : Activity
{
    private Slot slot;
    private Stone stone;

    public StoneBreakActivity(Slot slot)
    {
        this.slot = slot;
        stone = slot.GetStone();
    }

    public bool Process()
    {
        slot.ShowCrack();

        if (stone != null)
        {
            stone.Break();
        }

        return true;
    }
}
