/*
 * Shows one stone type as a power the player can pick up to arm the paper, and moves between a
 * minimized resting spot and an active spot. Awake subscribes to stone selection, turn start and
 * paper release. Selecting a stone hides the chosen button and shows the others, and a turn start
 * on the player's turn maximizes the button. When the paper is released on the board the button
 * minimizes; when it is released elsewhere the button shows again. The flags isHidden and
 * isMinimized gate both clicks and IsActive.
 */
using UnityEngine;
using UnityEngine.UI;

public class ApplyPowerButton : SimpleButton
{
    [SerializeField] private PaperController paperController;
    [SerializeField] private Image bubbleImage;
    [SerializeField] private Image iconImage;
    [SerializeField] private Image sparkleImage;
    [SerializeField] private RectTransform inactiveRectTransform;
    [SerializeField] private RectTransform activeRectTransform;
    private Image raycastImage;
    private Events events;
    private StoneLibrary stoneLibrary;
    public StoneType Stone { get; private set; }
    public int ButtonIndex { get; set; }
    private const float MinimizeScale = 0.5f;
    private const float ActivationAnimSpeed = 8.0f;
    private const float SpawnAnimSpeed = 2f;
    private const float MaximizeAnimSpeed = 5f;
    private const float SpawnDeviation = 100;
    private bool isHidden;
    private bool isMinimized = true;

    protected override void Awake()
    {
        base.Awake();
        raycastImage = GetComponent<Image>();
        stoneLibrary = StoneLibrary.GetInstance();
        events = Events.Instance;
        events.OnPlayerStoneSelect += OnStoneSelect;
        // The turn flag passed in is ignored; the player's turn is checked through GameInfo
        // instead.
        events.OnTurnStart += (b) =>
        {
            if (GameInfo.IsPlayerTurn()) Maximize();
        };
        paperController.OnPaperRelease += PaperController_OnPaperRelease;
        // The button starts hidden and at the inactive spot. Minimize then starts a translation
        // toward that same spot, and the object is deactivated last.
        Hide();
        rectTransform.position = inactiveRectTransform.position;
        Minimize();
        gameObject.SetActive(false);
    }

    public override void OnRelease()
    {
        // Clicks do nothing while hidden or minimized, and in a replay they are ignored as well.
        if (isHidden || isMinimized) return;
        if (GameInfo.GetGameType() != GameType.replay)
        {
            base.OnRelease();
            // Raising the selection event runs OnStoneSelect on every button, which hides this one
            // (its index matches) and shows the others.
            events.DoPlayerStoneSelect(ButtonIndex);
            paperController.SetStoneType(Stone);
            isHidden = true;
        }
    }

    protected override Vector3 GetOriginalScale()
    {
        // Halves the base scale, so a base of (1,1,1) becomes (0.5,0.5,0.5).
        return base.GetOriginalScale() * MinimizeScale;
    }

    public void AlignWithSlot(Vector3 position)
    { 
        transform.position = position;
        // The button appears at the slot at half size, then eases in to the inactive spot at speed
        // 2 with a deviation of 100.
        rectTransform.localScale = MinimizeScale * Vector3.one;
        TranslateTo(inactiveRectTransform.position, SpawnAnimSpeed, SpawnDeviation, AnimationType.EaseIn);
    }

    private void PaperController_OnPaperRelease(bool isReleasedOnBoard)
    {
        if (isReleasedOnBoard)
        {
            Minimize();
            return;
        }
        Show();
    }

    private void OnStoneSelect(int buttonIndex)
    {
        if (ButtonIndex == buttonIndex)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    public void SetStoneType(StoneType stoneType)
    {
        Stone = stoneType;
        stoneLibrary.ApplyStoneToImage(iconImage, stoneType, GameInfo.isPlayerWhite);
        isHidden = false;
        Show();
    }

    private void Show()
    {
        isHidden = false;
        bubbleImage.enabled = true;
        iconImage.enabled = true;
        sparkleImage.enabled = true;
        raycastImage.raycastTarget = true;
    }

    private void Hide()
    {
        isHidden = true;
        bubbleImage.enabled = false;
        iconImage.enabled = false;
        sparkleImage.enabled = false;
        raycastImage.raycastTarget = false;
    }

    private void Maximize()
    {
        // In a replay the button stays minimized and so can't be clicked.
        if (GameInfo.GetGameType() == GameType.replay) return;
        isMinimized = false;
        TranslateTo(activeRectTransform.position, MaximizeAnimSpeed, 0, AnimationType.EaseOut);
        // Scale snaps to 0.5 and then targets 1, so the button grows as it moves. Minimize does
        // the reverse, from 1 down to 0.5.
        rectTransform.localScale = MinimizeScale * Vector3.one;
        TargetLocalScale = Vector3.one;
        sparkleImage.gameObject.SetActive(true);
    }

    private void Minimize()
    {
        isMinimized = true;
        TranslateTo(inactiveRectTransform.position, MaximizeAnimSpeed, 0, AnimationType.EaseOut);
        rectTransform.localScale = Vector3.one;
        TargetLocalScale = MinimizeScale * Vector3.one;
        sparkleImage.gameObject.SetActive(false);
    }

    protected override bool IsActive()
    {
        // True only when the button is both shown and maximized.
        return !isHidden && !isMinimized;
    }

}
