/*
 * Keeps a pool of watch-list buttons filled from a list of record references, and forwards any
 * button's selection through its own OnWatchListElementSelect event.
 */
using System.Collections.Generic;
using UnityEngine;

public class WatchMenu : BaseMenu
{
    [SerializeField]
    private GameObject watchListElementPrefab;
    [SerializeField]
    private Transform contentTransform;
    public SimpleButton backButton;

    private List<WatchListElementButton> watchListElementButtons = new List<WatchListElementButton>();
    private const int buttonCountMax = 20;

    public delegate void WatchHandler(GameRecordDatabaseRef gameRecordDatabaseRef);
    public event WatchHandler OnWatchListElementSelect = (a) => { };

    public void SetData(List<GameRecordDatabaseRef> gameRecordDatabaseRefs)
    {
        // An empty list returns at once and leaves the buttons as they were.
        if (gameRecordDatabaseRefs.Count == 0) return;

        // The pool only grows, and never past 20 buttons.
        int targetButtonCount = Mathf.Min(buttonCountMax, gameRecordDatabaseRefs.Count);
        while (watchListElementButtons.Count < targetButtonCount) AddWatchListElement();

        for (int i = 0; i < watchListElementButtons.Count; ++i)
        {
            bool isActive = i < gameRecordDatabaseRefs.Count;
            var watchListElementButton = watchListElementButtons[i];
            watchListElementButton.gameObject.SetActive(isActive);
            if (isActive)
            {
                // Entries are read from the end of the list. With 25 references, button 0 gets
                // index 24 and button 19 gets index 5. With 3 references, buttons 3 and beyond are
                // hidden.
                watchListElementButton.SetData(gameRecordDatabaseRefs[gameRecordDatabaseRefs.Count - 1 - i]);
            }
        }
    }

    private void AddWatchListElement()
    {
        var watchListElementButton = Instantiate(watchListElementPrefab, contentTransform).GetComponent<WatchListElementButton>();
        watchListElementButtons.Add(watchListElementButton);
        // Forwarding lets listeners subscribe to the menu alone instead of to each pooled button.
        watchListElementButton.OnWatchListElementSelect += (GameRecordDatabaseRef gameRecordDatabaseRef) =>
        {
            OnWatchListElementSelect(gameRecordDatabaseRef);
        };
    }
}
