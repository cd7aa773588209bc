/// <summary>
/// Single logging type, ELT_CAMERA, which is also the default value 0.
/// </summary>
public enum ELoggingType
{
    ELT_CAMERA = 0,
}
