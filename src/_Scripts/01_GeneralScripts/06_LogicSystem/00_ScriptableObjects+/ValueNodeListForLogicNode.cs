/*
 * Wraps a serialized list of ValueNode. List returns that same instance, so callers edit it in
 * place, and Count reads its size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ValueNodeListForLogicNode
{
    [SerializeField]
    private List<ValueNode> _list = new List<ValueNode>();

    public List<ValueNode> List
    {
        get { return _list; }
    }

    public int Count
    {
        get { return _list.Count; }
    }
}
