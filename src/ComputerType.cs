/// <summary>
/// Computer opponent kinds, numbered from 1: EasyAI 1 through ReplayBot 4.
/// </summary>
public enum ComputerType
{
    EasyAI = 1,
    MediumAI,
    HardAI,
    ReplayBot,
}
