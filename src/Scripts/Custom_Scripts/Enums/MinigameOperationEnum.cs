/// <summary>
/// Enter or Exit a minigame; Enter is the default value 0.
/// </summary>
public enum MinigameOperationEnum
{
    Enter = 0,
    Exit = 1,
}
