/*
 * Draggable stone icon for the collection screen. The pointer drag callbacks let only one stone
 * move at a time and raise start, drag and end events. When a stone is not being dragged, Update
 * eases it toward its rest spot plus a nudge offset that is cleared every frame, so a push lasts
 * only while the menu keeps applying it. Swap trades rest spots with another stone so that both
 * glide to their new places.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CollectionMenuStone : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public delegate void StoneDragHandler(CollectionMenuStone draggedStone);
    public event StoneDragHandler OnStoneDrag;
    public event StoneDragHandler OnStoneEndDrag;
    public event StoneDragHandler OnStoneStartDrag;

    [SerializeField]
    Image iconImage;
    [SerializeField]
    ImageFadeOut whiteFade;

    public int SlotIndex { get; set; }
    public StoneType Stone { get; set; }

    RectTransform rectTransform;
    Vector3 initialPos;
    Vector3 offsetPos;
    bool isDragging;
    /// <summary>
    /// Shared by all instances: the stone currently being dragged, or null. A drag on another stone
    /// is ignored until this one ends.
    /// </summary>
    static CollectionMenuStone activeInstance = null;

    const float SnapSpeed = 10;

    StoneLibrary stoneLibrary;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        stoneLibrary = StoneLibrary.GetInstance();
    }

    public void Init()
    {
        // Takes the current position as the rest spot, so callers must place the stone before
        // calling this; it also restarts the white fade.
        initialPos = rectTransform.position;
        whiteFade.Reset();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Log.UI("Start dragging " + gameObject.name, LogType.Normal);

        // Only allow one stone to be dragged at a time
        if (!activeInstance)
        {
            activeInstance = this;
            isDragging = true;
            OnStoneStartDrag(this);
        }
    }
    
    public void OnDrag(PointerEventData eventData)
    {
        Log.UI("On dragging " + gameObject.name, LogType.Normal);

        // Only allow one stone to be dragged at a time
        if (activeInstance != this)
        {
            return;
        }

        Vector3 globalMousePos;
        // The pointer is projected onto the stone's own rectangle plane; if the point cannot be
        // mapped, the stone stays where it was.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            rectTransform.position = globalMousePos;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Log.UI("End dragging " + gameObject.name, LogType.Normal);

        // Only allow one stone to be dragged at a time
        if (activeInstance == this)
        {
            activeInstance = null;
            isDragging = false;
            OnStoneEndDrag(this);
        }
    }

    void Update()
    {
        if (!isDragging)
        {
            Vector3 targetPosition = initialPos + offsetPos;
            // The lerp factor is SnapSpeed times the capped frame time: at 0.016 s per frame, the
            // stone covers about 16% of the remaining gap each frame.
            rectTransform.position = Vector3.Lerp(rectTransform.position, targetPosition, SnapSpeed * Util.DeltaTimeCapped);
        }
        else
        {
            // While dragging, this event fires every frame so the menu can nudge the other stones.
            OnStoneDrag(this);
        }
        // Resetting after use means a nudge counts only if the menu applies it again before the
        // next Update.
        offsetPos = Vector3.zero;
    }
    
    public Vector3 GetInitialPos()
    {
        return initialPos;
    }

    public void SetStone(StoneType stone)
    {
        Stone = stone;
        stoneLibrary.ApplyStoneToImage(iconImage, stone, true);
    }

    public void ClearOffset()
    {
        offsetPos = Vector3.zero;
    }

    /// <summary>
    /// Logically switch places with another stone (just the initial pos).
    /// </summary>
    public void Swap(CollectionMenuStone other)
    {
        Vector3 pos = initialPos;
        initialPos = other.initialPos;
        other.initialPos = pos;
    }

    public void Nudge(CollectionMenuStone nudger)
    {
        Vector3 nudgeDir = transform.position - nudger.transform.position;
        // Push strength is NudgeThreshold minus distance: 4 units away gives 6, 10 or more gives 0.
        float nudgeAmt = Mathf.Clamp(CollectionMenu.NudgeThreshold - nudgeDir.magnitude, 0, CollectionMenu.NudgeThreshold);
        // If the two stones sit exactly on top of each other, the push goes upward so that
        // normalized gives a real direction.
        if (nudgeDir == Vector3.zero)
        {
            nudgeDir = Vector3.up;
        }
        offsetPos = nudgeDir.normalized * nudgeAmt;
    }
    
}
