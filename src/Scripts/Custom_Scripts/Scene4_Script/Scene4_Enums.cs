/// <summary>
/// Lists achievement service backends, with None as value 0.
/// </summary>
public enum AchievementServiceEnum
{
    None = 0,
    Steam = 1,
    GameCenter = 2,
    PlayServices = 3,
}
