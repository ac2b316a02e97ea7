/*
 * Pops a stone's icon: after a short wait it grows toward twice its original size while fading
 * out. It then hides the icon and, if asked, the stone's mesh.
 */
using UnityEngine;

public class StoneIcon3DActivity : Activity
{
    private readonly Stone3D stone3D;
    private readonly bool isRemovingMesh;
    private readonly MeshRenderer iconRenderer;
    private readonly Transform transform;
    private readonly Vector3 originalScale;
    private float progress = 0;
    private float speed = 4f;
    private float wait = 0.1f;

    public StoneIcon3DActivity(Stone3D stone3D, bool isRemovingMesh = false)
    {
        this.stone3D = stone3D;
        this.isRemovingMesh = isRemovingMesh;
        this.iconRenderer = stone3D.GetIcon();
        this.transform = this.iconRenderer.GetComponent<Transform>();
        this.originalScale = transform.localScale;
    }

    public bool Process()
    {
        // The 0.1 s delay; the frame that ends it also starts the animation.
        if (wait > 0)
        {
            wait -= Util.DeltaTimeCapped;
            if (wait > 0)
            {
                return false;
            }
        }

        progress += speed * Util.DeltaTimeCapped;
        progress = Mathf.Min(progress, 1f);

        // At 4 per second the animation lasts 0.25 s; the square root front-loads it, so progress
        // 0.25 already shows 0.5.
        float visibleProgress = Mathf.Sqrt(progress);

        transform.localScale = Vector3.Lerp(transform.localScale, originalScale * 2, visibleProgress);

        // progress icon
        iconRenderer.material.SetColor("_Color", new Color(1, 1, 1, 1 - visibleProgress));

        // Exact comparison works because Mathf.Min clamps progress to exactly 1.
        if (progress == 1)
        {
            stone3D.HideIcon();
            if (isRemovingMesh)
            {
                stone3D.HideMesh();
            }
            return true;
        }

        return false;
    }
}
