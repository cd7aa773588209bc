/*
 * When the node finishes, it writes a configurable text to the game's logging system and always
 * continues through S1. A per-node switch chooses between the bug-report log and the ordinary
 * debug log. The text is "DebugText" until it is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugTextLogicNode : BaseGUILogicNode
{
	/// <summary>
	/// Picks the route in NodeExecutionFinish: true sends the text to the bug report, false sends
	/// it to the plain log.
	/// </summary>
	[SerializeField]
	private bool  _reportToBugReport;
		
	[SerializeField]
	private string _debugText = "DebugText";

	[SerializeField]
	private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

	public string DebugText 
	{
		get { return _debugText; } 
		set { _debugText = value;}
	}

	public override bool SlotIn1 
	{ 
		get {return true;}
	}

   	public override List<LogicTransition> SlotOut1 
   	{ 
   		get{return _slotOut1;}
   	}

    public override string GetHelpString()
    {
        return "Description: Vypise do konzoly debug text.\n\n" +
               "Params: Text na vypisanie.\n\n" +
               "In: Iba I1\n\n" +
               "Out: Vzdy O1\n\n" +
               "Duration: 0\n\n";
    }

    public bool ReportToBugReport
    {
        get { return _reportToBugReport; }
        set { _reportToBugReport = value; }
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        if (ReportToBugReport)
        {
            Logging.LogBugReport(DebugText, LoggingTagsEnum.LOGICNODE, LoggingPriorityEnum.DEBUG);
        }
        else
        {
            // The plain route tags the entry DEBUG, while the bug-report route tags it LOGICNODE;
            // both use DEBUG priority.
            Logging.Log(DebugText, LoggingTagsEnum.DEBUG, LoggingPriorityEnum.DEBUG, LoggingColorsEnum.DEFAULT, 11);
        }

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        DebugTextLogicNode node = ScriptableObject.CreateInstance<DebugTextLogicNode>();
        node._debugText = DebugText;
        // The copy shares this node's transition list object instead of getting a clone.
        node._slotOut1 = SlotOut1;

        node.GameControllingFlags = GameControllingFlags;

        node._reportToBugReport = ReportToBugReport;

        return node;
    }
}
