/*
 * Reveals a winning cell's overlay image by shrinking it from three times to normal size while
 * fading it in.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinStoneOverlayActivity : Activity
{
    private Image image;
    private float timer = 0;
    private float speed = 5;
    private float scale = 3;

    public WinStoneOverlayActivity(Image winImage)
    {
        this.image = winImage;
    }

    public bool Process()
    {
        this.image.enabled = true;

        // At speed 5 this takes 0.2 s; fixed endpoints keep both the scale and the fade linear.
        timer += Util.DeltaTimeCapped * speed;
        timer = Mathf.Min(timer, 1);
        this.image.transform.localScale = Vector3.Lerp(Vector3.one * scale, Vector3.one, timer);

        this.image.color = new Color(1, 1, 1, timer);

        return timer >= 1;
    }
}
