/// <summary>
/// Skupina identifikatorov v IdentificatorsDataHolder.
/// </summary>
[System.Serializable]
public class IdentificatorsGroup
{
}
