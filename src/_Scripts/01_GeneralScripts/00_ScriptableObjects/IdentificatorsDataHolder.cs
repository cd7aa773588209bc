/*
 * Groups ObjectID assets and identificator groups together with a free-text note and a running
 * counter that hands out suffixes. Both lists can be replaced only from inside the class, so
 * callers change them in place.
 */
using System.Collections.Generic;
using UnityEngine;

public class IdentificatorsDataHolder : ScriptableObject
{
    [SerializeField]
    private int _uniqueIDSufix = 0;

    [SerializeField]
    private string _note = string.Empty;

    [SerializeField]
    private List<ObjectID> _objectIDs = new List<ObjectID>();

    [SerializeField]
    private List<IdentificatorsGroup> _idGroups = new List<IdentificatorsGroup>();


    public string Note
    {
        get
        {
            return _note;
        }
        set
        {
            _note = value;
        }
    }

    public List<ObjectID> ObjectIDs
    {
        get
        {
            return _objectIDs;
        }
        private set
        {
            _objectIDs = value;
        }
    }
    public List<IdentificatorsGroup> IDGroups
    {
        get
        {
            return _idGroups;
        }
        private set
        {
            _idGroups = value;
        }
    }
    private int UniqueIDSufix
    {
        get
        {
            return _uniqueIDSufix;
        }
        set
        {
            _uniqueIDSufix = value;
        }
    }

    /// <summary>
    /// Post-increment: it returns the current counter and then advances it, so a fresh holder
    /// yields 0, then 1, then 2. The counter is a serialized field and is therefore part of the
    /// asset's data.
    /// </summary>
    public int GetNextUniqueSufix()
    {
        return UniqueIDSufix ++ ;
    }
}
