/// <summary>
/// Show or Hide a tutorial; Show is the default value 0.
/// </summary>
public enum TutorialOperationEnum
{
    Show = 0,
    Hide = 1,
}
