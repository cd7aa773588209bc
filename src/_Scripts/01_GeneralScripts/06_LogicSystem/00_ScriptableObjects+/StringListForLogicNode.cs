/*
 * Wraps a serialized string list. List returns that same instance, so callers edit it in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StringListForLogicNode
{
    [SerializeField]
    private List<string> _list = new List<string>();

    public List<string> List
    {
        get { return _list; }
    }
}
