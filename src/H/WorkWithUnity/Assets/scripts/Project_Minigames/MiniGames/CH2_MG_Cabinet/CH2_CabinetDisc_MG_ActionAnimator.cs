/*
 * Runs a cabinet minigame with a rotating disc and sliding tiles. The disc turns through an
 * angular animator, and the tiles slide along the lines of a multi-line animator; some of those
 * lines are slots carried by the disc. InitActionAnimation, UpdateActionAnimation and
 * FinishingActionAnimation send the pressed object either to the disc animator or, with the line
 * and phase restored from its descriptor, to the tile animator. On release a tile's line and phase
 * are saved, its correctness is re-evaluated and signalled, and it is parented to the disc or to
 * the tiles parent. When the disc stops, only the slot lines and colliders that match its angle
 * are opened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CH2_CabinetDisc_MG_ActionAnimator : Base_MG_ActionAnimator
{
	public CH2_CabinetDisc_MG_ActionAnimator()
	{
	}

	public List<CH2_CabinetDisc_MG_TileDesc> AllTiles
	{
		get
		{
			return this._allTiles;
		}
		set
		{
			this._allTiles = value;
		}
	}

	public ActionAnimatorMultiLinear TilesMultilinearAnimator
	{
		get
		{
			return this._tilesMultilinearAnimator;
		}
		set
		{
			this._tilesMultilinearAnimator = value;
		}
	}

	public ActionObject DiscActionObject
	{
		get
		{
			return this._discActionObject;
		}
		set
		{
			this._discActionObject = value;
		}
	}

	public ActionAnimatorTriggerMovableAngular DiscAngularAnimator
	{
		get
		{
			return this._discAngularAnimator;
		}
		set
		{
			this._discAngularAnimator = value;
		}
	}

	public Transform TilesParentTransform
	{
		get
		{
			return this._tilesParentTransform;
		}
		set
		{
			this._tilesParentTransform = value;
		}
	}

	public Transform DiscTransform
	{
		get
		{
			return this._discTransform;
		}
		set
		{
			this._discTransform = value;
		}
	}

	public List<CH2_CabinetDisc_MG_DiscPositionDesc> AllDiscPositions
	{
		get
		{
			return this._allDiscPositions;
		}
		set
		{
			this._allDiscPositions = value;
		}
	}

	/// <summary>
	/// Stored clamped to 0..1 and compared against tile phases on slot lines when the disc is
	/// pressed.
	/// </summary>
	public float TileInSlotMustBeAtLeast
	{
		get
		{
			return this._tileInSlotMustBeAtLeast;
		}
		set
		{
			this._tileInSlotMustBeAtLeast = Mathf.Clamp01(value);
		}
	}

	/// <summary>
	/// The stop handler is subscribed only if the disc animator is assigned by the time Start runs.
	/// </summary>
	public override void Start()
	{
		base.Start();
		if (this.DiscAngularAnimator != null)
		{
			this.DiscAngularAnimator.ObjectTroppedMovingEvent += this.DiscAngularAnimator_ObjectStoppedMovingEvent;
		}
	}

	/// <summary>
	/// Linear search by reference that returns the first matching descriptor, or null for a null
	/// object or no match.
	/// </summary>
	private CH2_CabinetDisc_MG_TileDesc FindTile(ActionObject actionObject)
	{
		if (actionObject == null)
		{
			return null;
		}
		for (int i = 0; i < this.AllTiles.Count; i++)
		{
			if (!(this.AllTiles[i] == null))
			{
				if (this.AllTiles[i].TileActionObject == actionObject)
				{
					return this.AllTiles[i];
				}
			}
		}
		return null;
	}

	private void DeactivateCollidersStoredObjectsInDisc()
	{
		for (int i = 0; i < this.AllTiles.Count; i++)
		{
			if (this.AllTiles[i] != null)
			{
				if (!(this.AllTiles[i].TileActionObject == null))
				{
					if (!string.IsNullOrEmpty(this.AllTiles[i].StoredInDiscPositionID))
					{
						this.AllTiles[i].TileActionObject.ActionObjectCollider.enabled = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the first non-null slot whose phase ranges contain the disc's current phase, so list
	/// order decides between overlapping ranges; null if none match or there is no disc animator.
	/// </summary>
	private CH2_CabinetDisc_MG_DiscPositionDesc GetDiscPositionByDiscAnimatorPhase()
	{
		if (this.DiscAngularAnimator == null)
		{
			return null;
		}
		for (int i = 0; i < this.AllDiscPositions.Count; i++)
		{
			if (!(this.AllDiscPositions[i] == null))
			{
				if (this.AllDiscPositions[i].ContainThisPosition(this.DiscAngularAnimator.CurrentPhase))
				{
					return this.AllDiscPositions[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Tells whether a line belongs to any disc slot, which separates tiles in or entering the disc
	/// from loose ones.
	/// </summary>
	private bool IsThisLineIDInDiscPositions(string lineID)
	{
		for (int i = 0; i < this.AllDiscPositions.Count; i++)
		{
			if (!(this.AllDiscPositions[i] == null))
			{
				if (this.AllDiscPositions[i].lineID.Equals(lineID))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// AnimatedActionObject is set before the base call because EnterCollider forwards only for
	/// this object.
	/// </summary>
	public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
	{
		this.AnimatedActionObject = from;
		base.InitActionAnimation(firstPointOnInputPlane, from);
		if (this.TilesMultilinearAnimator == null)
		{
			return;
		}
		if (this.TilesMultilinearAnimator.CurrentLine == null)
		{
			return;
		}
		if (this.TilesMultilinearAnimator.CurrentLine.linearAnimator == null)
		{
			return;
		}
		if (this.DiscAngularAnimator == null)
		{
			return;
		}
		// A tile sitting on a slot line with a phase below the threshold blocks the disc from
		// turning. For example, with a threshold of 0.8, a tile at phase 0.5 on a slot line leaves
		// the disc animator uninitialised.
		if (from == this.DiscActionObject)
		{
			bool flag = false;
			for (int i = 0; i < this.AllTiles.Count; i++)
			{
				if (!(this.AllTiles[i] == null))
				{
					if (this.IsThisLineIDInDiscPositions(this.AllTiles[i].LastMultilinearPart))
					{
						if (this.AllTiles[i].LastMultilinearPhase < this.TileInSlotMustBeAtLeast)
						{
							flag = true;
							break;
						}
					}
				}
			}
			if (!flag)
			{
				this.DiscAngularAnimator.InitActionAnimation(firstPointOnInputPlane, from);
				// While the disc turns, every slot line is closed so that no tile can slide in;
				// RefreshAccessible reopens the matching ones after the disc stops.
				for (int j = 0; j < this.AllDiscPositions.Count; j++)
				{
					if (!(this.AllDiscPositions[j] == null))
					{
						this.TilesMultilinearAnimator.SetNotAccessible(this.AllDiscPositions[j].lineID, true);
					}
				}
			}
		}
		else
		{
			CH2_CabinetDisc_MG_TileDesc ch2_CabinetDisc_MG_TileDesc = this.FindTile(from);
			if (ch2_CabinetDisc_MG_TileDesc != null)
			{
				// A loose tile resumes on the line and at the phase saved at its last release, and
				// the tile animator then takes the drag from there.
				if (string.IsNullOrEmpty(ch2_CabinetDisc_MG_TileDesc.StoredInDiscPositionID))
				{
					this.TilesMultilinearAnimator.SetCurrentLineByLineID(ch2_CabinetDisc_MG_TileDesc.LastMultilinearPart);
					this.TilesMultilinearAnimator.CurrentLine.linearAnimator.SetCurrentDistanceByPhase(ch2_CabinetDisc_MG_TileDesc.LastMultilinearPhase);
					this.TilesMultilinearAnimator.AnimatedActionObject = from;
					this.TilesMultilinearAnimator.SetActionObjectOnLinearAnimators(from);
					this.TilesMultilinearAnimator.InitActionAnimation(firstPointOnInputPlane, from);
					this.ClickOnTileInDiscButCannotMove = false;
				}
				else
				{
					// A stored tile leaves through the line of the slot that lines up with the
					// disc's current angle, not through its saved line, because the disc may have
					// turned since the tile was loaded.
					CH2_CabinetDisc_MG_DiscPositionDesc discPositionByDiscAnimatorPhase = this.GetDiscPositionByDiscAnimatorPhase();
					if (discPositionByDiscAnimatorPhase != null)
					{
						// With this option on, a tile can leave only while its own slot is lined
						// up; otherwise any slot at the current angle will do.
						if (this.TileCanExitOnlyWhereItWasLoaded)
						{
							if (discPositionByDiscAnimatorPhase.DiscPositionID.Equals(ch2_CabinetDisc_MG_TileDesc.StoredInDiscPositionID))
							{
								this.TilesMultilinearAnimator.SetCurrentLineByLineID(discPositionByDiscAnimatorPhase.lineID);
								this.TilesMultilinearAnimator.CurrentLine.linearAnimator.SetCurrentDistanceByPhase(ch2_CabinetDisc_MG_TileDesc.LastMultilinearPhase);
								this.TilesMultilinearAnimator.AnimatedActionObject = from;
								this.TilesMultilinearAnimator.SetActionObjectOnLinearAnimators(from);
								this.TilesMultilinearAnimator.InitActionAnimation(firstPointOnInputPlane, from);
								this.ClickOnTileInDiscButCannotMove = false;
							}
							else
							{
								// This flag makes UpdateActionAnimation and
								// FinishingActionAnimation ignore the tile until the release
								// clears it.
								this.ClickOnTileInDiscButCannotMove = true;
							}
						}
						else
						{
							this.TilesMultilinearAnimator.SetCurrentLineByLineID(discPositionByDiscAnimatorPhase.lineID);
							this.TilesMultilinearAnimator.CurrentLine.linearAnimator.SetCurrentDistanceByPhase(ch2_CabinetDisc_MG_TileDesc.LastMultilinearPhase);
							this.TilesMultilinearAnimator.AnimatedActionObject = from;
							this.TilesMultilinearAnimator.SetActionObjectOnLinearAnimators(from);
							this.TilesMultilinearAnimator.InitActionAnimation(firstPointOnInputPlane, from);
							this.ClickOnTileInDiscButCannotMove = false;
						}
					}
					else
					{
						this.ClickOnTileInDiscButCannotMove = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Disc drags go to the disc animator, and tile drags go to the tile animator unless the press
	/// was refused.
	/// </summary>
	public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
	{
		base.UpdateActionAnimation(newInputPlanePoint, from);
		if (this.TilesMultilinearAnimator == null)
		{
			return;
		}
		if (this.TilesMultilinearAnimator.CurrentLine == null)
		{
			return;
		}
		if (this.TilesMultilinearAnimator.CurrentLine.linearAnimator == null)
		{
			return;
		}
		if (this.DiscAngularAnimator == null)
		{
			return;
		}
		if (from == this.DiscActionObject)
		{
			this.DiscAngularAnimator.UpdateActionAnimation(newInputPlanePoint, from);
		}
		else if (!this.ClickOnTileInDiscButCannotMove)
		{
			this.TilesMultilinearAnimator.UpdateActionAnimation(newInputPlanePoint, from);
		}
	}

	/// <summary>
	/// AnimatedActionObject is cleared first, so EnterCollider stops forwarding once the release
	/// begins.
	/// </summary>
	public override void FinishingActionAnimation(ActionObject from)
	{
		this.AnimatedActionObject = null;
		base.FinishingActionAnimation(from);
		if (this.TilesMultilinearAnimator == null)
		{
			return;
		}
		if (this.TilesMultilinearAnimator.CurrentLine == null)
		{
			return;
		}
		if (this.TilesMultilinearAnimator.CurrentLine.linearAnimator == null)
		{
			return;
		}
		if (this.DiscAngularAnimator == null)
		{
			return;
		}
		if (from == this.DiscActionObject)
		{
			this.DiscAngularAnimator.FinishingActionAnimation(from);
		}
		else
		{
			if (!this.ClickOnTileInDiscButCannotMove)
			{
				CH2_CabinetDisc_MG_TileDesc ch2_CabinetDisc_MG_TileDesc = this.FindTile(from);
				CH2_CabinetDisc_MG_DiscPositionDesc discPositionByDiscAnimatorPhase = this.GetDiscPositionByDiscAnimatorPhase();
				if (ch2_CabinetDisc_MG_TileDesc != null)
				{
					// Saves where the tile stopped so the next press, and the correctness test,
					// can use it.
					ch2_CabinetDisc_MG_TileDesc.LastMultilinearPart = this.TilesMultilinearAnimator.CurrentLine.uniqueID;
					ch2_CabinetDisc_MG_TileDesc.LastMultilinearPhase = this.TilesMultilinearAnimator.CurrentLine.linearAnimator.CurrentPhase;
					if (discPositionByDiscAnimatorPhase != null)
					{
						// A tile released at phase 0 or below on the line of the slot now lined up
						// is moved to that slot's lineIDNextToLoad and phaseInfoNextToLoad.Phase
						// instead.
						if (discPositionByDiscAnimatorPhase.lineID.Equals(ch2_CabinetDisc_MG_TileDesc.LastMultilinearPart) && ch2_CabinetDisc_MG_TileDesc.LastMultilinearPhase <= 0f)
						{
							ch2_CabinetDisc_MG_TileDesc.LastMultilinearPart = discPositionByDiscAnimatorPhase.lineIDNextToLoad;
							ch2_CabinetDisc_MG_TileDesc.LastMultilinearPhase = discPositionByDiscAnimatorPhase.phaseInfoNextToLoad.Phase;
						}
					}
				}
				// A tile is correct only when its saved line and phase are in its correct list and
				// its world Z rotation is within 5 degrees of CorrectGlobalZAngle. A signal is
				// sent only when this result changes from the stored one.
				bool flag = ch2_CabinetDisc_MG_TileDesc.LastPositionIsInCorrect() && this.KontrolaUhla(ch2_CabinetDisc_MG_TileDesc.CorrectGlobalZAngle, ch2_CabinetDisc_MG_TileDesc.TileActionObject.transform.rotation.eulerAngles.z, 5f);
				if (flag != ch2_CabinetDisc_MG_TileDesc.IsInCorrectPosition)
				{
					if (flag)
					{
						base.SendMinigameCustomSignal(ch2_CabinetDisc_MG_TileDesc.SignalToCorrect);
					}
					else
					{
						base.SendMinigameCustomSignal(ch2_CabinetDisc_MG_TileDesc.SignalToInCorrect);
					}
				}
				ch2_CabinetDisc_MG_TileDesc.IsInCorrectPosition = flag;
				// A tile on a slot line is parented to the disc, so it turns with it. It records a
				// slot ID only if a slot matches the disc's angle, while a tile on any other line
				// loses its slot ID.
				if (this.IsThisLineIDInDiscPositions(ch2_CabinetDisc_MG_TileDesc.LastMultilinearPart))
				{
					ch2_CabinetDisc_MG_TileDesc.TileActionObject.gameObject.transform.SetParent(this.DiscTransform);
					if (discPositionByDiscAnimatorPhase != null)
					{
						ch2_CabinetDisc_MG_TileDesc.StoredInDiscPositionID = discPositionByDiscAnimatorPhase.DiscPositionID;
					}
				}
				else
				{
					ch2_CabinetDisc_MG_TileDesc.TileActionObject.gameObject.transform.SetParent(this.TilesParentTransform);
					ch2_CabinetDisc_MG_TileDesc.StoredInDiscPositionID = string.Empty;
				}
				// The tile animator is released and stopped before CheckEndMG, so the finish test
				// sees the settled state.
				this.TilesMultilinearAnimator.AnimatedActionObject = null;
				this.TilesMultilinearAnimator.SetCurrentSpeedOnLinearAnimators(0f);
				this.TilesMultilinearAnimator.FinishingActionAnimation(from);
				this.CheckEndMG();
			}
			this.ClickOnTileInDiscButCannotMove = false;
		}
	}

	/// <summary>
	/// Mathf.DeltaAngle gives the shortest signed difference, so wrap-around is handled. For
	/// example, 358 against 2 differs by 4 and passes, while 350 against 10 differs by 20 and
	/// fails; the test is strict, so exactly 5 fails.
	/// </summary>
	private bool KontrolaUhla(float uholOdKtorehoPocitam, float testovanyUhol, float stupenVolnosti = 5f)
	{
		return Mathf.Abs(Mathf.DeltaAngle(uholOdKtorehoPocitam, testovanyUhol)) < stupenVolnosti;
	}

	/// <summary>
	/// Stops reported while input still drives the disc are ignored, and the refresh happens only
	/// once the disc rests on its own.
	/// </summary>
	private void DiscAngularAnimator_ObjectStoppedMovingEvent(ActionAnimatorTriggerBase animatorLinerar)
	{
		if (this.DiscAngularAnimator == null)
		{
			return;
		}
		if (this.DiscAngularAnimator.InInputManagerInfluence)
		{
			return;
		}
		this.RefreshAccessible();
		this.RefreshTilesCollidersSettings();
	}

	/// <summary>
	/// Every slot line is closed first, then each slot whose ranges contain the disc phase is
	/// reopened, so overlapping ranges can open more than one slot line.
	/// </summary>
	private void RefreshAccessible()
	{
		for (int i = 0; i < this.AllDiscPositions.Count; i++)
		{
			if (!(this.AllDiscPositions[i] == null))
			{
				this.TilesMultilinearAnimator.SetNotAccessible(this.AllDiscPositions[i].lineID, true);
			}
		}
		for (int j = 0; j < this.AllDiscPositions.Count; j++)
		{
			if (!(this.AllDiscPositions[j] == null))
			{
				if (this.AllDiscPositions[j].ContainThisPosition(this.DiscAngularAnimator.CurrentPhase))
				{
					this.TilesMultilinearAnimator.SetNotAccessible(this.AllDiscPositions[j].lineID, false);
				}
			}
		}
	}

	/// <summary>
	/// Colliders are enabled for loose tiles, for tiles stored in the slot now lined up, and for
	/// the disc; tiles in other slots keep their current collider state.
	/// </summary>
	private void RefreshTilesCollidersSettings()
	{
		for (int i = 0; i < this.AllTiles.Count; i++)
		{
			if (this.AllTiles[i] != null)
			{
				if (string.IsNullOrEmpty(this.AllTiles[i].StoredInDiscPositionID))
				{
					if (this.AllTiles[i].TileActionObject != null)
					{
						this.AllTiles[i].TileActionObject.ActionObjectCollider.enabled = true;
					}
				}
			}
		}
		CH2_CabinetDisc_MG_DiscPositionDesc discPositionByDiscAnimatorPhase = this.GetDiscPositionByDiscAnimatorPhase();
		if (discPositionByDiscAnimatorPhase != null)
		{
			for (int j = 0; j < this.AllTiles.Count; j++)
			{
				if (this.AllTiles[j] != null)
				{
					if (this.AllTiles[j].StoredInDiscPositionID.Equals(discPositionByDiscAnimatorPhase.DiscPositionID))
					{
						if (this.AllTiles[j].TileActionObject != null)
						{
							if (this.AllTiles[j].TileActionObject.ActionObjectCollider != null)
							{
								this.AllTiles[j].TileActionObject.ActionObjectCollider.enabled = true;
							}
						}
					}
				}
			}
		}
		if (this.DiscActionObject != null)
		{
			this.DiscActionObject.ActionObjectCollider.enabled = true;
		}
	}

	private void DeactivateAllColliders()
	{
		if (this.DiscActionObject != null)
		{
			if (this.DiscActionObject.ActionObjectCollider != null)
			{
				this.DiscActionObject.ActionObjectCollider.enabled = false;
			}
		}
		for (int i = 0; i < this.AllTiles.Count; i++)
		{
			if (this.AllTiles[i] != null)
			{
				if (this.AllTiles[i].TileActionObject != null)
				{
					this.AllTiles[i].TileActionObject.ActionObjectCollider.enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Collisions are passed to the tile animator only for the tile being dragged, never for the
	/// disc.
	/// </summary>
	public override void EnterCollider(ActionObject actionObject, Collider other)
	{
		base.EnterCollider(actionObject, other);
		if (actionObject != this.AnimatedActionObject)
		{
			return;
		}
		if (actionObject == this.DiscActionObject)
		{
			return;
		}
		this.TilesMultilinearAnimator.EnterCollider(actionObject, other);
	}

	/// <summary>
	/// Applies the same line, phase and 5-degree angle test as the release to each non-null tile;
	/// an empty list counts as finished.
	/// </summary>
	protected override bool IsMGFinished()
	{
		for (int i = 0; i < this.AllTiles.Count; i++)
		{
			if (!(this.AllTiles[i] == null))
			{
				if (!this.AllTiles[i].LastPositionIsInCorrect() || !this.KontrolaUhla(this.AllTiles[i].CorrectGlobalZAngle, this.AllTiles[i].TileActionObject.transform.rotation.eulerAngles.z, 5f))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Colliders are refreshed before slot accessibility on entry.
	/// </summary>
	public override void MinigameEnter()
	{
		base.MinigameEnter();
		this.RefreshTilesCollidersSettings();
		this.RefreshAccessible();
	}

	/// <summary>
	/// All disc and tile colliders are switched off on leaving, so nothing responds outside the
	/// minigame.
	/// </summary>
	public override void MinigameExit()
	{
		base.MinigameExit();
		this.DeactivateAllColliders();
	}

	[SerializeField]
	private List<CH2_CabinetDisc_MG_TileDesc> _allTiles = new List<CH2_CabinetDisc_MG_TileDesc>();

	[SerializeField]
	private ActionAnimatorMultiLinear _tilesMultilinearAnimator;

	[SerializeField]
	private ActionObject _discActionObject;

	[SerializeField]
	private ActionAnimatorTriggerMovableAngular _discAngularAnimator;

	[SerializeField]
	private Transform _discTransform;

	[SerializeField]
	private Transform _tilesParentTransform;

	[SerializeField]
	private List<CH2_CabinetDisc_MG_DiscPositionDesc> _allDiscPositions = new List<CH2_CabinetDisc_MG_DiscPositionDesc>();

	/// <summary>
	/// When true, a stored tile can be pulled out only through the slot it was loaded into.
	/// </summary>
	[SerializeField]
	public bool TileCanExitOnlyWhereItWasLoaded = true;

	[SerializeField]
	private float _tileInSlotMustBeAtLeast;

	/// <summary>
	/// Set when a press on a stored tile is refused, and cleared at the end of every tile release.
	/// </summary>
	private bool ClickOnTileInDiscButCannotMove;
}
