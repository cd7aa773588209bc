/*
 * Stores a list of hint key strings; assigning null through the property is ignored, so the list
 * is only ever replaced by a real list.
 */
using System.Collections.Generic;
using UnityEngine;

public class HintKey : ScriptableObject
{
    [SerializeField]
    private List<string> _hintKeys = new List<string>();

    public List<string> HintKeys
    {
        get
        {
            return _hintKeys;
        }
        set
        {
            if (value == null)
            {
                return;
            }
            _hintKeys = value;
        }
    }
}
