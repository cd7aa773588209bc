/*
 * Drives a puzzle in which two knobs move a set of rider animations, while a linear selector
 * decides how fast and in which direction each rider responds. Each drag is routed to whichever of
 * the three sub-animators matches the dragged object. Each knob reports its movement through
 * events. Every delta is scaled and sent to all riders, and each rider looks up its speed against
 * the selector's current phase. When a knob stops moving, the end condition is checked; it needs
 * every rider inside its correct phase range.
 */
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class CH2_ObscuraInteriorLight_MG_SpeedInPhaseDesc
{
	public PhaseInfo InThisPhase;
	public float SpeedWhenRightKnob;
	public float SpeedWhenLeftKnob;
}

[System.Serializable]
public class CH2_ObscuraInteriorLight_MG_RiderDesc
{
	public Animator RidersAnimator;
	public string StateName;
	public PhaseInfo CorrectSolution;
	public List<CH2_ObscuraInteriorLight_MG_SpeedInPhaseDesc> PhaseSpeeds = new List<CH2_ObscuraInteriorLight_MG_SpeedInPhaseDesc>();
	/// <summary>
	/// Normalized animation time of the rider, kept within 0 to 1.
	/// </summary>
	public float CurrentPhase = 0.5f;

	public bool InCorrectPosition() { return PhaseInfo.IsInPhaseRange(CurrentPhase, CorrectSolution); }

	/// <summary>
	/// The first row whose range contains the selector phase wins, so overlapping rows resolve by
	/// list order; with no matching row the speed is 0 and the rider stays still.
	/// </summary>
	private float FindPhaseSpeed(float selectorPhase, bool rightKnob)
	{
		for (int a = 0; a < PhaseSpeeds.Count; a++)
		{
			if (PhaseInfo.IsInPhaseRange(selectorPhase, PhaseSpeeds[a].InThisPhase))
			{
				return rightKnob ? PhaseSpeeds[a].SpeedWhenRightKnob : PhaseSpeeds[a].SpeedWhenLeftKnob;
			}
		}

		return 0f;
	}

	/// <summary>
	/// The phase grows by delta times speed times frame time and is clamped. The state is then
	/// shown frozen at that normalized time on layer 0. Example: delta 0.5, speed 2 and frame time
	/// 0.02 move the phase by 0.02.
	/// </summary>
	public void UpdateRiders(float delta, bool fromRightSidedKnob, float selectorPhase)
	{
		float speedInPhase = FindPhaseSpeed(selectorPhase, fromRightSidedKnob);
		CurrentPhase = Mathf.Clamp01(CurrentPhase + (delta * speedInPhase) * Time.deltaTime);

		if (RidersAnimator != null)
		{
			RidersAnimator.Play(StateName, 0, CurrentPhase);
		}
	}
}

public class CH2_ObscuraInteriorLight_MG_ActionAnimator : Base_MG_ActionAnimator
{
	[SerializeField] private ActionAnimatorTriggerMovableLinear _selectorLinearAnimator;
	[SerializeField] private ActionObject _selectorActionObject;

	[SerializeField] private ActionAnimatorTriggerMovableAngular _knobLeftAnimator;
	[SerializeField] private ActionObject _knobLeftActionObject;

	[SerializeField] private ActionAnimatorTriggerMovableAngular _knobRightAnimator;
	[SerializeField] private ActionObject _knobRightActionObject;

	/// <summary>
	/// The sub-animator receiving the current drag; it is set at drag start and cleared at drag
	/// end.
	/// </summary>
	private ActionAnimatorTriggerMovableSimpleBase CurrentAnimator;

	[SerializeField] private List<CH2_ObscuraInteriorLight_MG_RiderDesc> _riders = new List<CH2_ObscuraInteriorLight_MG_RiderDesc>();

	/// <summary>
	/// Scales raw knob movement before it reaches the riders: a movement of 500 becomes a delta of
	/// 0.5.
	/// </summary>
	[SerializeField] private float _knobTurningConstant = 0.001f;

	public ActionAnimatorTriggerMovableLinear SelectorLinearAnimator { get { return _selectorLinearAnimator; } set { _selectorLinearAnimator = value; } }
	public ActionAnimatorTriggerMovableAngular KnobLeftAnimator { get { return _knobLeftAnimator; } set { _knobLeftAnimator = value; } }
	public ActionAnimatorTriggerMovableAngular KnobRightAnimator { get { return _knobRightAnimator; } set { _knobRightAnimator = value; } }

	public List<CH2_ObscuraInteriorLight_MG_RiderDesc> Riders { get { return _riders; } set { _riders = value; } }

	public ActionObject SelectorActionObject { get { return _selectorActionObject; } set { _selectorActionObject = value; } }
	public ActionObject KnobLeftActionObject { get { return _knobLeftActionObject; } set { _knobLeftActionObject = value; } }
	public ActionObject KnobRightActionObject { get { return _knobRightActionObject; } set { _knobRightActionObject = value; } }

	public float KnobTurningConstant { get { return _knobTurningConstant; } set { _knobTurningConstant = value; } }
	public override void Start()
	{
		base.Start();

		if (KnobLeftAnimator != null)
		{
			KnobLeftAnimator.AnimatorMovementDelta += KnobLeftAnimator_AnimatorMovementDelta;
			KnobLeftAnimator.ObjectTroppedMovingEvent += KnobLeftAnimator_ObjectTroppedMovingEvent;
		}

		if (KnobRightAnimator != null)
		{
			KnobRightAnimator.AnimatorMovementDelta += KnobRightAnimator_AnimatorMovementDelta;
			KnobRightAnimator.ObjectTroppedMovingEvent += KnobRightAnimator_ObjectTroppedMovingEvent;
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		KnobLeftAnimator.AnimatorMovementDelta -= KnobLeftAnimator_AnimatorMovementDelta;
		KnobLeftAnimator.ObjectTroppedMovingEvent -= KnobLeftAnimator_ObjectTroppedMovingEvent;

		KnobRightAnimator.AnimatorMovementDelta -= KnobRightAnimator_AnimatorMovementDelta;
		KnobRightAnimator.ObjectTroppedMovingEvent -= KnobRightAnimator_ObjectTroppedMovingEvent;
	}

	/// <summary>
	/// Only knob stops trigger the end check; moving the selector alone never finishes the game.
	/// </summary>
	private void KnobRightAnimator_ObjectTroppedMovingEvent(ActionAnimatorTriggerBase animatorLinerar)
	{
		CheckEndMG();
	}

	private void KnobLeftAnimator_ObjectTroppedMovingEvent(ActionAnimatorTriggerBase animatorLinerar)
	{
		CheckEndMG();
	}

	private void KnobRightAnimator_AnimatorMovementDelta(float movementDelta)
	{
		for (int a = 0; a < Riders.Count; a++)
		{
			Riders[a].UpdateRiders(movementDelta * KnobTurningConstant, true, SelectorLinearAnimator.CurrentPhase);
		}
	}

	/// <summary>
	/// The left knob's delta is negated, so equal motion on the two knobs pushes riders in opposite
	/// directions before each rider's left-knob speed is applied.
	/// </summary>
	private void KnobLeftAnimator_AnimatorMovementDelta(float movementDelta)
	{
		for (int a = 0; a < Riders.Count; a++)
		{
			Riders[a].UpdateRiders(-movementDelta * KnobTurningConstant, false, SelectorLinearAnimator.CurrentPhase);
		}
	}

	/// <summary>
	/// An object that matches none of the three leaves CurrentAnimator as it was, which is null
	/// after any finished drag.
	/// </summary>
	public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
	{
		AnimatedActionObject = from;

		base.InitActionAnimation(firstPointOnInputPlane, from);

		if (from == SelectorActionObject)
		{
			CurrentAnimator = SelectorLinearAnimator;
		}
		else if (from == KnobLeftActionObject)
		{
			CurrentAnimator = KnobLeftAnimator;
		}
		else if (from == KnobRightActionObject)
		{
			CurrentAnimator = KnobRightAnimator;
		}

		if (CurrentAnimator != null)
		{
			CurrentAnimator.InitActionAnimation(firstPointOnInputPlane, from);
		}
	}

	public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
	{
		base.UpdateActionAnimation(newInputPlanePoint, from);

		if (CurrentAnimator != null)
		{
			CurrentAnimator.UpdateActionAnimation(newInputPlanePoint, from);
		}
	}

	public override void FinishingActionAnimation(ActionObject from)
	{
		AnimatedActionObject = null;

		base.FinishingActionAnimation(from);

		if (CurrentAnimator != null)
		{
			CurrentAnimator.FinishingActionAnimation(from);
		}

		CurrentAnimator = null;
	}

	/// <summary>
	/// An empty rider list counts as finished.
	/// </summary>
	protected override bool IsMGFinished()
	{
		for (int a = 0; a < Riders.Count; a++)
		{
			if (!Riders[a].InCorrectPosition())
				return false;
		}

		return true;
	}
}
