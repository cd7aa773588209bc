/// <summary>
/// Seven log tags numbered 0 to 6; DEBUG is the default.
/// </summary>
public enum LoggingTagsEnum
{
    DEBUG = 0,
    SUCCESS = 1,
    ERROR = 2,
    EXCEPTION = 3,
    PROGRESSNODE = 4,
    LOGICNODE = 5,
    AUDIOMANAGER = 6,
}
