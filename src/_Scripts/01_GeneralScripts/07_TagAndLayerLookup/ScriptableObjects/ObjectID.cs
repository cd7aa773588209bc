/*
 * Holds an identifier string built from a base name and a numeric suffix, plus a lock flag.
 */
using UnityEngine;

public class ObjectID : ScriptableObject
{
    [SerializeField]
    private bool _locked = false;

    [SerializeField]
    private int _idSufix = 0;

    [SerializeField]
    private string _id = string.Empty;

    public bool Locked
    {
        get
        {
            return _locked;
        }

        set
        {
            _locked = value;
        }
    }

    public string ID
    {
        get
        {
            return _id;
        }

        // Stores the base name with the current IDSufix appended, so Door with suffix 3 becomes
        // Door_3. Set IDSufix first, because changing it later does not rewrite the stored ID, and
        // assign only the bare base name.
        set
        {
            if (value == null)
            {
                return;
            }
            _id = value + "_" + IDSufix.ToString();
        }
    }

    public int IDSufix
    {
        get
        {
            return _idSufix;
        }

        set
        {
            _idSufix = value;
        }
    }
}
