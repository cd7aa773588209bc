/*
 * Tracks one ring's turning or waiting state. StartWaiting limits snapping to the correct
 * positions and resets the timer, Update counts up to WaitingTime, and SetToMotion clears snaps,
 * restarts the animator from its current phase and applies the configured speed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CH2_CabinetGears_MG_RingDesc
{
	public CH2_CabinetGears_MG_RingDesc()
	{
	}

	public void Update(float delta)
	{
		if (!this.InWaitingState)
		{
			return;
		}
		this.ElapsedTime += delta;
		if (this.ElapsedTime >= this.WaitingTime)
		{
			this.EndWaiting();
		}
	}

	/// <summary>
	/// True only while waiting and within a correct range, so a ring passing through a correct
	/// range while turning does not count.
	/// </summary>
	public bool IsInCorrectPosition()
	{
		for (int i = 0; i < this.RingCorrectPositions.Count; i++)
		{
			if (!(this.RingCorrectPositions[i] == null))
			{
				if (PhaseInfo.IsInPhaseRange(this.RingAngularAnimator.CurrentPhase, this.RingCorrectPositions[i]))
				{
					if (this.InWaitingState)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	public void InitAfterEnterMG()
	{
		if (!this.InWaitingState)
		{
			this.SetToMotion();
		}
	}

	public void EndWaiting()
	{
		this.SetToMotion();
	}

	public void StartWaiting()
	{
		this.ElapsedTime = 0f;
		this.InWaitingState = true;
		this.RingAngularAnimator.Snaps.Clear();
		this.RingAngularAnimator.Snaps.AddRange(this.RingCorrectPositions);
	}

	private void SetToMotion()
	{
		this.ElapsedTime = 0f;
		this.InWaitingState = false;
		this.RingAngularAnimator.Snaps.Clear();
		// Setting InitPhase to the current phase before SpecialInit lets the ring resume where it
		// stopped.
		this.RingAngularAnimator.InitPhase = this.RingAngularAnimator.CurrentPhase;
		this.RingAngularAnimator.SpecialInit();
		this.SetAnimatorSpeedAndDirection();
	}

	private void SetAnimatorSpeedAndDirection()
	{
		// Splits the signed value into its magnitude and the sign from HelperFunctions.MySign, so
		// a value of -60 turns the ring at speed 60 in the opposite direction.
		this.RingAngularAnimator.SetSpeedAndDirection(Mathf.Abs(this.SpeedAndDirection), HelperFunctions.MySign(this.SpeedAndDirection));
	}

	public Collider RingActionObjectCollider;

	public ActionObject RingActionObject;

	public ActionAnimatorTriggerMovableAngular RingAngularAnimator;

	public float ElapsedTime;

	public bool InWaitingState;

	public float SpeedAndDirection = 60f;

	public List<PhaseInfo> RingCorrectPositions = new List<PhaseInfo>();

	/// <summary>
	/// Seconds a pressed ring waits before turning again.
	/// </summary>
	public float WaitingTime = 2.5f;

	public float FirstPhasePosition = 0.5f;
}
