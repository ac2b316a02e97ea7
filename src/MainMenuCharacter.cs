/*
 * Slides a character between a serialized hidden position and a visible one, starting hidden. Show
 * and Hide only change the target, and Update eases toward it at AnimSpeed times the capped frame
 * time.
 */
using UnityEngine;

public class MainMenuCharacter : MonoBehaviour
{
    [SerializeField]
    Vector3 hiddenLocalPos;
    [SerializeField]
    Vector3 visibleLocalPos;

    Vector3 targetLocalPos;

    const float AnimSpeed = 20f;

    void Awake()
    {
        targetLocalPos = hiddenLocalPos;
        transform.localPosition = hiddenLocalPos;
    }

    void Update()
    {
        transform.localPosition = Vector3.Lerp(transform.localPosition, targetLocalPos, AnimSpeed * Util.DeltaTimeCapped);
    }

    public void Show()
    {
        targetLocalPos = visibleLocalPos;
    }

    public void Hide()
    {
        targetLocalPos = hiddenLocalPos;
    }
}
