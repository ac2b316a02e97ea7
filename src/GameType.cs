public enum GameType
{
    /// <summary>
    /// Values 0 to 3 follow declaration order, so inserting or reordering members changes their
    /// numbers.
    /// </summary>
    quickPlay = 0,
    versusAI,
    replay,
    debug
}
