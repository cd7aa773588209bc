/// <summary>
/// Thirteen colour names numbered 0 to 12, with DEFAULT as zero.
/// </summary>
public enum LoggingColorsEnum
{
    DEFAULT = 0,
    RED = 1,
    GREEN = 2,
    BLUE = 3,
    CYAN = 4,
    GREY = 5,
    MAROON = 6,
    SILVER = 7,
    TEAL = 8,
    YELLOW = 9,
    WHITE = 10,
    BLACK = 11,
    ORANGE = 12,
}
