/*
 * Runs a small-chest puzzle of angular locks. Awake subscribes to each lock's immediate trigger
 * event, and each trigger during the minigame asks the base class to check for the end.
 * IsMGFinished counts the puzzle as solved when every lock's phase falls inside at least one range
 * of a shared solution list. Colliders are switched on when the minigame is entered and off when
 * it is left.
 */
using System.Collections.Generic;
using UnityEngine;

public class CH4_SmallChestMiniGameActionAnimator : Base_MG_ActionAnimator
{
	[Header("Colliders")]
	public List<Collider> AllColliders = new List<Collider>();

	[Header("Locks")]
	public List<ActionAnimatorTriggerMovableAngular> AllLocks = new List<ActionAnimatorTriggerMovableAngular>();

	[Header("Sliders")]
	public List<ActionAnimatorTriggerMovableLinear> AllSliders = new List<ActionAnimatorTriggerMovableLinear>();

	[Header("CorrectSolutionForLocks")]
	public List<PhaseInfo> CorrectLockSolution = new List<PhaseInfo>();

	public override void Awake()
	{
		base.Awake();

		for (int i = 0; i < this.AllLocks.Count; i++)
		{
			this.AllLocks[i].ImmediateTriggerEvent += this.CH4_SmallChestMiniGameActionAnimator_ImmediateTriggerEvent;
		}
	}

	private void CH4_SmallChestMiniGameActionAnimator_ImmediateTriggerEvent(ActionAnimatorTriggerBase animatorLinerar)
	{
		if (this.CurrentlyInMinigame)
		{
			this.CheckEndMG();
		}
	}


	protected override bool IsMGFinished()
	{
		// With no locks this returns true; with locks but an empty solution list it returns false.
		for (int i = 0; i < this.AllLocks.Count; i++)
		{
			bool locksSolved = false;
			for (int j = 0; j < this.CorrectLockSolution.Count; j++)
			{
				if (PhaseInfo.IsInPhaseRange(this.AllLocks[i].CurrentPhase, this.CorrectLockSolution[j]))
				{
					locksSolved = true;
					break;
				}
			}

			if (!locksSolved)
			{
				return false;
			}
		}

		return true;
	}

	public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
	{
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


	public override void MinigameEnter()
	{
		base.MinigameEnter();
		for (int i = 0; i < this.AllColliders.Count; i++)
		{
			// Null entries are skipped here and again on exit.
			if (this.AllColliders[i] == null)
			{
				continue;
			}

			this.AllColliders[i].enabled = true;
		}
	}

	public override void MinigameExit()
	{
		base.MinigameExit();
		for (int i = 0; i < this.AllColliders.Count; i++)
		{
			if (this.AllColliders[i] == null)
			{
				continue;
			}

			this.AllColliders[i].enabled = false;
		}
	}
}
