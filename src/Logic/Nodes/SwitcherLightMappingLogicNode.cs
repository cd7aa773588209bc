/*
 * A logic node that swaps the scene's baked lighting for the set stored in a LightInfoHolder, then
 * toggles the objects that go with that lighting. It rebuilds LightmapSettings.lightmaps from the
 * holder's lightmap textures. It then overwrites every baked light probe's spherical-harmonics
 * coefficients from the holder's flat coefficient array. Finally it activates the holder's
 * ActiveObjects and deactivates its DeactivatedObjects. With no holder assigned none of this
 * happens, and the node just continues through S1.
 */
using System.Collections.Generic;
using UnityEngine;
/*
*  Trieda nacitava Lightmap a Lightprobe z LightInfoHolderu. 
*/
[System.Serializable]
public class SwitcherLightMappingLogicNode : BaseGUILogicNode {


    [SerializeField]
    private LightInfoHolder _lighInfoHolder; 
   // --------------  Logic Nodes Variables -------   
    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>(); 
    //------- Inherit Properties.    
    public override bool SlotIn1 {
        get { return true; }    }    
    public override List<LogicTransition> SlotOut1 {
        get {
            return _slotOut1; }    }
    // Implement Properties.
    public LightInfoHolder LightInfoHolder {
        get { return _lighInfoHolder; }
        set { _lighInfoHolder = value; }    }  

   public override string GetHelpString() {
        string a = "Switch LightMaps asset za aktualni LightMappy.\n\n"; 
        a += "Params: Operation.\n\n"; 
        a += "In: Iba I1\n\n"; 
        a += "Out: O-1\n\n"; 
        a += "Duration: 0\n\n";        
        return a;    }
 
    // Prejst
    public override NodeSlotEnum NodeExecutionFinish() {
        base.NodeExecutionFinish();
        // --------  Stiahnutie light mapy        
        LightmapData[] lightmaps = null;
        if (LightInfoHolder != null) {
            // The new array has exactly one entry per stored lightmap and replaces the whole
            // lightmap set rather than merging; an empty list gives an empty set.
            lightmaps = new LightmapData[LightInfoHolder.LightMappingInfo.LightMaps.Count];
            for (int i = 0; i < LightInfoHolder.LightMappingInfo.LightMaps.Count; i++) {
                lightmaps[i] = new LightmapData();
                lightmaps[i].lightmapLight = LightInfoHolder.LightMappingInfo.LightMaps[i];             }
            LightmapSettings.lightmaps = lightmaps;      }
        // --------  Stiahnutie light proberov.	
        if (LightInfoHolder != null) {
        // Expects the scene to have light probes. The edited array is assigned back to bakedProbes
        // further down so that the new values are applied.
        UnityEngine.Rendering.SphericalHarmonicsL2[] shProbes = LightmapSettings.lightProbes.bakedProbes;
        int count = LightmapSettings.lightProbes.count;
        for (int i = 0; i < count; i++) {
            shProbes[i].Clear();        }
        // Each probe reads 27 values, 3 colour channels times 9 coefficients, so the flat array
        // needs at least count × 27 entries. For example, probe 2, channel 1, coefficient 4 reads
        // index 2×27 + 1×9 + 4 = 67.
        int realIndex = 0;            for (int i = 0; i < count; i++) {  //-------------  Probes 0-1-2
            for (int j = 0; j < 3; j++) { // ------------- Koeficienty vsetkych light proberov su v jednom dlhom arrayi.
                for (int k = 0; k < 9; k++) {
                    //------------ Nastav spravny koeficient, a iteruj dalej 
                    shProbes[i][j, k] = LightInfoHolder.LightMappingInfo.LightProbesCoeficients[realIndex];
                    realIndex++;                }            }        }
        LightmapSettings.lightProbes.bakedProbes = shProbes;
        }
        if (LightInfoHolder != null) {
            // Objects are toggled only when their state differs, and null IDs or IDs with no
            // registered component are skipped.
            for (int i = 0; i < LightInfoHolder.ActiveObjects.Count; i++) {
                if (LightInfoHolder.ActiveObjects[i] == null)
                    continue;
                IdentifiableComponent go = ComponentsManager.Instance.TryGetIDComponent(LightInfoHolder.ActiveObjects[i]);
                if (go != null && (!go.gameObject.activeSelf))
                    go.gameObject.SetActive(true);            }
            for (int i = 0; i < LightInfoHolder.DeactivatedObjects.Count; i++) {
                if (LightInfoHolder.DeactivatedObjects[i] == null)
                    continue;
                IdentifiableComponent go = ComponentsManager.Instance.TryGetIDComponent(LightInfoHolder.DeactivatedObjects[i]);
                if (go != null && go.gameObject.activeSelf)
                    go.gameObject.SetActive(false);            }
        }
       
        return NodeSlotEnum.S1; }

    public override BaseLogicNode MakeCopyOfLogicNode() {        
        // The clone points to the same transition list object as this node.
        SwitcherLightMappingLogicNode tmpLogicNode =  ScriptableObject.CreateInstance<SwitcherLightMappingLogicNode>();       
        // -------------  GUI LogicNode
        tmpLogicNode._slotOut1 = this.SlotOut1; 
        // ------------ Local Variable Copy.
        tmpLogicNode._lighInfoHolder = this.LightInfoHolder;
        // ---------  SuperClass GameControll 
        tmpLogicNode.GameControllingFlags = this.GameControllingFlags;
        return tmpLogicNode;    
    }  
}
