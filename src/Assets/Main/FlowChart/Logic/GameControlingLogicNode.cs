/*
 * Adds to a flowchart node a serialized bit set that decides how the player's controls change when
 * a timed node starts and when it ends. At start and at finish, the node acts only if its duration
 * is nonzero and the matching Execute bit is set. It then decodes a power choice and seven on/off
 * permissions from the start (S_) or end (E_) bits and writes them to the power, stage, inventory
 * and input singletons. UpdateGameControlFlags encodes the same values into the bits,
 * GetGameControlFlags decodes them back out, and ControlGameText summarizes the two Execute bits.
 * Every read and write goes through IsSetGameControllingFlag and SetBitOnControllingFlag.
 */
using UnityEngine;
using System;

[Serializable]
public abstract class GameControlingLogicNode : BaseLogicNode {

    /// <summary>
    /// Default: both Execute bits are set. At start only echo, time shift and camera are enabled,
    /// while stage transition, items, object manipulation and clicks are disabled. At end all seven
    /// are enabled. No S_Pow or E_Pow bit is listed, so both power choices fall through to
    /// NoChange.
    /// </summary>
    [SerializeField]
    private GameControlingFlagsEnum _gameControllingFlags = GameControlingFlagsEnum.ExecuteStart |
        GameControlingFlagsEnum.S_EchoPowerActive | GameControlingFlagsEnum.S_timeShiftActive | GameControlingFlagsEnum.S_manipulateCameraActive |
        GameControlingFlagsEnum.ExecuteEnd | GameControlingFlagsEnum.E_EchoPowerActive | GameControlingFlagsEnum.E_timeShiftActive |
        GameControlingFlagsEnum.E_stageTransitionActive | GameControlingFlagsEnum.E_useAndShowItemsActive |
        GameControlingFlagsEnum.E_actionObjectManipulationActive | GameControlingFlagsEnum.E_useInputClicksInStageActive |
        GameControlingFlagsEnum.E_manipulateCamerActive;

    /// <summary>
    /// Single backing store for all flags; SetBitOnControllingFlag writes through this setter.
    /// </summary>
    protected GameControlingFlagsEnum GameControllingFlags {
        get
        {
            return _gameControllingFlags;
        }
        set
        {
            _gameControllingFlags = value;
        }
    }

    /// <summary>
    /// The base call runs first. After that, game control is applied only for timed nodes, so a
    /// node with NodeDuration 0 leaves every control untouched even when ExecuteStart is set.
    /// </summary>
    public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic) {

        base.NodeExecutionStart(timeStart, signalINFlags, logic);

        if(NodeDuration != 0 && IsSetGameControllingFlag(GameControlingFlagsEnum.ExecuteStart)) {

            // Power bits are tested in fixed priority NoChange, NoPowerActive, EchoActive,
            // TimeShiftAnomalyActive. If several are set the first wins, and if none is set the
            // result is NoChange.
            ControlOverGameInitPower initPower = ControlOverGameInitPower.NoChange;

            if(IsSetGameControllingFlag(GameControlingFlagsEnum.S_Pow_NoChange)) {
                initPower = ControlOverGameInitPower.NoChange;
            }
            else if(IsSetGameControllingFlag(GameControlingFlagsEnum.S_Pow_NoPowerActive)) {
                initPower = ControlOverGameInitPower.NoPowerActive;
            }
            else if(IsSetGameControllingFlag(GameControlingFlagsEnum.S_Pow_EchoActive)) {
                initPower = ControlOverGameInitPower.EchoActive;
            }
            else if(IsSetGameControllingFlag(GameControlingFlagsEnum.S_Pow_TimeShiftAnomalyActive)) {
                initPower = ControlOverGameInitPower.TimeShiftAnomalyActive;
            }
            else {
                initPower = ControlOverGameInitPower.NoChange;
            }

            // All seven permissions are written every time, so a cleared S_ bit actively disables
            // that control rather than leaving it as it was.
            SetGameControl(
                initPower,
                IsSetGameControllingFlag(GameControlingFlagsEnum.S_EchoPowerActive), 
                IsSetGameControllingFlag(GameControlingFlagsEnum.S_timeShiftActive), 
                IsSetGameControllingFlag(GameControlingFlagsEnum.S_stageTransitionActive),
                IsSetGameControllingFlag(GameControlingFlagsEnum.S_useAndShowItemsActive), 
                IsSetGameControllingFlag(GameControlingFlagsEnum.S_actionObjectManipulationActive),
                IsSetGameControllingFlag(GameControlingFlagsEnum.S_useInputClicksInStageActive),
                IsSetGameControllingFlag(GameControlingFlagsEnum.S_manipulateCameraActive)
                );
        }
    }

    /// <summary>
    /// Mirrors the start logic with the E_ bits and runs before the base finish. It returns the
    /// base result, which in BaseLogicNode is None, so a subclass needing an outgoing slot must
    /// supply its own.
    /// </summary>
    public override NodeSlotEnum NodeExecutionFinish() {
        if(NodeDuration != 0 && IsSetGameControllingFlag(GameControlingFlagsEnum.ExecuteEnd)) {

            ControlOverGameInitPower initPower = ControlOverGameInitPower.NoChange;

            // Same priority order as at start; with no E_Pow bit set the power is left unchanged.
            if(IsSetGameControllingFlag(GameControlingFlagsEnum.E_Pow_NoChange)) {
                initPower = ControlOverGameInitPower.NoChange;
            }
            else if(IsSetGameControllingFlag(GameControlingFlagsEnum.E_Pow_NoPowerActive)) {
                initPower = ControlOverGameInitPower.NoPowerActive;
            }
            else if(IsSetGameControllingFlag(GameControlingFlagsEnum.E_Pow_EchoActive)) {
                initPower = ControlOverGameInitPower.EchoActive;
            }
            else if(IsSetGameControllingFlag(GameControlingFlagsEnum.E_Pow_TimeShiftAnomalyActive)) {
                initPower = ControlOverGameInitPower.TimeShiftAnomalyActive;
            }
            else {
                initPower = ControlOverGameInitPower.NoChange;
            }

            // As at start, each E_ bit sets or clears its control outright.
            SetGameControl(
                initPower,
                IsSetGameControllingFlag(GameControlingFlagsEnum.E_EchoPowerActive),
                IsSetGameControllingFlag(GameControlingFlagsEnum.E_timeShiftActive),
                IsSetGameControllingFlag(GameControlingFlagsEnum.E_stageTransitionActive),
                IsSetGameControllingFlag(GameControlingFlagsEnum.E_useAndShowItemsActive),
                IsSetGameControllingFlag(GameControlingFlagsEnum.E_actionObjectManipulationActive),
                IsSetGameControllingFlag(GameControlingFlagsEnum.E_useInputClicksInStageActive),
                IsSetGameControllingFlag(GameControlingFlagsEnum.E_manipulateCamerActive)
                );
        }

        return base.NodeExecutionFinish();
    }

    /// <summary>
    /// Applies one side's decoded settings. The power is switched only for a value other than
    /// NoChange, while the seven permission assignments always run regardless of the power choice.
    /// </summary>
    private void SetGameControl(
        ControlOverGameInitPower powerToSet,
        bool EchoPowerActive,
        bool TimeShiftActive,
        bool StageTransitionActive,
        bool UseAndShowItemsActive,
        bool ActionObjectManipulationActive,
        bool UseInputClicksInStageActive,
        bool ManipulateCameraActive
        ) {

        //NoChange
        switch(powerToSet) {
            // NoChange keeps whatever power the player currently has.
            case ControlOverGameInitPower.NoChange:
                break;
            case ControlOverGameInitPower.NoPowerActive:
                MonoSingleton<PlayerPowersManager>.Instance.ChangePower(PlayerPowersEnum.NoneActivated, false);
                break;
            case ControlOverGameInitPower.EchoActive:
                MonoSingleton<PlayerPowersManager>.Instance.ChangePower(PlayerPowersEnum.EchoWaves, false);
                break;
            case ControlOverGameInitPower.TimeShiftAnomalyActive:
                MonoSingleton<PlayerPowersManager>.Instance.ChangePower(PlayerPowersEnum.TimeShiftAnomalyPhase, false);
                break;
        }

        // Stage and input managers each receive two of these flags; the order of these assignments
        // carries no dependency.
        MonoSingleton<PlayerPowersManager>.Instance.EchoWavesPowerButtonActive = EchoPowerActive;
        MonoSingleton<PlayerPowersManager>.Instance.TimeShiftPowerButtonActive = TimeShiftActive;
        MonoSingleton<StageManager>.Instance.CanTransitionStage = StageTransitionActive;
        MonoSingleton<InventoryManager>.Instance.CanShowAndUseItem = UseAndShowItemsActive;
        MonoSingleton<InputActionManager>.Instance.CanManipulateActionObject = ActionObjectManipulationActive;
        MonoSingleton<StageManager>.Instance.CanUseInputClicksInStage = UseInputClicksInStageActive;
        MonoSingleton<InputActionManager>.Instance.CanManipulteCamera = ManipulateCameraActive;

    }

    /// <summary>
    /// Encodes both sides into the bit set. The camera flags for start and end come last in the
    /// parameter list rather than inside their groups, so callers must match this exact order.
    /// </summary>
    public void UpdateGameControlFlags(
        bool executeStart,
        ControlOverGameInitPower s_InitPower,
        bool s_EchoPowerActive,
        bool s_TimeShiftActive,
        bool s_StageTransitionActive,
        bool s_UseAndShowItemsActive,
        bool s_ActionObjectManipulationActive,
        bool s_UseInputClicksInStageActive,

        bool executeEnd,
        ControlOverGameInitPower e_InitPower,
        bool e_EchoPowerActive,
        bool e_TimeShiftActive,
        bool e_StageTransitionActive,
        bool e_UseAndShowItemsActive,
        bool e_ActionObjectManipulationActive,
        bool e_UseInputClicksInStageActive,
        bool s_manipulateCameraActive,
        bool e_manipulateCameraActive
        ) {

        // All eight power bits are cleared first because decoding is first-match. A leftover
        // NoChange bit would otherwise hide a newly chosen power.
        SetBitOnControllingFlag(GameControlingFlagsEnum.S_Pow_NoChange | GameControlingFlagsEnum.S_Pow_NoPowerActive |
            GameControlingFlagsEnum.S_Pow_EchoActive | GameControlingFlagsEnum.S_Pow_TimeShiftAnomalyActive, false);
        SetBitOnControllingFlag(GameControlingFlagsEnum.E_Pow_NoChange | GameControlingFlagsEnum.E_Pow_NoPowerActive |
            GameControlingFlagsEnum.E_Pow_EchoActive | GameControlingFlagsEnum.E_Pow_TimeShiftAnomalyActive, false);

        // ExecuteStart is set or cleared to match the argument, so false switches start control
        // off.
        SetBitOnControllingFlag(GameControlingFlagsEnum.ExecuteStart, executeStart);

        // Exactly one S_Pow bit is set. A value outside the four known cases is stored as
        // NoChange.
        if(s_InitPower == ControlOverGameInitPower.NoChange) {
            SetBitOnControllingFlag(GameControlingFlagsEnum.S_Pow_NoChange, true);
        }
        else if(s_InitPower == ControlOverGameInitPower.NoPowerActive) {
            SetBitOnControllingFlag(GameControlingFlagsEnum.S_Pow_NoPowerActive, true);
        }
        else if(s_InitPower == ControlOverGameInitPower.EchoActive) {
            SetBitOnControllingFlag(GameControlingFlagsEnum.S_Pow_EchoActive, true);
        }
        else if(s_InitPower == ControlOverGameInitPower.TimeShiftAnomalyActive) {
            SetBitOnControllingFlag(GameControlingFlagsEnum.S_Pow_TimeShiftAnomalyActive, true);
        }
        else {
            SetBitOnControllingFlag(GameControlingFlagsEnum.S_Pow_NoChange, true);
        }

        SetBitOnControllingFlag(GameControlingFlagsEnum.S_EchoPowerActive, s_EchoPowerActive);
        SetBitOnControllingFlag(GameControlingFlagsEnum.S_timeShiftActive, s_TimeShiftActive);
        SetBitOnControllingFlag(GameControlingFlagsEnum.S_stageTransitionActive, s_StageTransitionActive);
        SetBitOnControllingFlag(GameControlingFlagsEnum.S_useAndShowItemsActive, s_UseAndShowItemsActive);
        SetBitOnControllingFlag(GameControlingFlagsEnum.S_actionObjectManipulationActive, s_ActionObjectManipulationActive);
        SetBitOnControllingFlag(GameControlingFlagsEnum.S_useInputClicksInStageActive, s_UseInputClicksInStageActive);
        SetBitOnControllingFlag(GameControlingFlagsEnum.S_manipulateCameraActive, s_manipulateCameraActive);

        // ExecuteEnd is stored independently of ExecuteStart, so either side can be active alone.
        SetBitOnControllingFlag(GameControlingFlagsEnum.ExecuteEnd, executeEnd);

        // Exactly one E_Pow bit is set here for the four known values.
        if(e_InitPower == ControlOverGameInitPower.NoChange) {
            SetBitOnControllingFlag(GameControlingFlagsEnum.E_Pow_NoChange, true);
        }
        else if(e_InitPower == ControlOverGameInitPower.NoPowerActive) {
            SetBitOnControllingFlag(GameControlingFlagsEnum.E_Pow_NoPowerActive, true);
        }
        else if(e_InitPower == ControlOverGameInitPower.EchoActive) {
            SetBitOnControllingFlag(GameControlingFlagsEnum.E_Pow_EchoActive, true);
        }
        else if(e_InitPower == ControlOverGameInitPower.TimeShiftAnomalyActive) {
            SetBitOnControllingFlag(GameControlingFlagsEnum.E_Pow_TimeShiftAnomalyActive, true);
        }
        else {
            SetBitOnControllingFlag(GameControlingFlagsEnum.S_Pow_NoChange, true);
        }

        SetBitOnControllingFlag(GameControlingFlagsEnum.E_EchoPowerActive, e_EchoPowerActive);
        SetBitOnControllingFlag(GameControlingFlagsEnum.E_timeShiftActive, e_TimeShiftActive);
        SetBitOnControllingFlag(GameControlingFlagsEnum.E_stageTransitionActive, e_StageTransitionActive);
        SetBitOnControllingFlag(GameControlingFlagsEnum.E_useAndShowItemsActive, e_UseAndShowItemsActive);
        SetBitOnControllingFlag(GameControlingFlagsEnum.E_actionObjectManipulationActive, e_ActionObjectManipulationActive);
        SetBitOnControllingFlag(GameControlingFlagsEnum.E_useInputClicksInStageActive, e_UseInputClicksInStageActive);
        SetBitOnControllingFlag(GameControlingFlagsEnum.E_manipulateCamerActive, e_manipulateCameraActive);
    }

    /// <summary>
    /// Inverse of UpdateGameControlFlags with the same parameter order. Powers are decoded with the
    /// same priority the runtime uses, so what this reports is what NodeExecutionStart and
    /// NodeExecutionFinish would apply.
    /// </summary>
    public void GetGameControlFlags(
        out bool executeStart,
        out ControlOverGameInitPower s_InitPower,
        out bool s_EchoPowerActive,
        out bool s_TimeShiftActive,
        out bool s_StageTransitionActive,
        out bool s_UseAndShowItemsActive,
        out bool s_ActionObjectManipulationActive,
        out bool s_UseInputClicksInStageActive,

        out bool executeEnd,
        out ControlOverGameInitPower e_InitPower,
        out bool e_EchoPowerActive,
        out bool e_TimeShiftActive,
        out bool e_StageTransitionActive,
        out bool e_UseAndShowItemsActive,
        out bool e_ActionObjectManipulationActive,
        out bool e_UseInputClicksInStageActive,
        out bool s_manipulateCameraActive,
        out bool e_manipulateCameraActive
        ) {

        // Reports the stored bit even though the runtime also requires a nonzero duration before
        // acting.
        executeStart = IsSetGameControllingFlag(GameControlingFlagsEnum.ExecuteStart);

        if(IsSetGameControllingFlag(GameControlingFlagsEnum.S_Pow_NoChange)) {
            s_InitPower = ControlOverGameInitPower.NoChange;
        }
        else if(IsSetGameControllingFlag(GameControlingFlagsEnum.S_Pow_NoPowerActive)) {
            s_InitPower = ControlOverGameInitPower.NoPowerActive;
        }
        else if(IsSetGameControllingFlag(GameControlingFlagsEnum.S_Pow_EchoActive)) {
            s_InitPower = ControlOverGameInitPower.EchoActive;
        }
        else if(IsSetGameControllingFlag(GameControlingFlagsEnum.S_Pow_TimeShiftAnomalyActive)) {
            s_InitPower = ControlOverGameInitPower.TimeShiftAnomalyActive;
        }
        else {
            s_InitPower = ControlOverGameInitPower.NoChange;
        }

        s_EchoPowerActive = IsSetGameControllingFlag(GameControlingFlagsEnum.S_EchoPowerActive);
        s_TimeShiftActive = IsSetGameControllingFlag(GameControlingFlagsEnum.S_timeShiftActive);
        s_StageTransitionActive = IsSetGameControllingFlag(GameControlingFlagsEnum.S_stageTransitionActive);
        s_UseAndShowItemsActive = IsSetGameControllingFlag(GameControlingFlagsEnum.S_useAndShowItemsActive);
        s_ActionObjectManipulationActive = IsSetGameControllingFlag(GameControlingFlagsEnum.S_actionObjectManipulationActive);
        s_UseInputClicksInStageActive = IsSetGameControllingFlag(GameControlingFlagsEnum.S_useInputClicksInStageActive);
        s_manipulateCameraActive = IsSetGameControllingFlag(GameControlingFlagsEnum.S_manipulateCameraActive);

        // End side decoded the same way as the start side above.
        executeEnd = IsSetGameControllingFlag(GameControlingFlagsEnum.ExecuteEnd);

        if(IsSetGameControllingFlag(GameControlingFlagsEnum.E_Pow_NoChange)) {
            e_InitPower = ControlOverGameInitPower.NoChange;
        }
        else if(IsSetGameControllingFlag(GameControlingFlagsEnum.E_Pow_NoPowerActive)) {
            e_InitPower = ControlOverGameInitPower.NoPowerActive;
        }
        else if(IsSetGameControllingFlag(GameControlingFlagsEnum.E_Pow_EchoActive)) {
            e_InitPower = ControlOverGameInitPower.EchoActive;
        }
        else if(IsSetGameControllingFlag(GameControlingFlagsEnum.E_Pow_TimeShiftAnomalyActive)) {
            e_InitPower = ControlOverGameInitPower.TimeShiftAnomalyActive;
        }
        else {
            e_InitPower = ControlOverGameInitPower.NoChange;
        }

        e_EchoPowerActive = IsSetGameControllingFlag(GameControlingFlagsEnum.E_EchoPowerActive);
        e_TimeShiftActive = IsSetGameControllingFlag(GameControlingFlagsEnum.E_timeShiftActive);
        e_StageTransitionActive = IsSetGameControllingFlag(GameControlingFlagsEnum.E_stageTransitionActive);
        e_UseAndShowItemsActive = IsSetGameControllingFlag(GameControlingFlagsEnum.E_useAndShowItemsActive);
        e_ActionObjectManipulationActive = IsSetGameControllingFlag(GameControlingFlagsEnum.E_actionObjectManipulationActive);
        e_UseInputClicksInStageActive = IsSetGameControllingFlag(GameControlingFlagsEnum.E_useInputClicksInStageActive);
        e_manipulateCameraActive = IsSetGameControllingFlag(GameControlingFlagsEnum.E_manipulateCamerActive);
    }

    /// <summary>
    /// Examples: only ExecuteStart gives "Start CTRL _ ", only ExecuteEnd gives " _ End CTRL", both
    /// give "Start CTRL _ End CTRL", neither gives "No Control".
    /// </summary>
    public string ControlGameText() {

        if(!IsSetGameControllingFlag(GameControlingFlagsEnum.ExecuteStart) && !IsSetGameControllingFlag(GameControlingFlagsEnum.ExecuteEnd)) {
            return "No Control";
        }

        string text = string.Empty;

        text += IsSetGameControllingFlag(GameControlingFlagsEnum.ExecuteStart) ? "Start CTRL" : string.Empty;
        text += " _ ";
        text += IsSetGameControllingFlag(GameControlingFlagsEnum.ExecuteEnd) ? "End CTRL" : string.Empty;

        return text;
    }

    /// <summary>
    /// True only when every bit of checkValue is set, so a combined mask is an all-of test, and a
    /// mask of zero always reports true.
    /// </summary>
    public bool IsSetGameControllingFlag(GameControlingFlagsEnum checkValue) {
        return (GameControllingFlags & checkValue) == checkValue;
    }

    /// <summary>
    /// Sets with OR or clears with AND NOT, so several bits can change in one call. Example: flags
    /// 0101 and mask 0011 become 0111 when setting and 0100 when clearing.
    /// </summary>
    private void SetBitOnControllingFlag(GameControlingFlagsEnum whatToSet, bool val = true) {

        if(val) {
            GameControlingFlagsEnum gf = (GameControlingFlagsEnum)((int)GameControllingFlags | (int)whatToSet);
            GameControllingFlags = (GameControlingFlagsEnum)((int)GameControllingFlags | (int)whatToSet);
            GameControllingFlags = gf;
        }
        else {
            GameControlingFlagsEnum gf = (GameControlingFlagsEnum)((int)GameControllingFlags & ~(int)whatToSet);
            GameControllingFlags = (GameControlingFlagsEnum)((int)GameControllingFlags & ~(int)whatToSet);
            GameControllingFlags = gf;
        }
    }
}
