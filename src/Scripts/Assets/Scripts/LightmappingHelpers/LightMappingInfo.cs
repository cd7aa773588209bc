using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// - udrziava informacie potrebne pri prechode na daku stage/suradnice/transitiona atpo
/// - pomoci lightmap. pri niektoron operaciach reference na system info bola konstantna
/// dalo sa zachytit a dat do statickej premennej, a v prislusnom data objekte mali vsetci svuj 
/// stages system info. pri lightingu to niejde kedze tam je menny pocet premennych - lightmap textur ktore 
/// dany object zuziva poprip ich indexy. takze na 1 info objekt je nutny jeden data objekt. problem je v tom
/// ze treba najst pri prepine/ (pustani hry v hlavnej scene scene) najst jeho pregenerovany lightmapping info
/// pre jeho system info - ktory sa rozhoduje pri prechode. to sa robi v porovnani loadnutych asset lightingdata
/// a suroveho mena daneho systeminfa. ked sa d najde a nie je forcenuty preload loadne sa iba jeho lighting data 
/// a hra nemusi byt pauznuta 
/// </summary>
public class LightMappingInfo : ScriptableObject
{
    #region FLAGS


    #endregion

    #region PROPERTIES

    public List<Texture2D> LightMaps
    {
        get { return _lightMaps; }
        set { _lightMaps = value; }
    }

    public List<float> LightProbesCoeficients
    {
        get { return _lightProbesCoeficients; }
        set { _lightProbesCoeficients = value; }
    }

    public string LightingDataAssetName
    {
        get { return _lightingDataAssetName; }
        set { _lightingDataAssetName = value; }
    }

    public SwapSpecificMaterialCollection ConnectedMaterialCollection
    {
        get { return _connectedMaterialCollection; }
        set { _connectedMaterialCollection = value; }
    }
    #endregion


    #region EDITOR_CONSTS
    [SerializeField]
    private string _lightingDataAssetName;
    [SerializeField]
    private SwapSpecificMaterialCollection _connectedMaterialCollection;

    #endregion

    #region LIGHTMAPPING_CONSTS
    [SerializeField, HideInInspector]
    private List<Texture2D> _lightMaps = new List<Texture2D>();

    [SerializeField, HideInInspector]
    private List<float> _lightProbesCoeficients = new List<float>();


    #endregion

    #region BASE_METHODS

    #endregion

    #region CLASS_METHODS

    /// <summary>
    /// Flattens the baked probe coefficients as probe, then 3 colour channels, then 9 coefficients,
    /// which is 27 floats per probe. For example, 10 probes give 270 values, and probe i, channel
    /// j, coefficient z sits at i*27 + j*9 + z. The list is cleared first so repeated saves do not
    /// append.
    /// </summary>
    public void saveLightProbesInfo()
    {
        _lightProbesCoeficients.Clear();

        // Expects LightmapSettings.lightProbes to be non-null, and reads the probes currently
        // loaded.
        for (int i = 0; i < LightmapSettings.lightProbes.count; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                for (int z = 0; z < 9; z++)
                {
                    _lightProbesCoeficients.Add(LightmapSettings.lightProbes.bakedProbes[i][j, z]);
                }
            }

        }
    }

    #endregion

    public static readonly string LightingPrefabName = "LIGHTING";
    public static readonly string GlobalLightingSettingsName = "LightGlobalSettingsHolder";
    public static readonly string LightScaleMapsHolder = "LightScaleMapsHolder";

    public static readonly string LightingPrefabTag = "LIGHTING";
    public static readonly string TempStaticObjectTag = "TMPSTATICOBJECT";
}
