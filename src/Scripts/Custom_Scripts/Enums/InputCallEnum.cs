/// <summary>
/// Four kinds of input call; Click is the default value 0.
/// </summary>
public enum InputCallEnum
{
    Click = 0,
    DoubleClick = 1,
    RightClick = 2,
    ClickDown = 3,
}
