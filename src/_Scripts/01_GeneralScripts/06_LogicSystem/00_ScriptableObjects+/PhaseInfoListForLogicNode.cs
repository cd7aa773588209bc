/*
 * Wraps a serialized list of PhaseInfo. List returns that same instance, so callers edit it in
 * place, and Count reads its size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PhaseInfoListForLogicNode
{
    [SerializeField]
    private List<PhaseInfo> _list = new List<PhaseInfo>();

    public List<PhaseInfo> List
    {
        get { return _list; }
    }

    public int Count
    {
        get { return _list.Count; }
    }
}
