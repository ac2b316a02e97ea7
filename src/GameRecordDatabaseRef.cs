/*
 * Value type that names one game record's database location by date, game mode and key, plus the
 * record's title. Its setters are private, so only the constructor fills it.
 */
using UnityEngine;

/// <summary>
/// Reference to a GameRecord location.
/// </summary>
public struct GameRecordDatabaseRef
{
    public string Date { get; private set; }
    public string GameMode { get; private set; }
    public string Key { get; private set; }
    public string Title { get; private set; }

    public GameRecordDatabaseRef(string date, string gameMode, string key, string title)
    {
        Date = date;
        GameMode = gameMode;
        Key = key;
        Title = title;
    }
}
