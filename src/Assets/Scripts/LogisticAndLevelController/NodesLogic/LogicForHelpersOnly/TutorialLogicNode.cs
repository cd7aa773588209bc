/*
 * Shows or hides tutorial text through TutorialManager when the node finishes, then leaves through
 * S1. Operation chooses the action, and TutorialItem supplies the localisation key that Show uses.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialLogicNode : BaseGUILogicNode
{
	#region Properties

	#region Input

	public override bool SlotIn1 { get { return true; } }

	#endregion

	#region Output
	[SerializeField]
	List<LogicTransition> _slotOut1 = new List<LogicTransition>();
	public override List<LogicTransition> SlotOut1 { get { return this._slotOut1; } }

    /// <summary>
    /// Selects the call made at finish; a value other than Show or Hide causes no call.
    /// </summary>
    [SerializeField]
    TutorialOperationEnum _operation;
    public TutorialOperationEnum Operation
    {
        get
        {
            return _operation;
        }

        set
        {
            _operation = value;
        }
    }

    /// <summary>
    /// Passed to showText only. Hide does not use it.
    /// </summary>
    [SerializeField]
    LocalisationKey _tutorialItem;
    public LocalisationKey TutorialItem
    {
        get
        {
            return _tutorialItem;
        }

        set
        {
            _tutorialItem = value;
        }
    }

    #endregion

    #endregion

    #region Initialization

    #endregion

    #region Public methods    
    public override string GetHelpString()
	{
		return "Description: Vykona tutorial operaciu." +
				"\n\nParams: Typ operacie." +
			"\n\nIn: Iba I1" +
			"\n\nOut: Vzdy O1" +
			"\n\nDuration: 0" +
			"\n\n";
	}
	/// <summary>
	/// The tutorial call comes after the base finish, and the result is S1 in every case.
	/// </summary>
	public override NodeSlotEnum NodeExecutionFinish()
	{
		base.NodeExecutionFinish();

        // Show calls showText(TutorialItem), Hide calls hideText(), and any other enum value falls
        // through with no effect.
        switch (Operation)
        {
            case TutorialOperationEnum.Show:
                MonoSingleton<TutorialManager>.Instance.showText(TutorialItem);
                    break;
            case TutorialOperationEnum.Hide:
                MonoSingleton<TutorialManager>.Instance.hideText();
                break;
        }

		return NodeSlotEnum.S1;
	}
	public override BaseLogicNode MakeCopyOfLogicNode()
	{
		TutorialLogicNode newInstance = TutorialLogicNode.CreateInstance<TutorialLogicNode>();
		newInstance._slotOut1 = SlotOut1;
        // The copy takes the operation and the key along with the shared transition list.
        newInstance._operation = Operation;
        newInstance._tutorialItem = TutorialItem;
        newInstance.GameControllingFlags = GameControllingFlags;
        return newInstance;
	}
	#endregion
}
