/*
 * Starts deactivated. When aligned with a slot it jumps to that position and eases in to the
 * target spot at speed 2 with a deviation of 100. Outside code reads its icon image through
 * GetIcon.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpponentPowerView : View
{
    [SerializeField] private Image bubbleImage;
    [SerializeField] private Image iconImage;
    [SerializeField] private RectTransform targetTransform;
    private Events events;
    private const float SpawnAnimSpeed = 2f;
    private const float SpawnDeviation = 100;

    protected override void Awake()
    {
        base.Awake();
        gameObject.SetActive(false);
    }

    public void AlignWithSlot(Vector3 position)
    {
        transform.position = position;
        TranslateTo(targetTransform.position, SpawnAnimSpeed, SpawnDeviation, AnimationType.EaseIn);
    }

    public Image GetIcon()
    {
        return iconImage;
    }
}
