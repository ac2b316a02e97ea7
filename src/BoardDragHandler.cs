/*
 * Turns pointer events over the board into column indices and raises them as begin, drag and end
 * events, with -1 for outside the board. Board bounds are measured half a second after Awake
 * through Invoke, and until Init runs every pointer event is dropped. The events start with empty
 * handlers, so raising them needs no null check.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BoardDragHandler : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public delegate void DragHandler(PointerEventData eventData, int columnIndex);
    public event DragHandler OnBeginBoardDrag = (PointerEventData a, int b) => { };
    public event DragHandler OnBoardDrag = (PointerEventData a, int b) => { };
    public event DragHandler OnEndBoardDrag = (PointerEventData a, int b) => { };
    private RectTransform rectTransform;
    private float boardWidth, boardYMax, boardYMin;
    private float colWidth;
    private bool isInit;
    private const float DistanceAboveBotForSelect = 0.0f;

    private void Awake()
    {
        Invoke("Init", 0.5f);
    }

    private void Init()
    {
        isInit = true;
        rectTransform = GetComponent<RectTransform>();
        Vector3[] corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners);
        // The width is the world x of the top-right corner, so the board is treated as starting at
        // x 0.
        boardWidth = corners[2].x;
        boardYMin = corners[0].y;
        boardYMax = corners[2].y;
        // Six equal columns; for a board 600 wide a pointer at x 250 gives column 2 (250 / 100,
        // truncated).
        colWidth = boardWidth / Board.BoardWidth;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isInit) return;
        OnBoardDrag(eventData, GetColumnIndex(eventData));
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!isInit) return;
        OnBeginBoardDrag(eventData, GetColumnIndex(eventData));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!isInit) return;
        OnEndBoardDrag(eventData, GetColumnIndex(eventData));
    }

    private int GetColumnIndex(PointerEventData eventData)
    {
        Vector2 pos = eventData.position;
        // The bounds are strict: a pointer exactly on an edge gives -1. With
        // DistanceAboveBotForSelect at 0, the lower bound is the bottom edge itself.
        if (pos.y > boardYMin + DistanceAboveBotForSelect && pos.y < boardYMax && pos.x > 0 && pos.x < boardWidth)
        {
            int colIndex = (int)(pos.x / colWidth);
            return colIndex;
        }
        return -1;
    }
}
