public enum StoneType
{
    /// <summary>
    /// Draw is 0, so default(StoneType) and unset fields read as Draw.
    /// </summary>
    Draw, // 0
    AxeLeft,
    AxeRight,
    Bomb,
    Weight,
    PushLeft,
    PushRight,
    Drill,
    Shield,
}
