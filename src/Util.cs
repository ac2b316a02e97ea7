/*
 * Static helpers for screen scaling, world-to-UI positions, a capped frame delta and unflipping UI
 * images.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Util
{
    const float targetWidth = 720f;
    const float targetHeight = 1080f;
    const bool isLogging = true;

    public static float GetScreenCorrectedRatio()
	{
        // For example, a screen 1440 pixels tall gives 1440 / 720 = 2.
        return Screen.height / targetWidth;
	}

    public static Vector3 GetRectPositionFromWorld(Vector3 worldPosition)
    {
        Vector2 viewportPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPosition);
        viewportPosition.x /= Screen.width;
        viewportPosition.y /= Screen.height;
        // Viewport fractions map linearly: x from 0 to 1 becomes -540 to 540, and y becomes -360
        // to 360. The screen centre gives (0, 0).
        Vector3 screenPosition = new Vector2(-540f + targetHeight * viewportPosition.x, -360f + targetWidth * viewportPosition.y);
        return screenPosition;
    }

    public static float DeltaTimeCapped
    {
        // For example, a 0.05 s frame counts as about 0.0167 s, so a slow frame never advances
        // more than one 60 Hz step.
        get { return Mathf.Min(Time.deltaTime, 1f / 60); }
    }

    public static void UnflipImage(Image image)
    {
        Transform imageTransform = image.GetComponent<Transform>();
        Vector3 localScale = imageTransform.localScale;
        // Abs keeps the size but forces a positive x scale, which undoes any mirroring.
        localScale.x = Mathf.Abs(localScale.x);
        imageTransform.localScale = localScale;
    }
}
