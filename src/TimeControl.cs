/*
 * Shows the turn timer. StartTurn shows a message for one second, resets the overtime bar to full
 * width and colors it with the current color from StoneLibrary. After that, Update shows the
 * seconds given to SetTime, or "OVERTIME" once they drop below 1. Nothing updates in replays.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeControl : MonoBehaviour
{
    public Text text;
    public Image overtimeBar;
    private int time;
    private const float TimeToDisplayTurn = 1.0f;
    private float currentTimeToDisplayTurn;
    private StoneLibrary stoneLibrary;

    void Start()
    {
        stoneLibrary = StoneLibrary.GetInstance();
    }

    void Update()
    {
        if (GameInfo.GetGameType() == GameType.replay) return;
        // The countdown is clamped at zero, so once it ends the time text keeps refreshing every
        // frame.
        currentTimeToDisplayTurn = Mathf.Max(currentTimeToDisplayTurn - Time.deltaTime, 0);
        if(currentTimeToDisplayTurn <= 0)
        {
            text.text = time >= 1 ? time.ToString() : "OVERTIME";
        }
    }
    
    public void StartTurn(string text)
    {
        this.text.text = text;
        currentTimeToDisplayTurn = TimeToDisplayTurn;
        overtimeBar.rectTransform.localScale = Vector3.one;
        overtimeBar.color = stoneLibrary.GetCurrentColor();
    }

    public void SetTime(int time)
    {
        this.time = time;
    }

    public void SetBar(float percent)
    {
        Vector3 scale = overtimeBar.rectTransform.localScale;
        // Only the x scale changes. A value of 1 matches the full width set by StartTurn, and 0.5
        // shows half.
        scale.x = percent;
        overtimeBar.rectTransform.localScale = scale;
    }
}
