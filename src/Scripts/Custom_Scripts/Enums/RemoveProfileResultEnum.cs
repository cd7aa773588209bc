/// <summary>
/// Numbering starts at 1, so the default value 0 matches no result.
/// </summary>
public enum RemoveProfileResultEnum
{
    Succefull = 1,
    EmptyName = 2,
    NotFound = 3,
    CurrentlyActive = 4,
}
