/// <summary>
/// Stage enter or leave call; StageEnter is the default 0.
/// </summary>
public enum InternalCallEnum
{
    StageEnter = 0,
    StageLeave = 1,
}
