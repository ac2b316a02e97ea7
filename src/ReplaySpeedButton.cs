/*
 * Exists only in replays. Each release advances the replay speed through 1, 2, 4 and 0.5, then
 * back to 1. It raises the new speed and shows the matching sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReplaySpeedButton : SimpleButton
{
    [SerializeField] private Sprite[] speedSprites;
    private Events events;
    private ReplaySpeed replaySpeed;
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

    void Start()
    {
        events = Events.Instance;
    }

    public override void OnRelease()
    {
        base.OnRelease();
        events.DoReplaySpeedUpdate(ForwardReplaySpeed());
        // The sprite index follows the enum after the advance, so speedSprites needs four entries
        // in the order One, Two, Four, Half.
        image.sprite = speedSprites[(int)replaySpeed];
    }

    public float ForwardReplaySpeed()
    {
        int ind = (int)replaySpeed;
        // From Half (3), (3+1)%4 gives 0, which is One. From the default One, the first press
        // gives Two.
        ind = (ind + 1) % 4;
        replaySpeed = (ReplaySpeed)ind;
        switch (replaySpeed)
        {
            case ReplaySpeed.One:
            default:
                return 1.0f;
            case ReplaySpeed.Two:
                return 2.0f;
            case ReplaySpeed.Four:
                return 4.0f;
            case ReplaySpeed.Half:
                return 0.5f;
        }
    }

    private enum ReplaySpeed { One, Two, Four, Half}
}
