/*
 * Serializable int list, exposed by reference, so callers can change its contents but not replace
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class IntListForLogicNode
{
    [SerializeField]
    private List<int> _list = new List<int>();

    public List<int> List
    {
        get { return _list; }
    }
}
