/*
 * Runs several activities side by side, calling every unfinished one on each Process and finishing
 * once all have reported true.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParallelActivity : Activity
{
    private List<Activity> activities = new List<Activity>();

    public ParallelActivity(List<Activity> activities)
    {
        this.activities = activities;
    }

    public bool Process()
    {
        // Iterating backward keeps RemoveAt from skipping entries; the list passed in is the one
        // being emptied.
        for (int i = activities.Count - 1; i >= 0; i--)
        {
            if (activities[i].Process())
            {
                activities.RemoveAt(i);
            }
        }

        if (activities.Count == 0)
        {
            return true;
        }

        return false;
    }
}
