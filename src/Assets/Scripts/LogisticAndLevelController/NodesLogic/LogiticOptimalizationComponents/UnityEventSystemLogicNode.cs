/*
 * Enables or disables Unity's EventSystem when the node finishes, then leaves through S1. Enable
 * uses EventSystem.current, or falls back to FindObjectOfType when there is no current one.
 * Disable only acts when EventSystem.current exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;


public class UnityEventSystemLogicNode : BaseGUILogicNode
{
    /// <summary>
    /// Selects which branch NodeExecutionFinish takes.
    /// </summary>
    public enum UnityEventSystemOperationEnum
    {
        Enable,
        Disable,
    }
    #region Properties

    #region Input

    public override bool SlotIn1 { get { return true; } }

    #endregion

    #region Output
    [SerializeField]
    List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    public override List<LogicTransition> SlotOut1 { get { return this._slotOut1; } }

    /// <summary>
    /// Defaults to Enable.
    /// </summary>
    [SerializeField]
    UnityEventSystemOperationEnum _operation = UnityEventSystemOperationEnum.Enable;
    public UnityEventSystemOperationEnum Operation {
        get {
            return _operation;
        }

        set {
            _operation = value;
        }
    }
    #endregion

    #endregion

    #region Initialization

    #endregion

    #region Public methods
    public override string GetHelpString()
    {
        return "Description: Nastauje unity event system." +
                "\n\nParams: " +
            "\n\nIn: Iba I1" +
            "\n\nOut: Vzdy O1" +
            "\n\nDuration: 0" +
            "\n\n";
    }
    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        switch (_operation)
        {
            // EventSystem.current is null when no event system is registered as current. In that
            // case a scene search is used, so a disabled one can still be switched back on.
            case UnityEventSystemOperationEnum.Enable:
                    if (UnityEngine.EventSystems.EventSystem.current != null)
                    {                        
                        UnityEngine.EventSystems.EventSystem.current.enabled = true;
                    }
                    else
                    {
                        // FindObjectOfType returns null when nothing is found, and then nothing is
                        // enabled.
                        EventSystem eventSys = FindObjectOfType<EventSystem>();
                        if (eventSys != null)
                            eventSys.enabled = true;
                    }
                break;
            // Disable has no fallback: with no current event system, nothing changes.
            case UnityEventSystemOperationEnum.Disable:
                     if (UnityEngine.EventSystems.EventSystem.current != null)
                        UnityEngine.EventSystems.EventSystem.current.enabled = false;
                break;
        }

        return NodeSlotEnum.S1;
    }
    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        // Copies the operation with the shared transition list.
        UnityEventSystemLogicNode newInstance = UnityEventSystemLogicNode.CreateInstance<UnityEventSystemLogicNode>();
        newInstance._slotOut1 = SlotOut1;
        newInstance._operation = Operation;
        newInstance.GameControllingFlags = GameControllingFlags;
        return newInstance;
    }
    #endregion
}
