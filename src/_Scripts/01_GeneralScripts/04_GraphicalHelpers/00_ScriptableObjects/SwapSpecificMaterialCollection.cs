/*
 * Holds an ordered list of SwapSpecificMaterial entries. Unlike most setters in these assets, this
 * one accepts null and will replace the list with it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwapSpecificMaterialCollection : ScriptableObject
{
    [SerializeField]
    private List<SwapSpecificMaterial> _materialsCollection = new List<SwapSpecificMaterial>();

    public List<SwapSpecificMaterial> MaterialsCollection
    {
        get
        {
            return _materialsCollection;
        }

        set
        {
            _materialsCollection = value;
        }
    }
}
