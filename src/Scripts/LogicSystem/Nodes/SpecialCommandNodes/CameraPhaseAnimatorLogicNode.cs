/*
 * Sends one playback command to the camera's target phase animator, its source phase animator, or
 * both. Nothing happens while the node runs; the whole effect is applied in NodeExecutionFinish.
 * The command enum chooses which animator method is called, and the selection enum chooses which
 * animators receive it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/*
 * Description:       Ovlada Phase animator source/target
 */
public class CameraPhaseAnimatorLogicNode : BaseGUILogicNode
{
	#region Variables
	/// <summary>
	/// Which playback call to make; the switch in NodeExecutionFinish handles Pause, Reset, Start,
	/// Stop and Unpause.
	/// </summary>
	[SerializeField] private CameraPhaseAnimatorCommandEnum _animatorCommand;
	/// <summary>
	/// Which animator receives the command; defaults to the target animator only.
	/// </summary>
	[SerializeField] private CameraPhaseAnimatorEnum _animatorSelect = CameraPhaseAnimatorEnum.TargetAnimator;
	[SerializeField] private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
	#endregion
	
	#region InterfaceImplement
	public override Boolean SlotIn1
	{
		get { return true; }
	}
	public override List<LogicTransition> SlotOut1
	{
		get { return _slotOut1; }
	}

	#endregion

	#region PublicProperties
	public CameraPhaseAnimatorCommandEnum AnimatorCommand
	{
		get
		{
			return _animatorCommand;
		}
		set
		{
			_animatorCommand = value;
		}
	}
	public CameraPhaseAnimatorEnum AnimatorSelect
	{
		get
		{
			return _animatorSelect;
		}
		set
		{
			_animatorSelect = value;
		}
	}
	#endregion

	#region logic
	public override string GetHelpString()
	{
		return "Description: Animatory sa staraju o animovanie kamera Source/Target ked su na krivkach.\n\n"+
				"Params:\n" +
				"->1.Vyber Targetu/Sourcu/Both\n" +
				"->2.Vyber Commandu.\n\n" +
				"In: Iba I1\n\n" +
				"Out: Vzdy O1\n\n" +
				"Duration: 0\n\n";
	}
	

	/// <summary>
	/// The command runs at finish instead of start, so it takes effect when the node hands control
	/// to its output.
	/// </summary>
	public override NodeSlotEnum NodeExecutionFinish()
	{
		base.NodeExecutionFinish();

		// Each case follows the same pattern: Target and Both reach the target animator, then
		// Source and Both reach the source animator, so with Both the target animator always
		// receives the call first.
		switch (AnimatorCommand)
		{
			case CameraPhaseAnimatorCommandEnum.Pause:
				// The first statement under this if has no braces, so only that single call
				// depends on the condition.
				if(AnimatorSelect == CameraPhaseAnimatorEnum.TargetAnimator || AnimatorSelect == CameraPhaseAnimatorEnum.BothAnimators)
				MonoSingleton<CameraManager>.Instance.TargetPhaseAnimationAnimator.PauseAnimation();

				if (AnimatorSelect == CameraPhaseAnimatorEnum.SourceAnimator || AnimatorSelect == CameraPhaseAnimatorEnum.BothAnimators)
					MonoSingleton<CameraManager>.Instance.SourcePhaseAnimationAnimator.PauseAnimation();
				break;
			case CameraPhaseAnimatorCommandEnum.Reset:
				if (AnimatorSelect == CameraPhaseAnimatorEnum.TargetAnimator || AnimatorSelect == CameraPhaseAnimatorEnum.BothAnimators)
					MonoSingleton<CameraManager>.Instance.TargetPhaseAnimationAnimator.ResetAnimation();

				if (AnimatorSelect == CameraPhaseAnimatorEnum.SourceAnimator || AnimatorSelect == CameraPhaseAnimatorEnum.BothAnimators)
					MonoSingleton<CameraManager>.Instance.SourcePhaseAnimationAnimator.ResetAnimation();
				break;
			case CameraPhaseAnimatorCommandEnum.Start:
				if (AnimatorSelect == CameraPhaseAnimatorEnum.TargetAnimator || AnimatorSelect == CameraPhaseAnimatorEnum.BothAnimators)
					MonoSingleton<CameraManager>.Instance.TargetPhaseAnimationAnimator.StartAnimation();

				if (AnimatorSelect == CameraPhaseAnimatorEnum.SourceAnimator || AnimatorSelect == CameraPhaseAnimatorEnum.BothAnimators)
					MonoSingleton<CameraManager>.Instance.SourcePhaseAnimationAnimator.StartAnimation();
				break;
			case CameraPhaseAnimatorCommandEnum.Stop:
				if (AnimatorSelect == CameraPhaseAnimatorEnum.TargetAnimator || AnimatorSelect == CameraPhaseAnimatorEnum.BothAnimators)
					MonoSingleton<CameraManager>.Instance.TargetPhaseAnimationAnimator.StopAnimation();

				if (AnimatorSelect == CameraPhaseAnimatorEnum.SourceAnimator || AnimatorSelect == CameraPhaseAnimatorEnum.BothAnimators)
					MonoSingleton<CameraManager>.Instance.SourcePhaseAnimationAnimator.StopAnimation();
				break;
			case CameraPhaseAnimatorCommandEnum.Unpause:
				if (AnimatorSelect == CameraPhaseAnimatorEnum.TargetAnimator || AnimatorSelect == CameraPhaseAnimatorEnum.BothAnimators)
					MonoSingleton<CameraManager>.Instance.TargetPhaseAnimationAnimator.UnPauseAnimation();

				if (AnimatorSelect == CameraPhaseAnimatorEnum.SourceAnimator || AnimatorSelect == CameraPhaseAnimatorEnum.BothAnimators)
					MonoSingleton<CameraManager>.Instance.SourcePhaseAnimationAnimator.UnPauseAnimation();
				break;
			// Command values not listed above do nothing, and the node still leaves through S1.
			default:
				break;
		}

		return NodeSlotEnum.S1; ;
	}

	public override BaseLogicNode MakeCopyOfLogicNode()
	{
		var newLogicNode = ScriptableObject.CreateInstance<CameraPhaseAnimatorLogicNode>();

		newLogicNode._slotOut1 = this.SlotOut1;
		newLogicNode._animatorCommand = this.AnimatorCommand;
		// Goes through the property setter, which stores the value without changes, so the result
		// matches a direct field copy.
		newLogicNode.AnimatorSelect = this.AnimatorSelect;
		newLogicNode.GameControllingFlags = this.GameControllingFlags;
		return newLogicNode;
	}
	#endregion
}
