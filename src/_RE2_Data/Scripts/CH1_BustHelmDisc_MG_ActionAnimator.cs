/*
 * Runs a disc puzzle in which a rotating disc carries one tile at a time between outer slots.
 * Input is routed by which object is dragged: the disc itself goes to the angular animator, and
 * any other object goes to the linear slot animator. Tiles respond only while the disc is still
 * and lined up with a slot whose tile, or the disc's tile, is the one dragged. When the linear
 * animator fires its trigger at either end of its travel, the tile reference and transform parent
 * move between slot and disc. Each drop into a slot checks whether every slot holds its correct
 * object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One outer slot: the disc phase range that lines the disc up with it, the object now in it (null
/// when empty), and the object that must end there for the puzzle to be solved.
/// </summary>
[Serializable]
public class CH1_BustHelmDisc_MG_SlotDesc
{
    public PhaseInfo DiscPhaseInfo;

    public ActionObject ActionObjectInSlot;

    public ActionObject ActionObjectCorrect;
}

public class CH1_BustHelmDisc_MG_ActionAnimator : Base_MG_ActionAnimator
{
    [SerializeField]
    private ActionAnimatorTriggerMovableAngular _discAnimator;

    [SerializeField]
    private ActionAnimatorTriggerMovableLinear _discSlotAnimator;

    [SerializeField]
    private PhaseInfo _discSlotTriggerStartPhase;

    [SerializeField]
    private PhaseInfo _discSlotTriggerEndPhase;

    [SerializeField]
    private ActionObject _discActionObject;

    /// <summary>
    /// Tile the disc currently carries, or null. The transfer methods swap it with a slot's
    /// ActionObjectInSlot, so a tile is referenced by either the disc or one slot, not both.
    /// </summary>
    [SerializeField]
    private ActionObject _actionObjectInDiscSlot;

    [SerializeField]
    private Transform _discRoot;

    [SerializeField]
    private Transform _tilesRoot;

    [SerializeField]
    private List<CH1_BustHelmDisc_MG_SlotDesc> _outskirtSlots = new List<CH1_BustHelmDisc_MG_SlotDesc>();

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

    public ActionAnimatorTriggerMovableAngular DiscAnimator
    {
        get
        {
            return this._discAnimator;
        }
        set
        {
            this._discAnimator = value;
        }
    }

    public ActionAnimatorTriggerMovableLinear DiscSlotAnimator
    {
        get
        {
            return this._discSlotAnimator;
        }
        set
        {
            this._discSlotAnimator = value;
        }
    }

    public PhaseInfo DiscSlotTriggerEndPhase
    {
        get
        {
            return this._discSlotTriggerEndPhase;
        }
        set
        {
            this._discSlotTriggerEndPhase = value;
        }
    }

    public PhaseInfo DiscSlotTriggerStartPhase
    {
        get
        {
            return this._discSlotTriggerStartPhase;
        }
        set
        {
            this._discSlotTriggerStartPhase = value;
        }
    }

    public List<CH1_BustHelmDisc_MG_SlotDesc> OutskirtSlots
    {
        get
        {
            return this._outskirtSlots;
        }
        set
        {
            if (value == null)
            {
                return;
            }
            this._outskirtSlots = value;
        }
    }

    public ActionObject ActionObjectInDiscSlot
    {
        get
        {
            return this._actionObjectInDiscSlot;
        }
        set
        {
            this._actionObjectInDiscSlot = value;
        }
    }

    public Transform TilesRoot
    {
        get
        {
            return this._tilesRoot;
        }
        set
        {
            this._tilesRoot = value;
        }
    }

    public Transform DiscRoot
    {
        get
        {
            return this._discRoot;
        }
        set
        {
            this._discRoot = value;
        }
    }

    public override void Start()
    {
        if (this.DiscAnimator == null)
        {
            Logging.LogError("CH1_BustHelmDisc_MG_ActionAnimator DiscAngularAnimator is null!", 11);
        }
        if (this.DiscSlotAnimator == null)
        {
            Logging.LogError("CH1_BustHelmDisc_MG_ActionAnimator DiscSlotLinearAnimator is null!", 11);
        }
        // This subscription is what drives tile transfers; without it drags would animate but
        // never change slot contents.
        this.DiscSlotAnimator.OrdinaryTriggerEvent += this.DiscSlotLinearAnimator_OrdinaryTriggerEvent;
    }

    /// <summary>
    /// Compares by reference, so a slot whose current and correct objects are both null also
    /// passes, and an empty slot list counts as finished. With three slots where the second holds a
    /// wrong tile, the loop returns false at index 1.
    /// </summary>
    protected override bool IsMGFinished()
    {
        for (int i = 0; i < this.OutskirtSlots.Count; i++)
        {
            if (this.OutskirtSlots[i].ActionObjectInSlot != this.OutskirtSlots[i].ActionObjectCorrect)
            {
                return false;
            }
        }
        return true;
    }

    private void DiscSlotLinearAnimator_OrdinaryTriggerEvent(ActionAnimatorTriggerBase animatorLinerar)
    {
        // The start range is the disc side of the slide, matching the InitPhase of 0 used for a
        // tile already in the disc. The end range is the slot side. If the phase falls in both
        // ranges, the start check wins.
        if (PhaseInfo.IsInPhaseRange(this.DiscSlotAnimator.CurrentPhase, this.DiscSlotTriggerStartPhase))
        {
            this.PutObjectIntoDisc();
        }
        else if (PhaseInfo.IsInPhaseRange(this.DiscSlotAnimator.CurrentPhase, this.DiscSlotTriggerEndPhase))
        {
            this.PutObjectIntoSlot();
        }
    }

    /// <summary>
    /// Acts only when the disc faces a slot that holds a tile. Reparenting under DiscRoot makes the
    /// tile rotate with the disc afterwards.
    /// </summary>
    private void PutObjectIntoDisc()
    {
        CH1_BustHelmDisc_MG_SlotDesc slotDesc = this.FindDescByDiscPosition();
        if (slotDesc == null)
        {
            return;
        }
        if (slotDesc.ActionObjectInSlot == null)
        {
            return;
        }
        this.ActionObjectInDiscSlot = slotDesc.ActionObjectInSlot;
        slotDesc.ActionObjectInSlot = null;
        this.ActionObjectInDiscSlot.transform.SetParent(this.DiscRoot);
    }

    /// <summary>
    /// Reparenting under TilesRoot keeps the dropped tile in place when the disc turns again.
    /// CheckEndMG runs here because a placement is the only step that can complete the puzzle.
    /// </summary>
    private void PutObjectIntoSlot()
    {
        if (this.ActionObjectInDiscSlot == null)
        {
            return;
        }
        CH1_BustHelmDisc_MG_SlotDesc slotDesc = this.FindDescByDiscPosition();
        if (slotDesc == null)
        {
            return;
        }
        slotDesc.ActionObjectInSlot = this.ActionObjectInDiscSlot;
        this.ActionObjectInDiscSlot = null;
        slotDesc.ActionObjectInSlot.transform.SetParent(this.TilesRoot);
        this.CheckEndMG();
    }

    /// <summary>
    /// Returns the first slot whose phase range contains the disc's current phase, so list order
    /// settles overlapping ranges. It returns null while the disc sits between slots.
    /// </summary>
    private CH1_BustHelmDisc_MG_SlotDesc FindDescByDiscPosition()
    {
        for (int i = 0; i < this.OutskirtSlots.Count; i++)
        {
            if (PhaseInfo.IsInPhaseRange(this.DiscAnimator.CurrentPhase, this.OutskirtSlots[i].DiscPhaseInfo))
            {
                return this.OutskirtSlots[i];
            }
        }
        return null;
    }

    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        if (from == this.DiscActionObject)
        {
            this.DiscAnimator.UpdateActionAnimation(newInputPlanePoint, from);
        }
        else
        {
            // Tiles cannot slide while the disc is turning, because the aligned slot could change
            // mid-drag.
            if (this.DiscAnimator.ActionObjectMoving)
            {
                return;
            }
            CH1_BustHelmDisc_MG_SlotDesc slotDesc = this.FindDescByDiscPosition();
            if (slotDesc == null)
            {
                return;
            }
            // With both the aligned slot and the disc occupied there is nowhere to move a tile, so
            // the drag is ignored.
            if (slotDesc.ActionObjectInSlot != null && this.ActionObjectInDiscSlot != null)
            {
                return;
            }
            // Only the tile in the aligned slot or the one on the disc may be dragged; any other
            // tile is ignored.
            if (slotDesc.ActionObjectInSlot != from && this.ActionObjectInDiscSlot != from)
            {
                return;
            }
            this.DiscSlotAnimator.UpdateActionAnimation(newInputPlanePoint, from);
        }
    }

    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        if (from == this.DiscActionObject)
        {
            // The disc cannot start turning while a tile is mid-slide.
            if (this.DiscSlotAnimator.ActionObjectMoving)
            {
                return;
            }
            this.DiscAnimator.InitActionAnimation(firstPointOnInputPlane, from);
        }
        else
        {
            if (this.DiscAnimator.ActionObjectMoving)
            {
                return;
            }
            CH1_BustHelmDisc_MG_SlotDesc slotDesc = this.FindDescByDiscPosition();
            if (slotDesc == null)
            {
                return;
            }
            if (slotDesc.ActionObjectInSlot != null && this.ActionObjectInDiscSlot != null)
            {
                return;
            }
            if (slotDesc.ActionObjectInSlot != from && this.ActionObjectInDiscSlot != from)
            {
                return;
            }
            // One linear animator serves every tile. It is rebound to the dragged object, set to
            // start at phase 0 when the tile begins on the disc or phase 1 when it begins in the
            // slot, and reinitialised so the object snaps to that start before the drag begins.
            if (this.ActionObjectInDiscSlot == from)
            {
                this.DiscSlotAnimator.InitPhase = 0f;
            }
            else
            {
                this.DiscSlotAnimator.InitPhase = 1f;
            }
            this.DiscSlotAnimator.AnimatedActionObject = from;
            this.DiscSlotAnimator.InitObjectPositionOnStartUp = true;
            this.DiscSlotAnimator.InitActionAnimator();
            this.DiscSlotAnimator.InitActionAnimation(firstPointOnInputPlane, from);
        }
    }

    /// <summary>
    /// Uses the same routing and the same guards as UpdateActionAnimation, so a release of a tile
    /// that fails the guards is ignored.
    /// </summary>
    public override void FinishingActionAnimation(ActionObject from)
    {
        if (from == this.DiscActionObject)
        {
            this.DiscAnimator.FinishingActionAnimation(from);
        }
        else
        {
            if (this.DiscAnimator.ActionObjectMoving)
            {
                return;
            }
            CH1_BustHelmDisc_MG_SlotDesc slotDesc = this.FindDescByDiscPosition();
            if (slotDesc == null)
            {
                return;
            }
            if (slotDesc.ActionObjectInSlot != null && this.ActionObjectInDiscSlot != null)
            {
                return;
            }
            if (slotDesc.ActionObjectInSlot != from && this.ActionObjectInDiscSlot != from)
            {
                return;
            }
            this.DiscSlotAnimator.FinishingActionAnimation(from);
        }
    }
}
