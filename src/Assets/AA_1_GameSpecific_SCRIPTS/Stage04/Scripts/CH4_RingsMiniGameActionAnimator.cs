/*
 * Runs a five-ring rotation puzzle. Awake hooks one stop handler onto each ring's angular
 * animator. That handler asks the base class to check for the end of the minigame only once every
 * ring is at rest and the minigame is active. IsMGFinished counts the puzzle as solved when each
 * ring's CurrentPhase falls inside the PhaseInfo range paired with it. Entering or leaving the
 * minigame switches the ring colliders on or off.
 */
using System.Collections.Generic;
using UnityEngine;

public class CH4_RingsMiniGameActionAnimator : Base_MG_ActionAnimator
{
	[Header("Anims")]
	public ActionAnimatorTriggerMovableAngular Ring1AngularAnimator;
	public ActionAnimatorTriggerMovableAngular Ring2AngularAnimator;
	public ActionAnimatorTriggerMovableAngular Ring3AngularAnimator;
	public ActionAnimatorTriggerMovableAngular Ring4AngularAnimator;
	public ActionAnimatorTriggerMovableAngular Ring5AngularAnimator;

	[Header("Solution")]
	public PhaseInfo Ring1CorrectSolution;
	public PhaseInfo Ring2CorrectSolution;
	public PhaseInfo Ring3CorrectSolution;
	public PhaseInfo Ring4CorrectSolution;
	public PhaseInfo Ring5CorrectSolution;

	[Header("Colliders")]
	public List<Collider> AllRingsColliders = new List<Collider>();

	public override void Awake()
	{
		base.Awake();

		// All five rings share one handler, which ignores which ring raised the event; every ring
		// field must be assigned, or this subscription throws.
		this.Ring1AngularAnimator.ObjectTroppedMovingEvent += this.RibgAngularAnimatorStoppedMovingEvent;
		this.Ring2AngularAnimator.ObjectTroppedMovingEvent += this.RibgAngularAnimatorStoppedMovingEvent;
		this.Ring3AngularAnimator.ObjectTroppedMovingEvent += this.RibgAngularAnimatorStoppedMovingEvent;
		this.Ring4AngularAnimator.ObjectTroppedMovingEvent += this.RibgAngularAnimatorStoppedMovingEvent;
		this.Ring5AngularAnimator.ObjectTroppedMovingEvent += this.RibgAngularAnimatorStoppedMovingEvent;
	}

	private void RibgAngularAnimatorStoppedMovingEvent(ActionAnimatorTriggerBase animatorLinerar)
	{
		// Returns while any ring still has a nonzero angular speed, so only the last ring to come
		// to rest leads on to the end check.
		if (this.Ring1AngularAnimator.AngularSpeedOfActionObject != 0)
		{
			return;
		}

		if (this.Ring2AngularAnimator.AngularSpeedOfActionObject != 0)
		{
			return;
		}

		if (this.Ring3AngularAnimator.AngularSpeedOfActionObject != 0)
		{
			return;
		}

		if (this.Ring4AngularAnimator.AngularSpeedOfActionObject != 0)
		{
			return;
		}

		if (this.Ring5AngularAnimator.AngularSpeedOfActionObject != 0)
		{
			return;
		}

		// Stops that happen outside the minigame change nothing.
		if (this.CurrentlyInMinigame)
		{
			this.CheckEndMG();
		}
	}

	public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
	{
		// The grabbed object is stored before the base call runs and cleared again in
		// FinishingActionAnimation.
		this.AnimatedActionObject = from;
		base.InitActionAnimation(firstPointOnInputPlane, from);
	}

	public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
	{
		base.UpdateActionAnimation(newInputPlanePoint, from);
	}

	public override void FinishingActionAnimation(ActionObject from)
	{
		this.AnimatedActionObject = null;
		base.FinishingActionAnimation(from);
	}

	protected override bool IsMGFinished()
	{
		// Returns false at the first ring found outside its range; true needs all five rings
		// inside their ranges.
		if (!PhaseInfo.IsInPhaseRange(this.Ring1AngularAnimator.CurrentPhase, this.Ring1CorrectSolution))
		{
			return false;
		}

		if (!PhaseInfo.IsInPhaseRange(this.Ring2AngularAnimator.CurrentPhase, this.Ring2CorrectSolution))
		{
			return false;
		}

		if (!PhaseInfo.IsInPhaseRange(this.Ring3AngularAnimator.CurrentPhase, this.Ring3CorrectSolution))
		{
			return false;
		}

		if (!PhaseInfo.IsInPhaseRange(this.Ring4AngularAnimator.CurrentPhase, this.Ring4CorrectSolution))
		{
			return false;
		}

		if (!PhaseInfo.IsInPhaseRange(this.Ring5AngularAnimator.CurrentPhase, this.Ring5CorrectSolution))
		{
			return false;
		}

		return true;
	}

	public override void MinigameEnter()
	{
		base.MinigameEnter();
		for (int i = 0; i < AllRingsColliders.Count; i++)
		{
			if (this.AllRingsColliders[i] == null)
			{
				continue;
			}

			this.AllRingsColliders[i].enabled = true;
		}
	}

	public override void MinigameExit()
	{
		base.MinigameExit();
		for (int i = 0; i < AllRingsColliders.Count; i++)
		{
			if (this.AllRingsColliders[i] == null)
			{
				continue;
			}

			this.AllRingsColliders[i].enabled = false;
		}
	}
}
