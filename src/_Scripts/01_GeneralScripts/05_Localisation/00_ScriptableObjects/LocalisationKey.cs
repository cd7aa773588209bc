/*
 * Wraps one localisation key string; null assignments are ignored, so the key always stays a
 * string.
 */
using UnityEngine;

public class LocalisationKey : ScriptableObject
{
    [SerializeField]
    private string _localKey = string.Empty;

    public string LocalKey
    {
        get
        {
            return _localKey;
        }

        set
        {
            if (value == null)
            {
                return;
            }
            _localKey = value;
        }
    }
}
