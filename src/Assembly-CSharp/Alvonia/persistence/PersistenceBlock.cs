/*
 * Serializable pair of a block ID and its list of persistent scriptable objects.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class holding info about ID for persitence class and List of PersistentScriptableObjects
/// </summary>
[System.Serializable]
public class PersistenceBlock
{
    #region PRIVATE Variables
    [SerializeField]
    string _blockID = string.Empty;

    [SerializeField]
    List<PersistentScriptableObject> _persistenceList = new List<PersistentScriptableObject>();
    #endregion


    #region PUBLIC Properties

    public string BlockID
    {
        get
        {
            return _blockID;
        }

        // A null ID is ignored, so BlockID keeps its previous value, which starts as empty.
        set
        {
            if (value == null)
            {
                return;
            }

            _blockID = value;
        }
    }

    public List<PersistentScriptableObject> PersistenceList
    {
        get
        {
            return _persistenceList;
        }

        // A null list is ignored, so PersistenceList never becomes null through this setter.
        set
        {
            if (value == null)
            {
                return;
            }

            _persistenceList = value;
        }
    }
    #endregion
}
