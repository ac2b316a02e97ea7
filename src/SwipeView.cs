/*
 * Builds a horizontal carousel from the children of contentTransform. Awake collects the children
 * and creates one counter per child, and the left and right buttons step the selection by one.
 * Dragging moves the content directly along x. On release, the child nearest this view becomes
 * targetElement, and Update slides the content each frame until that child lines up with the view.
 * Each selection raises OnSwipeSelect and highlights the matching counter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class SwipeView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public delegate void SwipeSelectHandler(int index);
    public event SwipeSelectHandler OnSwipeSelect = delegate { };

    private List<RectTransform> contents = new List<RectTransform>();

    [SerializeField]
    private RectTransform contentTransform;

    [SerializeField]
    private int DefaultIndex;
    [SerializeField]
    private SimpleButton leftButton;
    [SerializeField]
    private SimpleButton rightButton;

    [SerializeField]
    private Transform countersParent;
    [SerializeField]
    private GameObject counterPrefab;
    private List<SwipeViewCounter> counters = new List<SwipeViewCounter>();

    public int SelectionIndex { get; private set; }

    private RectTransform rectTransform;
    private RectTransform targetElement;

    private Vector3 previousDragPosition;
    private bool isDragging;

    private const float SnapSpeed = 10f;
    private float currentSpeed;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();

        leftButton.OnButtonRelease += () => SelectElement(SelectionIndex - 1, SnapSpeed);
        rightButton.OnButtonRelease += () => SelectElement(SelectionIndex + 1, SnapSpeed);

        // Iterating a Transform visits its direct children in sibling order, so indices follow the
        // hierarchy; children added after Awake are never picked up.
        foreach (RectTransform trans in contentTransform)
        {
            contents.Add(trans);
            GameObject counterObj = Instantiate(counterPrefab, countersParent);
            SwipeViewCounter counter = counterObj.GetComponent<SwipeViewCounter>();
            counters.Add(counter);
        }
    }

    void Start()
    {
        // Runs after Awake has filled contents, so SetDefaultIndex only takes effect if it is
        // called before Start.
        InstantSelectElement(DefaultIndex);
    }

    private void Update()
    {
        if (!isDragging && targetElement != null)
        {
            Vector3 distanceDiff = targetElement.position - rectTransform.position;
            // Only the x gap is corrected, so vertical placement is left alone.
            distanceDiff.y = 0;
            distanceDiff.z = 0;
            // Moving toward position minus the gap covers currentSpeed × delta of the remaining
            // gap; at SnapSpeed 10 with a 0.02 step, that is 20% per frame.
            contentTransform.position = Vector3.Lerp(contentTransform.position, contentTransform.position - distanceDiff, currentSpeed * Util.DeltaTimeCapped);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Stores the starting world point so each OnDrag applies only the change since the
        // previous event.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out previousDragPosition);
        isDragging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 pos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out pos))
        {
            Vector3 posDiff = pos - previousDragPosition;
            posDiff.y = 0;
            posDiff.z = 0;
            previousDragPosition = pos;

            contentTransform.position += posDiff;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // With no children, closestIndex stays -1, SelectElement ignores it, and the old target is
        // kept.
        int closestIndex = -1;
        float closestDistance = float.MaxValue;

        for (int i = 0; i < contents.Count; i++)
        {
            float distance = Vector3.Distance(rectTransform.position, contents[i].position);
            if (distance < closestDistance)
            {
                closestDistance = distance;
                closestIndex = i;
            }
        }

        SelectElement(closestIndex, SnapSpeed);
        isDragging = false;
    }

    private void SelectElement(int index, float speed = SnapSpeed)
    {
        // Out-of-range indices are dropped, so the arrow buttons stop at either end instead of
        // wrapping.
        if (index < 0 || index >= contents.Count)
        {
            return;
        }

        SelectionIndex = index;
        currentSpeed = speed;
        targetElement = contents[index];

        // Fires even when index equals the current selection.
        OnSwipeSelect(index);

        for (int i = 0; i < counters.Count; i++)
        {
            counters[i].SetHighlight(i == index);
        }
    }

    private void InstantSelectElement(int index)
    {
        // At speed 1000 the lerp factor clamps to 1 once the frame step reaches 0.001, so the
        // content jumps straight there.
        SelectElement(index, 1000);
    }

    public void SetDefaultIndex(int index)
    {
        DefaultIndex = index;
    }
}
