/*
 * Wraps a serialized list of ObjectID. List returns that same instance, so callers edit it in
 * place, and Count reads its size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ObjectIDListForLogicNode
{
    [SerializeField]
    private List<ObjectID> _list = new List<ObjectID>();

    public List<ObjectID> List
    {
        get { return _list; }
    }

    public int Count
    {
        get { return _list.Count; }
    }
}
