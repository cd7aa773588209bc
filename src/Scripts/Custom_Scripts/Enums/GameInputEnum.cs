/// <summary>
/// Only input mode, TouchBased, which is also the default value 0.
/// </summary>
public enum GameInputEnum
{
    TouchBased = 0,
}
