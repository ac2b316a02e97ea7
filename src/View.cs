/*
 * Base UI component that moves its RectTransform to a target over time. TranslateTo records the
 * path and a random sideways offset and resets progress to 0. Update advances progress until it
 * reaches exactly 1, which is the idle state.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class View : MonoBehaviour
{
    public enum AnimationType
    {
        EaseIn,
        EaseOut
    }
    
    protected RectTransform rectTransform;

    private AnimationType currentAnimation;
    private Vector3 translationStart, translationEnd;
    private float translationSpeed;
    private float translationDeviation;
    private float translationProgress = 1;

    protected virtual void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }
    
    protected virtual void Update()
    {
        if (translationProgress == 1)
        {
            return;
        }

        Vector3 position = Vector3.zero;
        if (currentAnimation == AnimationType.EaseIn)
        {
            // Progress rises linearly and is then squared, so motion starts slow; at progress 0.5
            // the element is a quarter of the way along.
            translationProgress = Mathf.Min(translationProgress + translationSpeed * Util.DeltaTimeCapped, 1);
            position = Vector3.Lerp(translationStart, translationEnd, Mathf.Pow(translationProgress, 2));
        }
        else if (currentAnimation == AnimationType.EaseOut)
        {
            // The step is proportional to the remaining gap, so movement slows as it nears the
            // end; the last hundredth goes at a steady pace, so progress reaches 1.
            float diff = 1 - translationProgress;
            translationProgress = Mathf.Min(translationProgress + Mathf.Max(diff, 0.01f) * translationSpeed * Util.DeltaTimeCapped, 1);
            position = Vector3.Lerp(translationStart, translationEnd, translationProgress);
        }
        // sin(progress·π) is 0 at both ends and 1 halfway, so the sideways offset peaks midway and
        // the path still ends on target.
        float midTermDeviation = Mathf.Sin(translationProgress * Mathf.PI) * translationDeviation;
        rectTransform.position = position + new Vector3(midTermDeviation, 0, 0);
    }

    public void TranslateTo(Vector3 target, float speed = 1, float deviation = 0, AnimationType animationType = AnimationType.EaseIn)
    {
        currentAnimation = animationType;
        translationStart = rectTransform.position;
        translationEnd = target;
        translationSpeed = speed;
        translationProgress = 0;

        if (deviation < 0)
        {
            deviation *= -1;
        }
        float clampPercentage = 0.25f;
        float clampHeight = clampPercentage * deviation;
        // Example: deviation 8 gives clampHeight 2 and an offset in [-6, 6]; an offset of -3 flips
        // clampHeight to -2, for a peak of -5.
        float offset = (1 - clampPercentage) * UnityEngine.Random.Range(-deviation, deviation);
        if (offset < 0) clampHeight *= -1;

        translationDeviation = offset + clampHeight;
    }
}
