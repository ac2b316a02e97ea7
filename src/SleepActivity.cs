/*
 * Finishes once frame time uses up the delay; a delay of zero or less ends on the first call.
 */
using UnityEngine;

public class SleepActivity : Activity
{
    private float timer;

    public SleepActivity(float sleepTime)
    {
        timer = sleepTime;
    }

    public bool Process()
    {
        timer -= Time.deltaTime;
        return timer <= 0;
    }
}
