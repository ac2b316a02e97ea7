/*
 * On release, has the linked EmotesView spawn the emoji at this index, both locally and for the
 * opponent.
 */
using UnityEngine;

public class SelectEmoteButton : SimpleButton
{
    [SerializeField] public int emojiIndex;
    [SerializeField] public EmotesView emotesView;


    public override void OnRelease()
    {
        base.OnRelease();
        emotesView.CreatePlayerEmoji(emojiIndex);
    }
}
