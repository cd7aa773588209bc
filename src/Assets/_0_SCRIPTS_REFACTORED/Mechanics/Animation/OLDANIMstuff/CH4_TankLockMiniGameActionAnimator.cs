/*
 * Coordinates a lock puzzle made of three rotating discs and a multilinear animator that slides
 * lock objects along named lines. A grab is forwarded through LastAnimator only when nothing is
 * moving and the chosen animator's conditions allow it. A disc that starts turning may pick up the
 * lock sitting at its variation's spot on a line and carry it as a child. Once everything has
 * stopped, Finisher drops each carried lock onto the line and phase of the disc's new variation,
 * restores the default snaps and requests the end check. StageManager's CanTransitionStage is
 * cleared while an animator runs and set again afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class CH4_TankLockMiniGameActionAnimator : Base_MG_ActionAnimator
{
	[Serializable] public class DiscVariation
	{
		/// <summary>
		/// Phase ranges of the disc that select this variation; the first variation in list order
		/// with any matching range wins.
		/// </summary>
		public List<PhaseInfo> DefinitionOfPosition;

		[Header("Tu musi byt objekt a sem ho aj presuvam")]
		public PhaseInfo SpecificPhaseOnLine;
		[Header("Line spojena s def poziciou")]
		public string NameOfLineFromMultilinear = string.Empty;

		[Header("Block If Something In These when start movement")]
		public List<PhaseInfo> BlockageList = new List<PhaseInfo>();

		[Header("Snap overrides Ked vychazam z tejto variacie A mam nieco v disku")]
		public List<DiscSnapsOverride> SnapOverrides = new List<DiscSnapsOverride>();
	}

	[Serializable] public class DiscSnapsOverride
	{
		public PhaseInfo SpecificPhaseOnLine;
		public string LineFromMultilinear = string.Empty;
		public List<PhaseInfo> SnapsOverride = new List<PhaseInfo>();
	}

	[Header("AngularS:")]
	public ActionObject DisctTopActionObject;
	public ActionAnimatorTriggerMovableAngular DisctTopAnimator;
	public GameObject DisctTopRoot;
	public List<DiscVariation> TopDiscVariations = new List<DiscVariation>();
	/// <summary>
	/// The disc animator gets these snaps back in Awake and after every full stop, which undoes any
	/// override.
	/// </summary>
	public List<PhaseInfo> TopDiscDefaultSnaps = new List<PhaseInfo>();

	public ActionObject DisctMidActionObject;
	public ActionAnimatorTriggerMovableAngular DisctMidAnimator;
	public GameObject DisctMidRoot;
	public List<DiscVariation> MidDiscVariations = new List<DiscVariation>();
	public List<PhaseInfo> MidDiscDefaultSnaps = new List<PhaseInfo>();



	public ActionObject DisctBotActionObject;
	public ActionAnimatorTriggerMovableAngular DisctBotAnimator;
	public GameObject DisctBotRoot;
	public List<DiscVariation> BotDiscVariations = new List<DiscVariation>();
	public List<PhaseInfo> BotDiscDefaultSnaps = new List<PhaseInfo>();

	[Header("Multi:")]
	public ActionAnimatorMultiLinearMultiActionObject MultiLinearMultiObject;

	[Header("MovingLocks:")]
	public List<ActionObject> MovingLocksList = new List<ActionObject>();

	[Header("Additional COlliders")]
	public List<Collider> AdditionColliders = new List<Collider>();

	[Serializable] public class MultilinearMovementCondition
	{
		public ActionAnimatorTriggerMovableAngular DiscForTest;
		public string LineFromMultilinear = string.Empty;
		public List<PhaseInfo> TestedPhases = new List<PhaseInfo>();
	};

	[Header("MultilinearMovement Conditions")]
	public List<MultilinearMovementCondition> MultilinearMovementConditions = new List<MultilinearMovementCondition>();

	[Header("MinigameRoot")]
	public GameObject MinigameRoot;

	/// <summary>
	/// The animator that receives the forwarded grab calls; null means the grab reaches only the
	/// base class.
	/// </summary>
	private ActionAnimatorBase LastAnimator = null;

	/// <summary>
	/// The lock each disc currently carries, written through the ref parameters of StartedGeneral
	/// and FinisherOnDiscsGeneral; a non-null value also decides how collisions are routed.
	/// </summary>
	private ActionObject AOInTopDisc = null;
	private ActionObject AOInMidDisc = null;
	private ActionObject AOInBotDisc = null;


	[Serializable] public class FinishCondition
	{
		public PhaseInfo WhereOnLine;
		public string LineFromMultilinear = string.Empty;
	}

	/// <summary>
	/// Every entry must be met by some lock on its line and in its range, while any lock matching
	/// any entry of FinishConditonsWrong prevents completion.
	/// </summary>
	public List<FinishCondition> FinishConditons = new List<FinishCondition>();
	public List<FinishCondition> FinishConditonsWrong = new List<FinishCondition>();


	public override void Awake()
	{
		base.Awake();

		// All four stop events lead to Finisher, which does nothing until every animator is at
		// rest.
		this.MultiLinearMultiObject.ObjectStoppedMovingEvent += this.AnythingStoppedMoving;
		this.DisctTopAnimator.ObjectTroppedMovingEvent += this.AnythingStoppedMoving;
		this.DisctMidAnimator.ObjectTroppedMovingEvent += this.AnythingStoppedMoving;
		this.DisctBotAnimator.ObjectTroppedMovingEvent += this.AnythingStoppedMoving;

		AssignDefaultDiscSnaps();
	}

	private void AssignDefaultDiscSnaps()
	{
		// Clear followed by AddRange replaces the contents of the snap list instead of appending,
		// so earlier overrides do not pile up.
		this.DisctTopAnimator.Snaps.Clear();
		this.DisctTopAnimator.Snaps.AddRange(this.TopDiscDefaultSnaps);

		this.DisctMidAnimator.Snaps.Clear();
		this.DisctMidAnimator.Snaps.AddRange(this.MidDiscDefaultSnaps);

		this.DisctBotAnimator.Snaps.Clear();
		this.DisctBotAnimator.Snaps.AddRange(this.BotDiscDefaultSnaps);
	}




	private void AnythingStoppedMoving(ActionAnimatorTriggerBase animatorLinerar)
	{
		Finisher();
	}

	private void Finisher()
	{
		// Called from every stop event and from FinishingActionAnimation, so it may run several
		// times; each run returns early while anything still moves.
		if (!IsEverythingFinishedMoving())
		{
			return;
		}

		StageManager.Instance.CanTransitionStage = true;


		MultiLinearMultiObject.SetActionObjectOnLinearAnimators(null);

		// Resetting the snaps here, after the discs have settled, means an override chosen at the
		// start of a turn lasts only for that turn.
		AssignDefaultDiscSnaps();



		// The placeholder is passed by ref so that the drop-off clears the AOIn field itself.
		FinisherOnDiscsGeneral(ref AOInTopDisc, ref DisctTopAnimator, ref TopDiscVariations);

		FinisherOnDiscsGeneral(ref AOInMidDisc, ref DisctMidAnimator, ref MidDiscVariations);

		FinisherOnDiscsGeneral(ref AOInBotDisc, ref DisctBotAnimator, ref BotDiscVariations);


		this.CheckEndMG();


	}

	void FinisherOnDiscsGeneral(ref ActionObject actionObjectPlaceholder, ref ActionAnimatorTriggerMovableAngular discAnimator, ref List<DiscVariation> discVariations)
	{
		// If no variation matches the disc's final phase, or the lock is not found in
		// mulLinearObjects, the lock stays parented to the disc and the field stays set.
		if (actionObjectPlaceholder != null)
		{
			DiscVariation currentConfig = this.FindDiscVariation(discAnimator, discVariations);
			if (currentConfig != null)
			{
				for (int i = 0; i < this.MultiLinearMultiObject.mulLinearObjects.Count; i++)
				{
					if (this.MultiLinearMultiObject.mulLinearObjects[i].actionObject == actionObjectPlaceholder)
					{
						// Example: a lock carried away from line A, on a disc that now matches a
						// variation naming line B with a phase of 0.5, ends with LastLine B and
						// LastPhase 0.5.
						this.MultiLinearMultiObject.mulLinearObjects[i].LastLine = currentConfig.NameOfLineFromMultilinear;
						this.MultiLinearMultiObject.mulLinearObjects[i].LastPhase = currentConfig.SpecificPhaseOnLine.Phase;


						// Moving the lock back under MinigameRoot stops it from following any
						// further disc rotation.
						actionObjectPlaceholder.transform.SetParent(this.MinigameRoot.transform);

						actionObjectPlaceholder = null;
						break;
					}
				}
			}
		}
	}

	private DiscVariation FindDiscVariation(ActionAnimatorTriggerMovableAngular disc, List<DiscVariation> variations)
	{
		// Variations are scanned in list order, and the ranges within each in order, so
		// overlapping definitions resolve to the earlier variation; null means no variation covers
		// the phase.
		for (int i = 0; i < variations.Count; i++)
		{
			for (int j = 0; j < variations[i].DefinitionOfPosition.Count; j++)
			{
				if (PhaseInfo.IsInPhaseRange(disc.CurrentPhase, variations[i].DefinitionOfPosition[j]))
				{
					return variations[i];
				}
			}
		}

		return null;
	}


	/// <summary>
	/// Return false means do not activate my animator (MAYBE even nulify it before)
	/// </summary>
	private bool StartedGeneral(ref ActionAnimatorTriggerMovableAngular discAnimator, ref ActionObject actionObjectPlaceholder, ref List<DiscVariation> discVariations, ref GameObject discRoot)
	{
		// Returns false when no variation matches the disc's phase or when a blocking lock sits on
		// the variation's line; of the ref parameters, only the placeholder is written.
		DiscVariation currentConfig = this.FindDiscVariation(discAnimator, discVariations);
		bool canGo = true;
		if (currentConfig != null)
		{
			// Every lock on the variation's line is tested against every blockage range, and the
			// first hit ends both loops.
			for (int i = 0; i < this.MultiLinearMultiObject.mulLinearObjects.Count; i++)
			{
				if (this.MultiLinearMultiObject.mulLinearObjects[i].LastLine == currentConfig.NameOfLineFromMultilinear)
				{
					for (int j = 0; j < currentConfig.BlockageList.Count; j++)
					{
						if (PhaseInfo.IsInPhaseRange(this.MultiLinearMultiObject.mulLinearObjects[i].LastPhase, currentConfig.BlockageList[j]))
						{
							canGo = false;
							break;
						}
					}
				}

				if (!canGo)
				{
					break;
				}
			}


			if (canGo)
			{
				// Only the first lock on the line within SpecificPhaseOnLine is taken, and it
				// becomes a child of the disc root so it turns with the disc.
				for (int i = 0; i < this.MultiLinearMultiObject.mulLinearObjects.Count; i++)
				{
					if (this.MultiLinearMultiObject.mulLinearObjects[i].LastLine == currentConfig.NameOfLineFromMultilinear)
					{
						if (PhaseInfo.IsInPhaseRange(this.MultiLinearMultiObject.mulLinearObjects[i].LastPhase, currentConfig.SpecificPhaseOnLine))
						{
							actionObjectPlaceholder = this.MultiLinearMultiObject.mulLinearObjects[i].actionObject;

							actionObjectPlaceholder.transform.SetParent(discRoot.transform);
							break;
						}
					}
				}
			}
		}
		else
		{
			canGo = false;
		}

		// Snap overrides are only considered while the disc carries a lock; the first override
		// whose condition holds replaces the snaps and the remaining ones are ignored.
		if (actionObjectPlaceholder != null && currentConfig != null)
		{
			for (int i = 0; i < currentConfig.SnapOverrides.Count; i++)
			{
				bool snapCorrectOverride = false;
				for (int j = 0; j < this.MultiLinearMultiObject.mulLinearObjects.Count; j++)
				{
					if (this.MultiLinearMultiObject.mulLinearObjects[j].LastLine == currentConfig.SnapOverrides[i].LineFromMultilinear)
					{
						if (PhaseInfo.IsInPhaseRange(this.MultiLinearMultiObject.mulLinearObjects[j].LastPhase, currentConfig.SnapOverrides[i].SpecificPhaseOnLine))
						{
							snapCorrectOverride = true;
							break;
						}
					}
				}

				if (snapCorrectOverride)
				{
					discAnimator.Snaps.Clear();
					discAnimator.Snaps.AddRange(currentConfig.SnapOverrides[i].SnapsOverride);
					break;
				}
			}
		}

		return canGo;
	}

	private bool MultilinearInCollision_VerMain()
	{
		// Only lines whose uniqueID is "VerMain" are checked, and a collision on any of them is
		// enough.
		for (int i = 0; i < this.MultiLinearMultiObject.InGameLines.Count; i++)
		{
			if (this.MultiLinearMultiObject.InGameLines[i].uniqueID != "VerMain")
			{
				continue;
			}

			if (MultiLinearMultiObject.InGameLines[i].linearAnimator.IsInAnyCollision())
			{
				return true;
			}
		}

		return false;
	}
	

	private bool StarterMultilinear(ActionObject from)
	{
		// A grabbed object missing from mulLinearObjects, or one with a null or empty LastLine, is
		// not allowed to move.
		string onLine = null;
		for (int i = 0; i < this.MultiLinearMultiObject.mulLinearObjects.Count; i++)
		{
			if (this.MultiLinearMultiObject.mulLinearObjects[i].actionObject == from)
			{
				onLine = this.MultiLinearMultiObject.mulLinearObjects[i].LastLine;
				break;
			}
		}

		if (string.IsNullOrEmpty(onLine))
		{
			return false;
		}

		// Only the first condition for the lock's line is used; an empty TestedPhases list blocks
		// movement, while a line with no condition allows it.
		for (int i = 0; i < this.MultilinearMovementConditions.Count; i++)
		{
			if (this.MultilinearMovementConditions[i].LineFromMultilinear == onLine)
			{
				bool canGo = false;
				for (int j = 0; j < this.MultilinearMovementConditions[i].TestedPhases.Count; j++)
				{
					if (PhaseInfo.IsInPhaseRange(this.MultilinearMovementConditions[i].DiscForTest.CurrentPhase, this.MultilinearMovementConditions[i].TestedPhases[j]))
					{
						canGo = true;
						break;
					}
				}
				return canGo;
			}
		}
		return true;
	}


	public bool IsEverythingFinishedMoving()
	{
		// The multilinear animator must be free to start, and no disc may be under input or report
		// IsAboveSnappingPosition true with snapped false; any of these counts as still moving.
		if (!this.MultiLinearMultiObject.FreeToStartAnimation)
		{
			return false;
		}

		if (this.DisctTopAnimator.InInputManagerInfluence)
		{
			return false;
		}

		bool snapped;
		if (this.DisctTopAnimator.IsAboveSnappingPosition(out snapped) && !snapped)
		{
			return false;
		}

		if (this.DisctMidAnimator.InInputManagerInfluence)
		{
			return false;
		}

		if (this.DisctMidAnimator.IsAboveSnappingPosition(out snapped) && !snapped)
		{
			return false;
		}

		if (this.DisctBotAnimator.InInputManagerInfluence)
		{
			return false;
		}

		if (this.DisctBotAnimator.IsAboveSnappingPosition(out snapped) && !snapped)
		{
			return false;
		}

		return true;
	}

	public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
	{
		this.AnimatedActionObject = from;
		base.InitActionAnimation(firstPointOnInputPlane, from);

		bool freeToStartMove = IsEverythingFinishedMoving();

		// While anything is still moving, the grab gets no animator, so only one part of the
		// puzzle moves at a time.
		if (freeToStartMove)
		{
			if (this.MovingLocksList.Contains(from))
			{
				bool startAnimation = StarterMultilinear(from);
				if (startAnimation)
				{
					this.LastAnimator = this.MultiLinearMultiObject;
				}
			}
			else if (from == this.DisctTopActionObject)
			{
				bool startAnimation = StartedGeneral(ref this.DisctTopAnimator, ref this.AOInTopDisc, ref this.TopDiscVariations, ref this.DisctTopRoot);
				if (startAnimation)
				{
					this.LastAnimator = this.DisctTopAnimator;
				}
			}
			else if (from == this.DisctMidActionObject)
			{
				// The mid disc cannot start while a "VerMain" line is in any collision.
				if (this.MultilinearInCollision_VerMain())
				{
					this.LastAnimator = null;
				}
				else
				{
					bool startAnimation = StartedGeneral(ref this.DisctMidAnimator, ref this.AOInMidDisc, ref this.MidDiscVariations, ref this.DisctMidRoot);
					if (startAnimation)
					{
						this.LastAnimator = this.DisctMidAnimator;
					}
				}
			}
			else if (from == this.DisctBotActionObject)
			{
				bool startAnimation = StartedGeneral(ref this.DisctBotAnimator, ref this.AOInBotDisc, ref this.BotDiscVariations, ref this.DisctBotRoot);
				if (startAnimation)
				{
					this.LastAnimator = this.DisctBotAnimator;
				}
			}
		}
		else
		{
			this.LastAnimator = null;
		}

		// Clearing CanTransitionStage here pairs with Finisher setting it back once everything has
		// stopped.
		if (this.LastAnimator != null)
		{
			this.LastAnimator.InitActionAnimation(firstPointOnInputPlane, from);

			StageManager.Instance.CanTransitionStage = false;
		}
	}

	public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
	{
		base.UpdateActionAnimation(newInputPlanePoint, from);
		if (this.LastAnimator != null)
		{
			this.LastAnimator.UpdateActionAnimation(newInputPlanePoint, from);
		}
	}

	public override void FinishingActionAnimation(ActionObject from)
	{
		this.AnimatedActionObject = null;
		base.FinishingActionAnimation(from);

		// The forwarded animator finishes first; Finisher then runs straight away, so a grab that
		// ends with everything already at rest is settled without waiting for a stop event.
		if (this.LastAnimator != null)
		{
			this.LastAnimator.FinishingActionAnimation(from);
		}

		this.LastAnimator = null;

		this.Finisher();
	}


	protected override bool IsMGFinished()
	{
		// Wrong conditions are checked first, so a lock in any wrong spot fails the puzzle even
		// when every required spot is filled; with both lists empty, the result is true.
		for (int i = 0; i < this.FinishConditonsWrong.Count; i++)
		{
			for (int j = 0; j < this.MultiLinearMultiObject.mulLinearObjects.Count; j++)
			{
				if (this.MultiLinearMultiObject.mulLinearObjects[j].LastLine == this.FinishConditonsWrong[i].LineFromMultilinear)
				{
					if (PhaseInfo.IsInPhaseRange(this.MultiLinearMultiObject.mulLinearObjects[j].LastPhase, this.FinishConditonsWrong[i].WhereOnLine))
					{
						return false;
					}
				}
			}
		}

		for (int i = 0; i < this.FinishConditons.Count; i++)
		{
			bool hadOne = false;
			for (int j = 0; j < this.MultiLinearMultiObject.mulLinearObjects.Count; j++)
			{
				if (this.MultiLinearMultiObject.mulLinearObjects[j].LastLine == this.FinishConditons[i].LineFromMultilinear)
				{
					if (PhaseInfo.IsInPhaseRange(this.MultiLinearMultiObject.mulLinearObjects[j].LastPhase, this.FinishConditons[i].WhereOnLine))
					{
						hadOne = true;
						break;
					}
				}
			}

			if (!hadOne)
			{
				return false;
			}
		}

		return true;
	}

	public override void MinigameEnter()
	{
		base.MinigameEnter();
		this.DisctTopActionObject.ActionObjectCollider.enabled = true;
		this.DisctMidActionObject.ActionObjectCollider.enabled = true;
		this.DisctBotActionObject.ActionObjectCollider.enabled = true;

		for (int i = 0; i < this.MovingLocksList.Count; i++)
		{
			this.MovingLocksList[i].ActionObjectCollider.enabled = true;
		}

		for (int i = 0; i < this.AdditionColliders.Count; i++)
		{
			this.AdditionColliders[i].enabled = true;
		}
	}

	public override void MinigameExit()
	{
		this.DisctTopActionObject.ActionObjectCollider.enabled = false;
		this.DisctMidActionObject.ActionObjectCollider.enabled = false;
		this.DisctBotActionObject.ActionObjectCollider.enabled = false;

		for (int i = 0; i < this.MovingLocksList.Count; i++)
		{
			this.MovingLocksList[i].ActionObjectCollider.enabled = false;
		}

		for (int i = 0; i < this.AdditionColliders.Count; i++)
		{
			this.AdditionColliders[i].enabled = false;
		}
		base.MinigameExit();
	}

	public override void EnterCollider(ActionObject fromActionObject, Collider other)
	{
		base.EnterCollider(fromActionObject, other);

		// Collisions go to the first disc that carries a lock, checked in top, mid, bot order; if
		// no disc carries one, they go to the multilinear animator.
		if (this.AOInTopDisc != null)
		{
			this.DisctTopAnimator.EnterCollider(fromActionObject, other);
		}
		else if (this.AOInMidDisc != null)
		{
			this.DisctMidAnimator.EnterCollider(fromActionObject, other);
		}
		else if (this.AOInBotDisc != null)
		{
			this.DisctBotAnimator.EnterCollider(fromActionObject, other);
		}
		else
		{
			MultiLinearMultiObject.EnterCollider(fromActionObject, other);
		}
	}

	public override void ExitCollider(ActionObject fromActionObject, Collider other)
	{
		base.ExitCollider(fromActionObject, other);
	}

}
