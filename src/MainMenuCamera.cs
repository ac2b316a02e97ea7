/*
 * Moves the camera along z to suit the screen's height-to-width ratio, in edit mode as well. At a
 * ratio of 1.5 it sits at -77, at 16:9 (about 1.78) it sits at -90, and taller screens push it
 * further back.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MainMenuCamera : MonoBehaviour
{
    const float distanceMin = -77f;
    const float distanceMax = -90;
    const float ratioMin = 1.5f;
    const float ratioMax = 16f / 9f;


    void Update()
    {
        float ratio = (float)Screen.height / (float)Screen.width;
        float ratioDiff = ratioMax - ratioMin;
        float factor = (ratio - ratioMin) / ratioDiff;
        const float multiplier = -13f;
        float zOffset = factor * multiplier;

        transform.position = new Vector3(0, 0, distanceMin + zOffset);
    }
}
