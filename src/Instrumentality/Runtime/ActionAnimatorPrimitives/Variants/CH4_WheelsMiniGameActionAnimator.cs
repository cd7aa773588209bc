/*
 * Turns four draggable wheels into motion of five erbs, and judges the puzzle solved when every
 * erb's phase sits inside its configured PhaseInfo range. Each wheel's angular animator reports
 * rotation deltas. These push its own erb's shaft, lower that erb's phase, and raise a
 * neighbouring erb's phase; wheels 1 and 4 raise the middle erb instead. Every wheel's stop event
 * funnels into one handler that waits until all four wheels have zero angular speed before asking
 * for an end-of-minigame check. The wheel colliders are switched on by MinigameEnter and off again
 * by MinigameExit.
 */
using UnityEngine;

public class CH4_WheelsMiniGameActionAnimator : Base_MG_ActionAnimator
{
	#region fields

	[Header("AObjects")]
	public ActionObject Wheel1ActionObject;
	public ActionObject Wheel2ActionObject;
	public ActionObject Wheel3ActionObject;
	public ActionObject Wheel4ActionObject;
	[Header("AObjects Animators")]
	public ActionAnimatorTriggerMovableAngular Wheel1AngularAnimator;
	public ActionAnimatorTriggerMovableAngular Wheel2AngularAnimator;
	public ActionAnimatorTriggerMovableAngular Wheel3AngularAnimator;
	public ActionAnimatorTriggerMovableAngular Wheel4AngularAnimator;
	[Header("Erbs")]
	public CH4_WheelsErb Erb1;
	public CH4_WheelsErb Erb2;
	public CH4_WheelsErb ErbMiddle;
	public CH4_WheelsErb Erb3;
	public CH4_WheelsErb Erb4;
	[Header("Correct Solution")]
	public PhaseInfo Erb1Correct;
	public PhaseInfo Erb2Correct;
	public PhaseInfo ErbMiddleCorrect;
	public PhaseInfo Erb3Correct;
	public PhaseInfo Erb4Correct;
	[Header("Settings")]
	public float ErbShaftMovementModificator = 1;
	/// <summary>
	/// Scales raw wheel deltas into erb phase change: a wheel delta of 10 with 0.001 moves a phase
	/// by 0.01.
	/// </summary>
	public float ErbPhaseMovementModificator = 0.001f;

	#endregion

	public override void Awake ()
	{
		base.Awake ();

		Wheel1AngularAnimator.AnimatorMovementDelta += Wheel1AngularAnimator_AnimatorMovementDelta;
		Wheel2AngularAnimator.AnimatorMovementDelta += Wheel2AngularAnimator_AnimatorMovementDelta;
		Wheel3AngularAnimator.AnimatorMovementDelta += Wheel3AngularAnimator_AnimatorMovementDelta;
		Wheel4AngularAnimator.AnimatorMovementDelta += Wheel4AngularAnimator_AnimatorMovementDelta;

		Wheel1AngularAnimator.ObjectTroppedMovingEvent += Wheel_StoppedMovingEvent;
		Wheel2AngularAnimator.ObjectTroppedMovingEvent += Wheel_StoppedMovingEvent;
		Wheel3AngularAnimator.ObjectTroppedMovingEvent += Wheel_StoppedMovingEvent;
		Wheel4AngularAnimator.ObjectTroppedMovingEvent += Wheel_StoppedMovingEvent;
	}

	/// <summary>
	/// Shared by all four wheels, so the wheel that just stopped is checked again too; while any
	/// wheel still spins the check is skipped, and the last wheel to stop triggers it, only inside
	/// the minigame.
	/// </summary>
	void Wheel_StoppedMovingEvent (ActionAnimatorTriggerBase animatorLinerar)
	{
		if (Wheel1AngularAnimator.AngularSpeedOfActionObject != 0)
			return;

		if (Wheel2AngularAnimator.AngularSpeedOfActionObject != 0)
			return;

		if (Wheel3AngularAnimator.AngularSpeedOfActionObject != 0)
			return;

		if (Wheel4AngularAnimator.AngularSpeedOfActionObject != 0)
			return;

		if (CurrentlyInMinigame) {
			CheckEndMG ();
		}
	}

	#region erb updating

	/// <summary>
	/// Wheel 1 delta 10 gives Erb1 shaft +10, Erb1 phase -0.01 and ErbMiddle phase about +0.0033,
	/// because the middle erb moves at a third of the rate.
	/// </summary>
	void Wheel1AngularAnimator_AnimatorMovementDelta (float movementDelta)
	{
		Erb1.ShaftUpdate (movementDelta * ErbShaftMovementModificator);
		Erb1.ErbUpdate (ErbPhaseMovementModificator * -movementDelta);
		ErbMiddle.ErbUpdate (ErbPhaseMovementModificator * movementDelta / 3);
	}

	/// <summary>
	/// Wheel 2 lowers its own erb and raises Erb1, so wheels 1 and 2 pull Erb1's phase in opposite
	/// directions.
	/// </summary>
	void Wheel2AngularAnimator_AnimatorMovementDelta (float movementDelta)
	{
		Erb2.ShaftUpdate (movementDelta * ErbShaftMovementModificator);
		Erb1.ErbUpdate (ErbPhaseMovementModificator * movementDelta);
		Erb2.ErbUpdate (ErbPhaseMovementModificator * -movementDelta);
	}

	/// <summary>
	/// Wheel 3 mirrors wheel 2 on the other side: it lowers Erb3 and raises Erb4.
	/// </summary>
	void Wheel3AngularAnimator_AnimatorMovementDelta (float movementDelta)
	{
		Erb3.ShaftUpdate (movementDelta * ErbShaftMovementModificator);
		Erb4.ErbUpdate (ErbPhaseMovementModificator * movementDelta);
		Erb3.ErbUpdate (ErbPhaseMovementModificator * -movementDelta);
	}

	/// <summary>
	/// Only wheels 1 and 4 move the middle erb, each at a third of the phase rate, so it can be set
	/// only by balancing those two wheels.
	/// </summary>
	void Wheel4AngularAnimator_AnimatorMovementDelta (float movementDelta)
	{
		Erb4.ShaftUpdate (movementDelta * ErbShaftMovementModificator);
		Erb4.ErbUpdate (ErbPhaseMovementModificator * -movementDelta);
		ErbMiddle.ErbUpdate (ErbPhaseMovementModificator * movementDelta / 3);
	}

	#endregion

	#region Mechanical actions animations

	/// <summary>
	/// The dragged object is stored before the base setup runs, and FinishingActionAnimation clears
	/// it before the base finishing runs.
	/// </summary>
	public override void InitActionAnimation (Vector3 firstPointOnInputPlane, ActionObject from)
	{
		AnimatedActionObject = from;

		base.InitActionAnimation (firstPointOnInputPlane, from);
	}

	public override void UpdateActionAnimation (Vector3 newInputPlanePoint, ActionObject from)
	{
		base.UpdateActionAnimation (newInputPlanePoint, from);
	}

	public override void FinishingActionAnimation (ActionObject from)
	{
		AnimatedActionObject = null;

		base.FinishingActionAnimation (from);
	}

	#endregion

	#region Minigame solve stuff

	/// <summary>
	/// Erbs are checked in the order 1, 2, 3, 4, middle; the first one outside its range returns
	/// false.
	/// </summary>
	protected override bool IsMGFinished ()
	{
		if (!PhaseInfo.IsInPhaseRange (Erb1.CurrentPhase, Erb1Correct)) {
			return false;
		}
		if (!PhaseInfo.IsInPhaseRange (Erb2.CurrentPhase, Erb2Correct)) {
			return false;
		}
		if (!PhaseInfo.IsInPhaseRange (Erb3.CurrentPhase, Erb3Correct)) {
			return false;
		}
		if (!PhaseInfo.IsInPhaseRange (Erb4.CurrentPhase, Erb4Correct)) {
			return false;
		}
		if (!PhaseInfo.IsInPhaseRange (ErbMiddle.CurrentPhase, ErbMiddleCorrect)) {
			return false;
		}
		return true;
	}

	#endregion

	#region events

	/// <summary>
	/// Colliders are on only between enter and exit, so the wheels can be grabbed only during the
	/// minigame.
	/// </summary>
	public override void MinigameEnter ()
	{
		base.MinigameEnter ();

		Wheel1ActionObject.ActionObjectCollider.enabled = true;
		Wheel2ActionObject.ActionObjectCollider.enabled = true;
		Wheel3ActionObject.ActionObjectCollider.enabled = true;
		Wheel4ActionObject.ActionObjectCollider.enabled = true;
	}

	public override void MinigameExit ()
	{
		base.MinigameExit ();

		Wheel1ActionObject.ActionObjectCollider.enabled = false;
		Wheel2ActionObject.ActionObjectCollider.enabled = false;
		Wheel3ActionObject.ActionObjectCollider.enabled = false;
		Wheel4ActionObject.ActionObjectCollider.enabled = false;
	}

	#endregion
}
