/*
 * Flashes a turn banner at the start of each turn. OnTurnStart, subscribed in Start, moves the
 * banner back to its starting spot, sets the text and colour for whose turn it is, and picks a
 * side to slide toward. Update then runs a two-second timeline of fade-in, hold and slide-out, and
 * hides the banner at the end.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurnOverlay : MonoBehaviour
{
    public Text turnText;
    Image overlayBackground;
    RectTransform rectTransform;
    Vector3 initialLocalPosition;
    Vector3 targetLocalPosition;
    float animTimeCurrent;
    const float AnimTimeMax = 2f;

    StoneLibrary stoneLibrary;

    void Awake()
    {
        overlayBackground = GetComponent<Image>();
        rectTransform = GetComponent<RectTransform>();
        initialLocalPosition = rectTransform.localPosition;
        targetLocalPosition = initialLocalPosition;

        SetAlpha(0);

    }

    void Start()
    {
        Events.Instance.OnTurnStart += OnTurnStart;
        stoneLibrary = GameObject.FindGameObjectWithTag("StoneLibrary").GetComponent<StoneLibrary>();
    }
    
    void Update()
    {
        if (animTimeCurrent < AnimTimeMax)
        {
            animTimeCurrent += Time.deltaTime;
            // From 0 to 0.5 s the alpha rises (0.25 s gives 0.5, shown as 0.35 after SetAlpha's
            // 0.7). From 0.5 to 1 s it holds at full. From 1 to 2 s the banner slides with a lerp
            // factor growing from 0 to 1. Then the alpha drops to 0 and the time is pinned at
            // AnimTimeMax so the timeline stops.
            if (animTimeCurrent < 0.5)
            {
                SetAlpha(animTimeCurrent * 2);
            }
            else if (animTimeCurrent < 1)
            {
                SetAlpha(1);
            }
            else if (animTimeCurrent < AnimTimeMax)
            {
                rectTransform.localPosition = Vector3.Lerp(rectTransform.localPosition, targetLocalPosition, animTimeCurrent - 1);
            }
            else
            {
                animTimeCurrent = AnimTimeMax;
                SetAlpha(0);
            }
        }
    }

    void OnTurnStart(bool isRedTurn)
    {
        animTimeCurrent = 0;
        rectTransform.localPosition = initialLocalPosition;

        if (GameInfo.IsPlayerTurn())
        {
            turnText.text = "YOUR TURN";
            overlayBackground.color = stoneLibrary.GetPlayerColor();
            // Player turns slide off to the left at x -800 and opponent turns to the right at x
            // 800; only x of the target changes.
            targetLocalPosition.x = -800;
        }
        else
        {
            turnText.text = "OPPONENT'S TURN";
            overlayBackground.color = stoneLibrary.GetOpponentColor();
            targetLocalPosition.x = 800;
        }

        // The colour set above carries its own alpha, so this call must come after it to keep the
        // banner hidden until Update fades it in.
        SetAlpha(0);
    }

    void SetAlpha(float alpha)
    {
        // Every alpha is scaled by 0.7, so the banner is never fully opaque.
        const float multiplier = 0.7f;
        Color color = turnText.color;
        color.a = alpha * multiplier;
        turnText.color = color;
        color = overlayBackground.color;
        color.a = alpha * multiplier;
        overlayBackground.color = color;
    }
    
}
