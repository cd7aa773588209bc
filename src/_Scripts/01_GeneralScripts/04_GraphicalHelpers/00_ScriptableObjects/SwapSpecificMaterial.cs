/*
 * Bundles three material references for one swap: a used material, a lightmap material and a final
 * material. Each has an unchecked getter and setter, so null is accepted, and nothing in this
 * class chooses among them.
 */
using UnityEngine;

public class SwapSpecificMaterial : ScriptableObject
{
    [SerializeField]
    private Material _usedMaterial;
    [SerializeField]
    private Material _lightMapMaterial;
    [SerializeField]
    private Material _finalMaterial;


    public Material LightMapMaterial
    {
        get
        {
            return _lightMapMaterial;
        }

        set
        {
            _lightMapMaterial = value;
        }
    }

    public Material FinalMaterial
    {
        get
        {
            return _finalMaterial;
        }

        set
        {
            _finalMaterial = value;
        }
    }

    public Material UsedMaterial
    {
        get
        {
            return _usedMaterial;
        }

        set
        {
            _usedMaterial = value;
        }
    }
}
