using System.Collections.Generic;
using UnityEngine;

public class Stone3DAnimation
{
    private readonly Stone3D stone3D;
    private readonly bool isFlipped;

    public Stone3DAnimation(Stone3D stone3D, bool isFlipped = false)
	{
        this.stone3D = stone3D;
        this.isFlipped = isFlipped;
	}

    // Get the Activity that will fire after the drop has finished. By default,
    // it is a ParallelActivity of the icon activity and the MeshMorph.
    public virtual Activity GetActivityAfterDropEnd()
    {
        // The icon and the mesh morph start together, and the parallel activity runs both at once.
        List<Activity> list = 
            new List<Activity>() 
            {
                new StoneIcon3DActivity(stone3D, false),
                new StoneMeshMorphActivity(stone3D, isFlipped),
            };
        return new ParallelActivity(list);
    }
}
