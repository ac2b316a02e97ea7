/*
 * Every frame, in edit mode too, sets the camera's z between -1.25 and -1.45 from the screen's
 * height-to-width ratio.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GameCamera : MonoBehaviour {
    
    const float distanceMin = -1.25f;
    const float distanceMax = -1.45f;

    const float ratioMin = 3f / 2f;
    const float ratioMax = 16f / 9f;

    void Update() {
        float ratio = (float) Screen.height / Screen.width;
        // A ratio of 3:2 maps to 0 and 16:9 maps to 1, so z ends at -1.25 or -1.45; ratios outside
        // that range extrapolate past those ends.
        float deltaPos = (ratio - ratioMin) / (ratioMax - ratioMin);
        float z = deltaPos * (distanceMax - distanceMin);

        transform.position = new Vector3(0, 0, distanceMin + z);
    }
}
