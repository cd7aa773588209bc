/// <summary>
/// Nine inventory operations numbered 0 to 8; AddItem is the default value.
/// </summary>
public enum InventoryItemsOperationEnum
{
    AddItem = 0,
    RemoveItem = 1,
    SwapItem = 2,
    SwapRemoveItem = 3,
    Show = 4,
    StopShow = 5,
    ActivateBackPanel = 6,
    DeactivateBackPanel = 7,
    RefreshInventoryUI = 8,
}
