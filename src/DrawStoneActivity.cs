/*
 * Tells the current hand to draw at the stored coordinates, passing null first, and finishes in
 * the same call.
 */
using UnityEngine;

public class DrawStoneActivity : Activity
{
    private readonly int x;
    private readonly int y;

    public DrawStoneActivity(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public bool Process()
    {
        Hand.GetCurrentHand().Draw(null, x, y);
        return true;
    }
}
