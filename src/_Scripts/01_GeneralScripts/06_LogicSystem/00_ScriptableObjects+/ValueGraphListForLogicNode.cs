/*
 * Wraps a serialized list of ValueGraph. List returns that same instance, so callers edit it
 * directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ValueGraphListForLogicNode
{
    [SerializeField]
    private List<ValueGraph> _list = new List<ValueGraph>();

    public List<ValueGraph> List
    {
        get { return _list; }
    }
}
