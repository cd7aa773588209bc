/*
 * Keeps a logic node waiting until InputManagerAdvanced reports a click-down, then lets it leave
 * through its single output. NodeExecutionStart subscribes to the ClickedDown event. The first
 * click unsubscribes the handler and sets BreakDurationCondition, which drops NodeDuration from
 * 99999 to 0. NodeExecutionFinish clears the flag again and returns S1.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaitingForClickDownLogicNode : BaseGUILogicNode
{
	/// <summary>
	/// Set by the click handler and reset in NodeExecutionFinish; while it is false the node
	/// reports the long waiting duration.
	/// </summary>
	private bool _BreakDurationCondition;
	#region Properties

	#region Input

	public override bool SlotIn1 { get { return true; } }

	#endregion

	#region Output

	#region No point for SlotOut2 and SlotOut3 in this node
	[SerializeField]
	List<LogicTransition> _slotOut1 = new List<LogicTransition>();
	public override List<LogicTransition> SlotOut1 { get { return this._slotOut1; } }
	#endregion

	#region Duration
	/// <summary>
	/// The node reports 99999 seconds while no click has arrived and 0 once the flag is set, so its
	/// length depends on the click rather than on a fixed time.
	/// </summary>
	public override float NodeDuration {
		get {
			if (BreakDurationCondition==true)
				return 0;

			return 99999.0f;
		}
	}
    public bool BreakDurationCondition {
        get {
            return _BreakDurationCondition;
        }

        private set {
            _BreakDurationCondition = value;
        }
    }
    #endregion
    #endregion
    #endregion

    #region Initialization

    #endregion

    #region Public methods
    public override string GetHelpString()
	{
		return "Description: Periodicky kontroluje dokym uhol kamery nebude v stanovenych hraniciach." +
				"\n\nParams: Typ camery angle, Hodnoty ktore hladam." +
			"\n\nIn: Iba I1" +
			"\n\nOut: Vzdy O1 - Ked sa splny podmienka uhla." +
			"\n\nDuration: 99999 [sec]" +
			"\n\n";
	}
	/// <summary>
	/// The base start runs first, and only then is the click handler attached, so a click counts
	/// only from this execution onward.
	/// </summary>
	public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic)
	{
		base.NodeExecutionStart(timeStart, signalINFlags, logic);
		InputManagerAdvanced.Instance.ClickedDown += Instance_ClickedDown;
	}

	/// <summary>
	/// The handler removes itself on the first click, so later clicks don't reach this node until
	/// it is started again.
	/// </summary>
	private void Instance_ClickedDown(InputInfoAdvanced info)
	{
		InputManagerAdvanced.Instance.ClickedDown -= Instance_ClickedDown;
		BreakDurationCondition = true;
	}

	/// <summary>
	/// The flag is cleared before the base finish runs, so the next run of this node waits for a
	/// fresh click with the 99999 duration.
	/// </summary>
	public override NodeSlotEnum NodeExecutionFinish()
	{
		BreakDurationCondition = false;
		base.NodeExecutionFinish();

		return NodeSlotEnum.S1;
	}
	/// <summary>
	/// The copy shares the same transition list object, because List is a reference type. The break
	/// flag is not copied, so the copy starts in the waiting state.
	/// </summary>
	public override BaseLogicNode MakeCopyOfLogicNode()
	{
		WaitingForClickDownLogicNode newInstance = WaitingForClickDownLogicNode.CreateInstance<WaitingForClickDownLogicNode>();
		newInstance._slotOut1 = SlotOut1;
        newInstance.GameControllingFlags = GameControllingFlags;
        return newInstance;
	}
	#endregion

}
