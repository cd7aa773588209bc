/*
 * Runs a minigame of continuously turning rings. Pressing a ring stops it and makes it wait,
 * snapping only to its correct positions. Each frame in the minigame advances every ring's timer,
 * so each waiting ring resumes turning after its WaitingTime. The game finishes when every ring is
 * waiting inside a correct range, which is checked when a ring is pressed.
 */
using System.Collections.Generic;
using UnityEngine;

public class CH2_CabinetGears_MG_ActionAnimator : Base_MG_ActionAnimator
{
	public CH2_CabinetGears_MG_ActionAnimator()
	{
	}

	public List<CH2_CabinetGears_MG_RingDesc> RingDescriptors
	{
		get
		{
			return this._ringDescriptors;
		}
		set
		{
			this._ringDescriptors = value;
		}
	}

	/// <summary>
	/// Restarts motion for rings that are not waiting, in the same way as on minigame entry.
	/// </summary>
	public void REFLNODE_InitAllRings()
	{
		for (int i = 0; i < this.RingDescriptors.Count; i++)
		{
			if (!(this.RingDescriptors[i] == null))
			{
				this.RingDescriptors[i].InitAfterEnterMG();
			}
		}
	}

	/// <summary>
	/// Ring timers advance only while the minigame is active, so waits pause outside it.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if (this.CurrentlyInMinigame)
		{
			for (int i = 0; i < this.RingDescriptors.Count; i++)
			{
				if (!(this.RingDescriptors[i] == null))
				{
					this.RingDescriptors[i].Update(Time.deltaTime);
				}
			}
		}
	}

	/// <summary>
	/// Every non-null ring must be waiting inside a correct range, and an empty list passes.
	/// CancelCurrentAll is called on the input manager only when the check succeeds.
	/// </summary>
	protected override bool IsMGFinished()
	{
		for (int i = 0; i < this.RingDescriptors.Count; i++)
		{
			if (!(this.RingDescriptors[i] == null))
			{
				if (!this.RingDescriptors[i].IsInCorrectPosition())
				{
					return false;
				}
			}
		}
		MonoSingleton<InputActionManager>.Instance.CancelCurrentAll();
		return true;
	}

	/// <summary>
	/// Rings are set moving before their colliders are enabled on entry.
	/// </summary>
	public override void MinigameEnter()
	{
		base.MinigameEnter();
		for (int i = 0; i < this.RingDescriptors.Count; i++)
		{
			if (!(this.RingDescriptors[i] == null))
			{
				this.RingDescriptors[i].InitAfterEnterMG();
			}
		}
		for (int j = 0; j < this.RingDescriptors.Count; j++)
		{
			if (!(this.RingDescriptors[j] == null))
			{
				if (this.RingDescriptors[j].RingActionObjectCollider != null)
				{
					this.RingDescriptors[j].RingActionObjectCollider.enabled = true;
				}
			}
		}
	}

	public override void MinigameExit()
	{
		base.MinigameExit();
		for (int i = 0; i < this.RingDescriptors.Count; i++)
		{
			if (!(this.RingDescriptors[i] == null))
			{
				if (this.RingDescriptors[i].RingActionObjectCollider != null)
				{
					this.RingDescriptors[i].RingActionObjectCollider.enabled = false;
				}
			}
		}
	}

	private CH2_CabinetGears_MG_RingDesc FindRingDescByActionObject(ActionObject ao)
	{
		for (int i = 0; i < this.RingDescriptors.Count; i++)
		{
			if (!(this.RingDescriptors[i] == null))
			{
				if (this.RingDescriptors[i].RingActionObject == ao)
				{
					return this.RingDescriptors[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// A press zeroes the ring's speed and starts its wait. The finish check runs only if this ring
	/// already sits in a correct range; a press elsewhere just pauses the ring.
	/// </summary>
	public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
	{
		this.AnimatedActionObject = from;
		base.InitActionAnimation(firstPointOnInputPlane, from);
		CH2_CabinetGears_MG_RingDesc ch2_CabinetGears_MG_RingDesc = this.FindRingDescByActionObject(from);
		if (ch2_CabinetGears_MG_RingDesc != null)
		{
			ch2_CabinetGears_MG_RingDesc.RingAngularAnimator.SetSpeedAndDirection(0f, 0f);
			ch2_CabinetGears_MG_RingDesc.StartWaiting();
			if (ch2_CabinetGears_MG_RingDesc.IsInCorrectPosition())
			{
				this.CheckEndMG();
			}
		}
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

	[SerializeField]
	private List<CH2_CabinetGears_MG_RingDesc> _ringDescriptors;
}
