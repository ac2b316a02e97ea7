/*
 * Raises the game-over event with the stored result and finishes in the same Process call.
 */
using UnityEngine;

public class GameOverActivity : Activity
{
    private GameOverResult result;

    public GameOverActivity(GameOverResult result)
    {
        this.result = result;
    }

    public bool Process()
    {
        Events.Instance.DoGameOver(result);
        return true;
    }
}
