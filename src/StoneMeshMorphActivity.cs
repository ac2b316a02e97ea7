/*
 * Morphs a stone's mesh once, passing the stored flip flag to MeshMorph, and finishes in the same
 * call.
 */
using UnityEngine;

public class StoneMeshMorphActivity : Activity
{
    private readonly Stone3D stone3D;
    private readonly bool isFlipped;

    public StoneMeshMorphActivity(Stone3D stone3D, bool isFlipped)
    {
        this.stone3D = stone3D;
        this.isFlipped = isFlipped;
    }

    public bool Process()
    {
        stone3D.MeshMorph(isFlipped);
        return true;
    }
}
