using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// udrziava info z posledneho update v stage ktore objekty a ako maju byt active/deactivated 
/// </summary>
public class LightInfoHolder : ScriptableObject
{
    #region PROPERTIES

    public LightMappingInfo LightMappingInfo
    {
        get { return _lightMappingInfo; }
        set { _lightMappingInfo = value; }
    }

    #endregion

    #region LIGHTING_EDITOR_PROPERTIES
    [SerializeField]
    private LightMappingInfo _lightMappingInfo;

    //ci je objekt aktivny v czr ku lightingu
    [SerializeField]
    public List<ObjectID> ActiveObjects;

    [SerializeField]
    public List<ObjectID> DeactivatedObjects;
    #endregion
}
