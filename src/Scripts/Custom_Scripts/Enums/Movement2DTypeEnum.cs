/// <summary>
/// None (default 0), Horizontal or Vertical 2D movement type.
/// </summary>
public enum Movement2DTypeEnum
{
    None = 0,
    Horizontal = 1,
    Vertical = 2,
}
