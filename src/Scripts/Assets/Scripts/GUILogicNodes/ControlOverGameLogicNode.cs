/*
 * Applies a full set of gameplay-control switches at once when it finishes. It optionally changes
 * the active player power according to InitPower, then writes seven booleans to the
 * InputActionManager, InventoryManager, StageManager and PlayerPowersManager singletons. It always
 * returns S1. Every flag is written on each run, so a flag left false in this node switches that
 * ability off; only the power selection has a NoChange option.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NANSTAVI SCG(SYSTEM CONTROL OVER GAMEPLAY)
/// 
/// </summary>
public class ControlOverGameLogicNode : BaseGUILogicNode
{

    #region EDITOR_CONST_V
    [SerializeField]
    private bool _echoPowerActive;
    [SerializeField]
    private bool _timeShiftActive;
    [SerializeField]
    private bool _stageTransitionActive;
    [SerializeField]
    private bool _useAndShowItemsActive;
    [SerializeField]
    private bool _actionObjectManipulationActive;
    [SerializeField]
    private bool _useInputClicksInStageActive;
    /// <summary>
    /// NoChange leaves the current power as it is. The other three values each call ChangePower
    /// with the matching PlayerPowersEnum.
    /// </summary>
    [SerializeField]
    private ControlOverGameInitPower _initPower;

    #endregion

    #region EDITOR_CONST_P
    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    /// <summary>
    /// The only switch here that defaults to true; the other booleans default to false, so a
    /// freshly created node disables them.
    /// </summary>
    [SerializeField]
    private bool _manipulateCameraActive = true;
    #endregion

    #region PROPERTIES
    public bool ActionObjectManipulationActive
    {
        get { return _actionObjectManipulationActive; }
        set { _actionObjectManipulationActive = value; }
    }

    public bool UseAndShowItemsActive
    {
        get { return _useAndShowItemsActive; }
        set { _useAndShowItemsActive = value; }
    }

    public bool StageTransitionActive
    {
        get { return _stageTransitionActive; }
        set { _stageTransitionActive = value; }
    }

    public bool TimeShiftActive
    {
        get { return _timeShiftActive; }
        set { _timeShiftActive = value; }
    }

    public bool EchoPowerActive
    {
        get { return _echoPowerActive; }
        set { _echoPowerActive = value; }
    }

    public ControlOverGameInitPower InitPower
    {
        get { return _initPower; }
        set { _initPower = value; }
    }

    public bool UseInputClicksInStageActive
    {
        get { return _useInputClicksInStageActive; }
        set { _useInputClicksInStageActive = value; }
    }

    public bool ManipulateCameraActive
    {
        get { return _manipulateCameraActive; }
        set { _manipulateCameraActive = value; }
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

    #region GENERAL_ENUMS
    #endregion

    #region BASE_METHODS
    public override string GetHelpString()
    {
        return
        "Description: Nastavuje vsetky spekty kontroly hraca nad hrou. Bude sa vyuzvat pri animaciach a vtedy ked hrac nema mat/obmedzene kontrolu nad hrou. Opatrne aby si sa nedostal do DEADLOCKU" +
        "\n\n" +
        "Params: SlefExplanatory " +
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

        // The power change happens before the control flags are written; each call passes false as
        // its second argument.
        switch (this.InitPower)
        {
            case ControlOverGameInitPower.NoChange:
                //nic sa ne动e
                break;
            case ControlOverGameInitPower.NoPowerActive:
                MonoSingleton<PlayerPowersManager>.Instance.ChangePower(PlayerPowersEnum.NoneActivated,false);
                break;
            case ControlOverGameInitPower.EchoActive:
                MonoSingleton<PlayerPowersManager>.Instance.ChangePower(PlayerPowersEnum.EchoWaves,false);
                break;
            case ControlOverGameInitPower.TimeShiftAnomalyActive:
                MonoSingleton<PlayerPowersManager>.Instance.ChangePower(PlayerPowersEnum.TimeShiftAnomalyPhase,false);
                break;
        }

        MonoSingleton<InputActionManager>.Instance.CanManipulateActionObject = 
            ActionObjectManipulationActive;
        MonoSingleton<InventoryManager>.Instance.CanShowAndUseItem = 
            UseAndShowItemsActive;
        MonoSingleton<StageManager>.Instance.CanTransitionStage = 
            StageTransitionActive;
        MonoSingleton<StageManager>.Instance.CanUseInputClicksInStage = 
            UseInputClicksInStageActive;
        // These are the power-button flags, which are separate from the CanUseEchoWaves and
        // CanUseTimeShift permissions that AvailablePowersLogicNode sets.
        MonoSingleton<PlayerPowersManager>.Instance.TimeShiftPowerButtonActive = 
            TimeShiftActive;
        MonoSingleton<PlayerPowersManager>.Instance.EchoWavesPowerButtonActive = 
            EchoPowerActive;
        MonoSingleton<InputActionManager>.Instance.CanManipulteCamera =
            ManipulateCameraActive;
        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        ControlOverGameLogicNode copyOfThis = ScriptableObject.CreateInstance<ControlOverGameLogicNode>();
        // The copy references the original's transition list rather than a new one.
        copyOfThis._slotOut1 = this.SlotOut1;

        // Every serialized field is copied, including InitPower and the camera switch, so the copy
        // applies exactly the same control state.
        copyOfThis._echoPowerActive = this.EchoPowerActive;
        copyOfThis._timeShiftActive = this.TimeShiftActive;
        copyOfThis._stageTransitionActive = this.StageTransitionActive;
        copyOfThis._useInputClicksInStageActive = this.UseInputClicksInStageActive;
        copyOfThis._useAndShowItemsActive = this.UseAndShowItemsActive;
        copyOfThis._actionObjectManipulationActive = this.ActionObjectManipulationActive;
        copyOfThis._initPower = this.InitPower;
        copyOfThis._manipulateCameraActive = this.ManipulateCameraActive;
        copyOfThis.GameControllingFlags = this.GameControllingFlags;
        return copyOfThis;
    }


    #endregion
}
