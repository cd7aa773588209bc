using UnityEngine;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class AnyPhaseEvalOnAnimatorLogicNode : BaseGUILogicNode
{
	[SerializeField] private ObjectID _animatorID;
	[SerializeField] private PhaseInfoListForLogicNode _evalPhaseInfo;
	[SerializeField] private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
	[SerializeField] private List<LogicTransition> _slotOut2 = new List<LogicTransition>();
	

	public override bool SlotIn1
	{
		get
		{
			return true;
		}
	}
	
	public ObjectID AnimatorID
	{
		get { return _animatorID; }
		set { _animatorID = value; }
	}

	public PhaseInfoListForLogicNode EvalPhaseInfos
	{
		get { return _evalPhaseInfo; }
		set { _evalPhaseInfo = value; }
	}

	public override List<LogicTransition> SlotOut1
	{
		get
		{
			return _slotOut1;
		}
	}

	public override List<LogicTransition> SlotOut2
	{
		get
		{
			return _slotOut2;
		}
	}

	public override string GetHelpString()
	{
		return
			"Description: Skontroluje ci animator je v hocitktorej phaseInfo .\n\n" +
				"Params: ID Simple Animatora (0-1 Current state) , phaseInfos\n\n" +
				"In: Iba I1\n\n" +
				"Out: True O1 (ak je v hociktorej phase info)  inak O2\n\n" +
				"Duration: 0\n\n";
	}

	public override NodeSlotEnum NodeExecutionFinish()
	{
		base.NodeExecutionFinish();

		if (AnimatorID == null)
			return NodeSlotEnum.S2;

		IdentifiableComponent component = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(AnimatorID);
		if (component == null)
			return NodeSlotEnum.S2;
		ActionAnimatorTriggerMovableSimpleBase animator = component.GetComponent<ActionAnimatorTriggerMovableSimpleBase>();
		if (animator == null)
			return NodeSlotEnum.S2;
		
		if(EvalPhaseInfos == null)
			return NodeSlotEnum.S2;
		
		for(int i = 0; i < EvalPhaseInfos.List.Count; i++)
		{
			if (PhaseInfo.IsInPhaseRange(animator.CurrentPhase, EvalPhaseInfos.List[i]))
				return NodeSlotEnum.S1;
		}
		
		return NodeSlotEnum.S2;
	}

	public override BaseLogicNode MakeCopyOfLogicNode()
	{
		AnyPhaseEvalOnAnimatorLogicNode copy = ScriptableObject.CreateInstance<AnyPhaseEvalOnAnimatorLogicNode>();
		
		copy._slotOut1 = SlotOut1;
		copy._slotOut2 = SlotOut2;
		copy._animatorID = AnimatorID;
		copy._evalPhaseInfo = EvalPhaseInfos;
		
		copy.GameControllingFlags = GameControllingFlags;
		
		return copy;
	}
}
