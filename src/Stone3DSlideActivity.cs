/*
 * Slides a transform to a target position and finishes after half a second.
 */
using UnityEngine;

public class Stone3DSlideActivity : Activity
{
    private readonly Vector3 targetPosition;
    private readonly UnityEngine.Transform stoneTransform;

    private float timer = 0f;
    private float speed = 2f;

    public Stone3DSlideActivity(Vector3 targetPosition, UnityEngine.Transform stoneTransform)
    {
        this.targetPosition = targetPosition;
        this.stoneTransform = stoneTransform;
    }

    public bool Process()
    {
        timer += Util.DeltaTimeCapped * speed;
        timer = Mathf.Min(timer, 1);
        // Lerping from the current position with a growing factor eases the motion out; at factor
        // 1, reached after 0.5 s at speed 2, it lands exactly on the target.
        stoneTransform.position = Vector3.Lerp(stoneTransform.position, targetPosition, timer);
        return timer >= 1;
    }
}
