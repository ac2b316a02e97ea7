/*
 * Moves a player banner between two anchors. Releasing any button in buttonsThatActivate sends it
 * toward bottomPosition, and any button in buttonsThatDeactivate sends it back toward topPosition.
 * Update eases the banner there each frame at LerpSpeed times the capped frame time.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuPlayerBanner : MonoBehaviour
{
    public SimpleButton[] buttonsThatActivate;
    public SimpleButton[] buttonsThatDeactivate;

    [SerializeField]
    Text nameText;

    public RectTransform topPosition;
    public RectTransform bottomPosition;

    RectTransform rectTransform;
    bool isActivated;
    /// <summary>
    /// Set in Start once rectTransform has been fetched; Update does nothing before then.
    /// </summary>
    bool isInit;

	private void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        isInit = true;

        // A button listed in both arrays fires both handlers, and the one subscribed last decides
        // the state.
        foreach (var button in buttonsThatActivate)
        {
            button.OnButtonRelease += Activate;
        }

        foreach (var button in buttonsThatDeactivate)
        {
            button.OnButtonRelease += Deactivate;
        }
    }

    private void Deactivate()
    {
        isActivated = false;
    }

    private void Activate()
    {
        isActivated = true;
    }

    private void Update()
    {
        if (!isInit)
        {
            return;
        }

        const float LerpSpeed = 4f;
        rectTransform.position = Vector3.Lerp(rectTransform.position, isActivated ? bottomPosition.position : topPosition.position, LerpSpeed * Util.DeltaTimeCapped);
    }

    public void SetName(string name)
    {
        nameText.text = name;
    }
}
