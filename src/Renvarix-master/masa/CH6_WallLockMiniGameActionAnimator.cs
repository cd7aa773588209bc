/*
 * Runs a lock puzzle in which a door wheel's phase selects one of several sliding locks and a
 * lever steps that lock one position up or down. The lever animator is driven by hand from this
 * animator's own Init, Update and Finishing calls, but only while a lock is selected. Update
 * slides the selected lock along its local x axis with the lever's phase. The lever's snap end
 * commits the step and checks whether every lock sits at an accepted position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class CH6_WallLockMiniGameActionAnimator : Base_MG_ActionAnimator
{
    /// <summary>
    /// CurrentPositionVal counts steps from the start position and stays within
    /// MaxDownPositionVal..MaxUpPositionVal because InitActionAnimation releases any lock that
    /// would move past a limit.
    /// </summary>
    [Serializable]
    public class VerticalLock
    {
        public GameObject VerLockObject;
        public PhaseInfo CorespondingPhase;
        [NonSerialized]
        public int CurrentPositionVal;
        public int MaxUpPositionVal = 1;
        public int MaxDownPositionVal = -1;
        public List<int> CorrectPositionValues = new List<int>();
        [NonSerialized]
        public Vector3 StartPosition = Vector3.zero;
    }

    public ActionAnimatorTriggerMovableAngular LeverAnimator;
    [Header("Vypln UpSnap, inak sa bere Down")]
    public PhaseInfo LeverUpSnap;
    public ActionAnimatorTriggerMovableAngular DoorWheelAnimator;
    /// <summary>
    /// The lock moved by the current lever drag; while it is null, the lever gets no input and snap
    /// ends are ignored.
    /// </summary>
    [NonSerialized]
    VerticalLock CurrentVerticalLock = null;
    bool CurrentLeverStartedFromUp = false;

    public List<VerticalLock> AllVerticalLocks = new List<VerticalLock>();

    public override void Awake()
    {
        base.Awake();

        LeverAnimator.AnimatorSnapEnd += LeverAnimator_AnimatorSnapEnd;
    }

    /// <summary>
    /// Start positions are captured in Start, after Awake, and every slide offset is measured from
    /// them.
    /// </summary>
    public override void Start()
    {
        base.Start();

        for (int i = 0; i < AllVerticalLocks.Count; i++)
        {
            AllVerticalLocks[i].StartPosition = AllVerticalLocks[i].VerLockObject.transform.localPosition;
        }
    }

    /// <summary>
    /// Returns the first lock whose CorespondingPhase contains the wheel phase, or null when the
    /// wheel is between locks.
    /// </summary>
    private VerticalLock GetVerticalLock(float phase)
    {
        for (int i = 0; i < AllVerticalLocks.Count; i++)
        {
            if(PhaseInfo.IsInPhaseRange(phase, AllVerticalLocks[i].CorespondingPhase))
            {
                return AllVerticalLocks[i];
            }
        }
        return null;
    }

    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        AnimatedActionObject = from;
        base.InitActionAnimation(firstPointOnInputPlane, from);

        // A lock is only picked when none is current, so a drag that begins while a lock is
        // selected does not switch locks.
        if (CurrentVerticalLock == null)
        {
            CurrentVerticalLock = GetVerticalLock(DoorWheelAnimator.CurrentPhase);
            if (CurrentVerticalLock == null)
            {
                return;
            }
            LeverAnimator.InitActionAnimation(firstPointOnInputPlane, from);
            // The lever counts as up only inside LeverUpSnap; any other phase is treated as down.
            CurrentLeverStartedFromUp = PhaseInfo.IsInPhaseRange(LeverAnimator.CurrentPhase, LeverUpSnap) ? true : false;

            // A lock already at its limit in the lever's direction is released at once, so later
            // Update and Finishing calls skip the lever and its snap end changes nothing.
            if (CurrentLeverStartedFromUp)
            {
                if (CurrentVerticalLock.CurrentPositionVal == CurrentVerticalLock.MaxUpPositionVal)
                { 
                    CurrentVerticalLock = null;
                }
            }
            else
            {
                if (CurrentVerticalLock.CurrentPositionVal == CurrentVerticalLock.MaxDownPositionVal)
                {
                    CurrentVerticalLock = null;
                }
            }
            
            
        }
    }

    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint, from);

        if (CurrentVerticalLock != null)
        {
            LeverAnimator.UpdateActionAnimation(newInputPlanePoint, from);
        }
    }

    public override void Update()
    {
        base.Update();

        if(CurrentlyInMinigame)
        {
            UpdateCurrentVerticalLock();
        }

    }

    public override void FinishingActionAnimation(ActionObject from)
    {
        AnimatedActionObject = null;
        base.FinishingActionAnimation(from);

        if(CurrentVerticalLock != null)
        {
            LeverAnimator.FinishingActionAnimation(from);
        }
    }

    private void UpdateCurrentVerticalLock()
    {
        if (CurrentVerticalLock == null)
        {
            return;
        }
        // Each position step is 0.1 units along local right. Example: value 1, started from up,
        // lever phase 0.5 places the lock 0.15 right of its start.
        Vector3 startPos = CurrentVerticalLock.StartPosition + Vector3.right * 1f * 0.1f * CurrentVerticalLock.CurrentPositionVal;
        int phaseModOfPhase = CurrentLeverStartedFromUp ? 1 : -1;
        Vector3 endPos = startPos + Vector3.right * 0.1f * phaseModOfPhase;

        // When starting from down, the phase is inverted so the lerp still runs from the current
        // position toward the next step.
        float phase = CurrentLeverStartedFromUp ? LeverAnimator.CurrentPhase : 1 - LeverAnimator.CurrentPhase;

        CurrentVerticalLock.VerLockObject.transform.localPosition = Vector3.Lerp(startPos, endPos, phase);
    }

    private void LeverAnimator_AnimatorSnapEnd(ActionAnimatorTriggerMovableSimpleBase animatorLinerar, bool stoppedByUser)
    {
        if (CurrentVerticalLock != null)
        {
            bool iAmUpCurrentTime = PhaseInfo.IsInPhaseRange(LeverAnimator.CurrentPhase, LeverUpSnap) ? true : false;

            // Only a lever that ended on the other side commits a step, +1 from up and -1 from
            // down; returning to the same side leaves the value as it was.
            if (CurrentLeverStartedFromUp == iAmUpCurrentTime)
            {
            }
            else
            {
                int phaseCoef = CurrentLeverStartedFromUp ? 1 : -1;
                CurrentVerticalLock.CurrentPositionVal += phaseCoef;
            }
         
            CurrentVerticalLock = null;
            CheckEndMG();
        }
    }

    /// <summary>
    /// Every lock must hold one of its CorrectPositionValues, so a lock with an empty list can
    /// never pass; with no locks at all the check passes.
    /// </summary>
    protected override bool IsMGFinished()
    {
        for (int i = 0; i < AllVerticalLocks.Count; i++)
        {
            if(!AllVerticalLocks[i].CorrectPositionValues.Contains(AllVerticalLocks[i].CurrentPositionVal))
            {
                return false;
            }
        }

        return true;
    }

    public override void MinigameEnter()
    {
        base.MinigameEnter();
    }

    public override void MinigameExit()
    {
        base.MinigameExit();
    }
}
