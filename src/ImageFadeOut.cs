/*
 * Each frame, time drops by speed times the capped frame time and alpha is set to its square root.
 * At the default speed of 0.5 the fade lasts two seconds and stays bright longer than a linear
 * fade would. Reset restores full alpha.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades an image out.
/// </summary>
[RequireComponent(typeof(Image))]
public class ImageFadeOut : MonoBehaviour
{
    Image image;
    public bool isDestroyedWhenFinished;
    public float speed = 0.5f;
    public bool isEnabledAtStart = true;

    float time = 1f;

    void Awake()
    {
        image = GetComponent<Image>();
        image.enabled = true;
        // With isEnabledAtStart off, Update does not run until something enables the component.
        enabled = isEnabledAtStart;
    }

    void Update()
    {
        time -= speed * Util.DeltaTimeCapped;

        if (isDestroyedWhenFinished)
        {
            if (time <= 0)
            {
                Destroy(gameObject);
            }
        }

        Color color = image.color;
        color.a = Mathf.Sqrt(time);
        image.color = color;
    }

    public void Reset()
    {
        // Reset can run before Awake has fetched the image; in that case it does nothing and time
        // keeps its value.
        if (image == null)
        {
            return;
        }

        time = 1f;
        Color color = image.color;
        color.a = 1f;
        image.color = color;
    }
}
