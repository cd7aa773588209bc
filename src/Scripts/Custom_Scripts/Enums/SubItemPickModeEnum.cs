/// <summary>
/// Disabled is the default 0; Random is the only other mode.
/// </summary>
public enum SubItemPickModeEnum
{
    Disabled = 0,
    Random = 1,
}
