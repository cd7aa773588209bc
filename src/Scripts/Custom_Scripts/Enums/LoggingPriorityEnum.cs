/// <summary>
/// Log priorities numbered in rising order: DEBUG 0, WARNING 1, ERROR 2.
/// </summary>
public enum LoggingPriorityEnum
{
    DEBUG = 0,
    WARNING = 1,
    ERROR = 2,
}
