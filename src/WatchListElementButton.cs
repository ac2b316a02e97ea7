/*
 * One watch-list row. SetData stores a record reference and fills two labels from its title, and
 * releasing the button raises OnWatchListElementSelect with that reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class WatchListElementButton : SimpleButton
{
    [SerializeField]
    private Text topText;
    [SerializeField]
    private Text bottomText;

    private GameRecordDatabaseRef gameRecordDatabaseRef;

    public delegate void WatchHandler(GameRecordDatabaseRef gameRecordDatabaseRef);
    /// <summary>
    /// The empty handler lets the event be raised without a null check.
    /// </summary>
    public event WatchHandler OnWatchListElementSelect = (a) => { };

    public void SetData(GameRecordDatabaseRef gameRecordDatabaseRef)
    {
        this.gameRecordDatabaseRef = gameRecordDatabaseRef;

        // A title of A,B,C shows A on top and B below, and later parts are dropped. A title
        // without a comma leaves the bottom label unchanged.
        string[] titleTokens = gameRecordDatabaseRef.Title.Split(',');
        if (titleTokens.Length > 0)
        {
            topText.text = titleTokens[0];
            if (titleTokens.Length > 1)
            {
                bottomText.text = titleTokens[1];
            }
        }
    }

    public override void OnRelease()
    {
        base.OnRelease();
        OnWatchListElementSelect(gameRecordDatabaseRef);
    }
}
