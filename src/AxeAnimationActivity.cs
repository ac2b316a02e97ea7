/*
 * Tilts a stone's current mesh a quarter turn about z and finishes in the same call: a positive
 * x-scale gives -90 degrees, a mirrored one +90.
 */
using UnityEngine;

public class AxeAnimationActivity : Activity
{
    private readonly Stone3D stone3D;

    public AxeAnimationActivity(Stone3D stone3D)
    {
        this.stone3D = stone3D;
    }

    public bool Process()
    {
        float direction = Mathf.Sign(stone3D.CurrentMesh.transform.localScale.x);
        stone3D.CurrentMesh.transform.localEulerAngles = new Vector3(0, 0, -1 * direction * 90);
        return true;
    }
}
