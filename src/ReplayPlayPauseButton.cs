/*
 * Exists only in replays. Each release flips the paused flag, shows the play sprite while paused
 * and the pause sprite while playing, and raises the pause event with the new state. It starts
 * unpaused.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReplayPlayPauseButton : SimpleButton
{
    [SerializeField] private Sprite pauseSprite;
    [SerializeField] private Sprite playSprite;
    private Events events;
    private bool isPaused;
    private Image image;

    protected override void Awake()
    {
        base.Awake();
        image = GetComponent<Image>();
        if (GameInfo.GetGameType() != GameType.replay)
        {
            gameObject.SetActive(false);
        }
    }

    void Start ()
    {
        events = Events.Instance;
    }

    public override void OnRelease()
    {
        base.OnRelease();
        isPaused = !isPaused;
        image.sprite = isPaused ? playSprite : pauseSprite;
        events.DoReplayPausePlay(isPaused);
    }
}
