/*
 * Bit flags, so several can be combined in one value. They fall into two groups. ExecuteStart and
 * the S_ flags use 1 to 2048. ExecuteEnd and the E_ flags use 4096 to 8388608. Each E_ flag equals
 * its S_ counterpart times 4096. For example, S_Pow_NoChange 2 × 4096 = E_Pow_NoChange 8192.
 */
using System;

[Flags]
public enum GameControlingFlagsEnum
{
    ExecuteStart = 1,
    S_Pow_NoChange = 2,
    S_Pow_NoPowerActive = 4,
    S_Pow_EchoActive = 8,
    S_Pow_TimeShiftAnomalyActive = 16,
    S_EchoPowerActive = 32,
    S_timeShiftActive = 64,
    S_stageTransitionActive = 128,
    S_useAndShowItemsActive = 256,
    S_actionObjectManipulationActive = 512,
    S_useInputClicksInStageActive = 1024,
    S_manipulateCameraActive = 2048,
    ExecuteEnd = 4096,
    E_Pow_NoChange = 8192,
    E_Pow_NoPowerActive = 16384,
    E_Pow_EchoActive = 32768,
    E_Pow_TimeShiftAnomalyActive = 65536,
    E_EchoPowerActive = 131072,
    E_timeShiftActive = 262144,
    E_stageTransitionActive = 524288,
    E_useAndShowItemsActive = 1048576,
    E_actionObjectManipulationActive = 2097152,
    E_useInputClicksInStageActive = 4194304,
    E_manipulateCamerActive = 8388608,
}
