/*
 * Serializable per-player fields of a GameRecord, defaulting to an A.I. player until filled.
 */
using System;

[Serializable]
public class PlayerRecord {
    public string userId = "0";
    public string nickname = "A.I.";
    public string loadout = string.Empty;
    public string drawHistory = string.Empty;
}
