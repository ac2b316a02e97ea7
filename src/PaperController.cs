/*
 * Drives the draggable paper that carries the selected stone onto the board. Outside replays it
 * listens to stone selection, stone moves, turn start and board drags, and on the player's turn it
 * appears from the hidden spot. Update either follows the drag point or flies back to the target
 * spot, easing the scale back to one. When a drag ends, the paper drops a piece into a valid
 * column and clears the column highlight. It then reports whether it landed on the board, resets
 * the icon to Draw and broadcasts a deselect of -1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PaperController : MonoBehaviour
{
    public delegate void BoolHandler(bool b);
    public event BoolHandler OnPaperRelease = (bool b) => { };
    [SerializeField] private BoardDragHandler boardDragHandler;
    [SerializeField] private RectTransform targetTransform;
    [SerializeField] private RectTransform hiddenTransform;
    [SerializeField] private GameObject viewObject;
    public Image slateImage;
    public Image iconImage;
    private Events events;
    private StoneLibrary stoneLibrary;
    private RectTransform rectTransform;
    private Slots slots;
    private SlotsInput slotsInput;
    private const float FlySpeed = 5f;
    private const float FloatMagnitude = 20;
    private const float FloatPeriod = 5;
    private bool isHidden = true;
    private const float ScaleSpeed = 10;
    private Vector3 dragTarget;
    private const float DragSpeed = 20f;
    private const float SnapDistance = 50f;
    private Vector3 SelectScale = new Vector3(1.5f, 1.5f, 1.5f);
    public bool IsBeingDragged { get; private set; }

    public void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        Hide();
        stoneLibrary = StoneLibrary.GetInstance();
        if (GameInfo.GetGameType() != GameType.replay)
        {
            events = Events.Instance;
            events.OnPlayerStoneSelect += OnStoneSelect;
            // Any stone move hides the paper until the next player turn.
            events.OnPlayerStoneMove += (a, b) => { Hide(); };
            events.OnTurnStart += (isPlayerOneTurn) =>
            {
                if (GameInfo.IsPlayerTurn())
                {
                    isHidden = false;
                    transform.position = hiddenTransform.position;
                    viewObject.SetActive(true);
                }
            };
        }
        else
        { 
            // In a replay the object is deactivated and no drag handlers are attached, so events
            // stays unset.
            gameObject.SetActive(false);
        }
        if (GameInfo.GetGameType() != GameType.replay)
        {
            boardDragHandler.OnBeginBoardDrag += BoardDragHandler_OnBeginBoardDrag;
            boardDragHandler.OnBoardDrag += BoardDragHandler_OnBoardDrag;
            boardDragHandler.OnEndBoardDrag += BoardDragHandler_OnEndBoardDrag;
        }
        // Needs a scene object tagged Slots that carries both Slots and SlotsInput.
        slots = GameObject.FindGameObjectWithTag("Slots").GetComponent<Slots>();
        slotsInput = slots.GetComponent<SlotsInput>();
    }

    void Start ()
    {
        Sprite sprite;
        if (GameInfo.isPlayerWhite)
            sprite = stoneLibrary.whiteStoneSprite;
        else 
            sprite = stoneLibrary.blackStoneSprite;
        slateImage.sprite = sprite;
    }

    void Update ()
    {
        if (isHidden) return;

        if (IsBeingDragged)
        {
            // Within 50 units the paper snaps to the drag point, so the lerp doesn't creep toward
            // it forever.
            if (Vector3.Distance(rectTransform.position, dragTarget) <= SnapDistance)
            {
                rectTransform.position = dragTarget;
            }
            else
            {
                // The factor is 20 times the capped delta, so a delta of 0.02 covers 40% of the
                // remaining distance each frame.
                rectTransform.position = Vector3.Lerp(rectTransform.position, dragTarget, DragSpeed * Util.DeltaTimeCapped);
            }
        }
        else
        {
            rectTransform.position = Vector3.Lerp(rectTransform.position, GetActivePosition(), FlySpeed * Util.DeltaTimeCapped);
        }
        // A 1.5 scale set by SetStoneType eases back to 1 at rate 10.
        rectTransform.localScale = Vector3.Lerp(rectTransform.localScale, Vector3.one, ScaleSpeed * Util.DeltaTimeCapped);
    }

    private void BoardDragHandler_OnBeginBoardDrag(PointerEventData eventData, int columnIndex)
    {
        if (isHidden) return;
        IsBeingDragged = true;
        // Runs the drag handler at once, so the first touch already sets the target and the column
        // highlight.
        BoardDragHandler_OnBoardDrag(eventData, columnIndex);
    }

    private void BoardDragHandler_OnBoardDrag(PointerEventData eventData, int columnIndex)
    {
        if (IsBeingDragged)
        {
            // Converts the screen point to a world point on the paper's plane for Update to chase.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out dragTarget);
            slotsInput.SetColumnIndex(columnIndex);
        }
    }

    private void BoardDragHandler_OnEndBoardDrag(PointerEventData eventData, int columnIndex)
    {
        bool released = false;
        // A column of -1 means the pointer was outside the board, so no piece is added.
        if (IsBeingDragged && columnIndex >= 0)
        {
            slots.AddPiece(columnIndex);
            released = true;
        }
        IsBeingDragged = false;
        slotsInput.SetColumnIndex(-1);
        // This part runs on every pointer-up, even without a drag, so release and deselect are
        // raised each time. A -1 deselect shows every ApplyPowerButton whose index differs from
        // -1.
        OnPaperRelease(released);
        SetStoneType(StoneType.Draw);
        events.DoPlayerStoneSelect(-1);
    }

    private void OnStoneSelect(int buttonIndex)
    {
        if (buttonIndex == -1)
        {
            SetStoneType(StoneType.Draw);
        }
    }

    public void SetStoneType(StoneType stoneType)
    {
        // Draw leaves the scale as it is; other types pop the paper to 1.5, and Update eases it
        // back.
        if(stoneType!= StoneType.Draw)
        {
            transform.localScale = SelectScale;
        }
        stoneLibrary.ApplyStoneToImage(iconImage, stoneType, GameInfo.isPlayerWhite);
    }

    private Vector3 GetActivePosition()
    {
        return targetTransform.position;
    }

    private void Hide()
    {
        viewObject.SetActive(false);
        transform.position = hiddenTransform.position;
        isHidden = true;
    }
}
