/// <summary>
/// Gameplay or inventory view; GamePlayView is the default value 0.
/// </summary>
public enum InGameViewEnum
{
    GamePlayView = 0,
    InventoryView = 1,
}
