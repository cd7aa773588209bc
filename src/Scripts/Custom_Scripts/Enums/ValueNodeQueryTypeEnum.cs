/// <summary>
/// Use_And or Use_Or for a value node query; Use_And is the default 0.
/// </summary>
public enum ValueNodeQueryTypeEnum
{
    Use_And = 0,
    Use_Or = 1,
}
