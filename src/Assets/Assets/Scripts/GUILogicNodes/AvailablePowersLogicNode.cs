/*
 * Logic-graph node that, when it finishes, copies three editor-set power permissions into the
 * PlayerPowersManager singleton and always leaves through slot S1. It first raises the manager's
 * special-powers-enabled event with true if at least one of the three flags is set, and with false
 * only when all three are off. It then writes each flag to the matching manager property.
 * MakeCopyOfLogicNode builds a new ScriptableObject instance that carries the same configuration.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvailablePowersLogicNode : BaseGUILogicNode
{

    #region EDITOR_CONST_P
    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    [SerializeField]
    private bool _canUseEchoWavesPowers = true;
    [SerializeField]
    private bool _canUseTimeShiftPowers = true;
    [SerializeField]
    private bool _canUseArmGlowPowers = true;
    #endregion

    #region PROPERTIES

    public bool CanUseEchoWavesPowers
    {
        get { return _canUseEchoWavesPowers; }
        set { _canUseEchoWavesPowers = value; }
    }
    public bool CanUseTimeShiftPowers
    {
        get { return _canUseTimeShiftPowers; }
        set { _canUseTimeShiftPowers = value; }
    }
    /// <summary>
    /// Reads and writes the _canUseArmGlowPowers field; the property and the field are spelled
    /// differently, so search for both when tracing uses.
    /// </summary>
    public bool CanUseArmGlovePowers
    {
        get { return _canUseArmGlowPowers; }
        set { _canUseArmGlowPowers = value; }
    }
    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }

    #endregion

    #region BASE_METHODS
    public override string GetHelpString()
    {
        return
        "Description: Nastavuje ci ma hrac dostupne Powers. Ak nema to znamena ze by nemal ani vidiet button." +
        "\n\n" +
        "Params: Self explanatory" +
        "\n\n" +
        "In: Iba I1" +
        "\n\n" +
        "Out: Vzdy O1" +
        "\n\n" +
        "Duration: 0" +
        "\n\n"
         ;
    }
    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        // The enabled event is raised before the three per-power flags below are written to the
        // manager. For example, all three set to false sends false, and any single true sends
        // true.
        if (this.CanUseEchoWavesPowers || this.CanUseTimeShiftPowers || this.CanUseArmGlovePowers)
        {
            MonoSingleton<PlayerPowersManager>.Instance.callEventspecialPowersEnabled(true);
        }
        else
        {
            MonoSingleton<PlayerPowersManager>.Instance.callEventspecialPowersEnabled(false);
        }

        MonoSingleton<PlayerPowersManager>.Instance.CanUseEchoWaves = this.CanUseEchoWavesPowers;
        MonoSingleton<PlayerPowersManager>.Instance.CanUseTimeShift = this.CanUseTimeShiftPowers;
        MonoSingleton<PlayerPowersManager>.Instance.CanUseArmGlove = this.CanUseArmGlovePowers;

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        AvailablePowersLogicNode copyOfThis = ScriptableObject.CreateInstance<AvailablePowersLogicNode>();
        // The copy holds a reference to the same transition list instance, so editing the copy's
        // outputs also edits the original's.
        copyOfThis._slotOut1 = this.SlotOut1;
        copyOfThis._canUseEchoWavesPowers = this.CanUseEchoWavesPowers;
        copyOfThis._canUseTimeShiftPowers = this.CanUseTimeShiftPowers;
        // Unlike the two lines above, this assignment goes through the property setter, which
        // writes the same backing field.
        copyOfThis.CanUseArmGlovePowers = this.CanUseArmGlovePowers;
        copyOfThis.GameControllingFlags = GameControllingFlags;
        return copyOfThis;
    }


    #endregion
}
