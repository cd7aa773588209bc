/// <summary>
/// Single special object type, also the default value 0.
/// </summary>
public enum SpecialObjectTypeEnum
{
    SpecialObjectXRayed = 0,
}
