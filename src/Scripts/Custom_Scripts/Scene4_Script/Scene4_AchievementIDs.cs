/// <summary>
/// Collects six string constants used as achievement identifiers, one field per achievement, so
/// code refers to each by its field name.
/// </summary>
public static class AchievementsIDs
{
    public const string achievement_scythed_chariot = "YOUR_ACHIEVEMENT_ID_SCYTHED_CHARIOT";
    public const string achievement_printing_press = "YOUR_ACHIEVEMENT_ID_PRINTING_PRESS";
    public const string achievement_revolving_bridge = "YOUR_ACHIEVEMENT_ID_REVOLVING_BRIDGE";
    public const string achievement_viola_organista = "YOUR_ACHIEVEMENT_ID_VIOLA_ORGANISTA";
    public const string achievement_filecutter = "YOUR_ACHIEVEMENT_ID_FILECUTTER";
    public const string achievement_flying_machine = "YOUR_ACHIEVEMENT_ID_FLYING_MACHINE";
}
