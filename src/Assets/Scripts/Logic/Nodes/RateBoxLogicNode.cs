using UnityEngine;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class RateBoxLogicNode : BaseGUILogicNode
{
	[SerializeField] private RateBoxOperationEnum _operation;
	public enum RateBoxOperationEnum
	{
		ShowRateBox,
	}
	
	[SerializeField]
	private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

	public RateBoxOperationEnum Operation
	{
		get { return _operation; }
		set { _operation = value; }
	}
	
	public override bool SlotIn1
	{
		get
		{
			return true;
		}
	}

	public override List<LogicTransition> SlotOut1
	{
		get
		{
			return _slotOut1;
		}
	}

	public override string GetHelpString()
	{
		return
			"Description: Spusti ingame show rateboxu.\n\n" +
				"Params: Text na vypisanie.\n\n" +
				"In: Iba I1\n\n" +
				"Out: Vzdy O1\n\n" +
				"Duration: 0\n\n";
	}

	public override NodeSlotEnum NodeExecutionFinish()
	{
		base.NodeExecutionFinish();
		switch (_operation)
		{
			case RateBoxOperationEnum.ShowRateBox:
				PaperPlaneTools.RateBox.Instance.Show(PaperPlaneTools.RateBox.ShowType.InGame);
				break;
		}
		return NodeSlotEnum.S1;
	}

	public override BaseLogicNode MakeCopyOfLogicNode()
	{
		RateBoxLogicNode copy = UnityEngine.ScriptableObject.CreateInstance<RateBoxLogicNode>();
		
		copy._slotOut1 = SlotOut1;
		copy._operation = Operation;
		
		copy.GameControllingFlags = GameControllingFlags;
		
		return copy;
	}
}
