/*
 * Drops a transform straight down with growing speed and snaps it onto the target. It then bounces
 * once with a small upward kick and raises the bounce event, lands again and finishes.
 */
using UnityEngine;

public class StoneDrop3DActivity : Activity
{
    private const float Gravity = 3.0f;
    private const float SnapDistance = 0.001f;

    private Vector3 targetPosition;
    private Transform transform;
    private float speed = 0.2f;

    private bool hasBounced = false;

    public StoneDrop3DActivity(Vector3 targetPosition, Transform transform)
    {
        this.targetPosition = targetPosition;
        this.transform = transform;
    }

    public bool Process()
    {
        float distToTarget = Vector3.Magnitude(targetPosition - transform.position);
        float displacement = speed * Util.DeltaTimeCapped;

        // A negative speed moves the transform up, and this branch keeps running until gravity
        // turns it positive; e.g. arriving at speed 2 gives -0.2, cancelled after about 0.07 s at
        // 3 per second.
        if ((distToTarget > SnapDistance && distToTarget > displacement) || speed < 0)
        {
            transform.position += Vector3.down * displacement;
            speed += Gravity * Util.DeltaTimeCapped;
            return false;
        }
        else
        {
            transform.position = targetPosition;

            if(!hasBounced)
            {
                hasBounced = true;
                speed *= -0.1f;
                Events.Instance.DoStoneDropBounce();
                return false;
            }

            return true;
        }
    }
}
