/*
 * Runs a pipe minigame in which two wheels rotate groups of segments chosen by a three-position
 * selector. At the start of a drag with no group active, InitActionAnimation reads the selector's
 * phase, records which wheel is held, starts that wheel's animator and collects the segments
 * listed for the selector position with their starting rotations. While the group is non-empty,
 * Update and UpdateActionAnimation turn each segment by the wheel's phase change since the drag
 * began. In the middle position the idle wheel is driven the opposite way through movement-delta
 * events. When a wheel snap ends, the group is cleared, both wheels' snaps are refilled from
 * AllWheelSnappings, stage transitions reopen and the finish check runs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public sealed class CH6_Pipe3MGActionAnimator : Base_MG_ActionAnimator
{
    [Header("Pipe selector for collider")]
    public ActionObject PipeSelector;
    public ActionAnimatorTriggerMovableAngular PipeSelectorAnimator;

    [Header("Pipe selector positions")]
    public PhaseInfo SelectorLeft;
    public PhaseInfo SelectorMid;
    public PhaseInfo SelectorRight;

    [Header("Wheels")]
    public ActionObject RightWhellActionObject;
    public ActionAnimatorTriggerMovableAngular RightWhellAnimator;

    public ActionObject LeftWhellActionObject;
    public ActionAnimatorTriggerMovableAngular LeftWhellAnimator;

    public List<PipeSegment> PipeSegments = new List<PipeSegment>();

    /// <summary>
    /// Segment IDs moved by each selector position; a segment is included when its ID appears in
    /// the list for the current position.
    /// </summary>
    public List<Int32> SelectorRightControllingIDs = new List<System.Int32>();
    public List<Int32> SelectorMidControllingIDs = new List<System.Int32>();
    public List<Int32> SelectorLeftControllingIDs = new List<System.Int32>();

    /// <summary>
    /// Copied back into both wheels at every snap end, because middle mode clears the idle wheel's
    /// snaps.
    /// </summary>
    public List<PhaseInfo> AllWheelSnappings = new List<PhaseInfo>();

    [NonSerialized]
    private List<PipeSegment> CurrentSegments = new List<PipeSegment>();

    private Boolean UsingRightWheel = default(System.Boolean);
    public enum SelectorStatusEnum
    {
        RightSide,
        Middle,
        LeftSide
    }
    private SelectorStatusEnum SelectorStatus = default(SelectorStatusEnum);
    /// <summary>
    /// Wheel phase at the start of the drag; segment rotation follows the phase difference from
    /// this value.
    /// </summary>
    private Single WheelStartingPhase;

    public override void Awake()
    {
        base.Awake();

        // presuwanie
        RightWhellAnimator.AnimatorSnapEnd += WheelAnimator_AnimatorSnapEnd;
        LeftWhellAnimator.AnimatorSnapEnd += WheelAnimator_AnimatorSnapEnd;

        // pre hody cez jeden wheel.
        RightWhellAnimator.AnimatorMovementDelta += RightWhellAnimator_AnimatorMovementDelta;
        LeftWhellAnimator.AnimatorMovementDelta += LeftWhellAnimator_AnimatorMovementDelta;
    }

    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        AnimatedActionObject = from;
        base.InitActionAnimation(firstPointOnInputPlane, from);

        // Blocked on every press; only WheelAnimator_AnimatorSnapEnd sets it back to true.
        StageManager.Instance.CanTransitionStage = false;

        // init swtich from selectorra.
        if (CurrentSegments.Count == 0)
        {
            // Any action object other than the right wheel is treated as the left wheel.
            UsingRightWheel = from == RightWhellActionObject;

            // zistit v ktorej polohe je Pipe Selector. na zaklade toho vysediet spravny fungujuci segment
            if (PhaseInfo.IsInPhaseRange(PipeSelectorAnimator.CurrentPhase, SelectorLeft))
            {
                SelectorStatus = SelectorStatusEnum.LeftSide;
            }
            else if (PhaseInfo.IsInPhaseRange(PipeSelectorAnimator.CurrentPhase, SelectorMid))
            {
                SelectorStatus = SelectorStatusEnum.Middle;
            }
            else if (PhaseInfo.IsInPhaseRange(PipeSelectorAnimator.CurrentPhase, SelectorRight))
            {
                SelectorStatus = SelectorStatusEnum.RightSide;
            }

            // init actual animator.
            if (UsingRightWheel)
            {
                RightWhellAnimator.InitActionAnimation(firstPointOnInputPlane, from);

                WheelStartingPhase = RightWhellAnimator.CurrentPhase;
            }
            else
            {
                LeftWhellAnimator.InitActionAnimation(firstPointOnInputPlane, from);

                WheelStartingPhase = LeftWhellAnimator.CurrentPhase;
            }

            switch (SelectorStatus)
            {
                case SelectorStatusEnum.RightSide:
                    for (int i = 0; i < PipeSegments.Count; i++)
                    {
                        if (SelectorRightControllingIDs.Contains(PipeSegments[i].ID))
                        {
                            PipeSegments[i].StartRotation = PipeSegments[i].SegmentGameObject.transform.localRotation.eulerAngles;
                            CurrentSegments.Add(PipeSegments[i]);
                        }
                    }
                    break;
                case SelectorStatusEnum.Middle:
                    for (int i = 0; i < PipeSegments.Count; i++)
                    {
                        if (SelectorMidControllingIDs.Contains(PipeSegments[i].ID))
                        {
                            PipeSegments[i].StartRotation = PipeSegments[i].SegmentGameObject.transform.localRotation.eulerAngles;
                            CurrentSegments.Add(PipeSegments[i]);
                        }
                    }
                    break;
                case SelectorStatusEnum.LeftSide:
                    for (int i = 0; i < PipeSegments.Count; i++)
                    {
                        if (SelectorLeftControllingIDs.Contains(PipeSegments[i].ID))
                        {
                            PipeSegments[i].StartRotation = PipeSegments[i].SegmentGameObject.transform.localRotation.eulerAngles;
                            CurrentSegments.Add(PipeSegments[i]);
                        }
                    }
                    break;
            }

            // ak je right a middle, odstran snapping z left
            if (UsingRightWheel && SelectorStatus == SelectorStatusEnum.Middle)
            {
                LeftWhellAnimator.Snaps.Clear();
            }

            // ak je lef a middle, odstran z pravej.
            if (!UsingRightWheel && SelectorStatus == SelectorStatusEnum.Middle)
            {
                RightWhellAnimator.Snaps.Clear();
            }
        }
    }

    public override void Update()
    {
        base.Update();
        if (!CurrentlyInMinigame)
        {
            return;
        }

        if (CurrentSegments.Count != 0)
        {
            UpdateWAT();
        }
    }
     
    /// <summary>
    /// Mirrors the right wheel onto the left only while the right wheel is held, the selector is in
    /// the middle and a group is active. Example: a delta of 5 is applied to the left wheel as -5,
    /// with its snapping turned off.
    /// </summary>
    private void RightWhellAnimator_AnimatorMovementDelta(Single movementDelta)
    {
        // ak nepouzivam left Actionobject
        if (!UsingRightWheel)
        {
            return;
        }

        // ak nie som vo fejze middle
        if(SelectorStatus != SelectorStatusEnum.Middle)
        {
            return;
        }

        if (CurrentSegments.Count != 0 && UsingRightWheel)
        {
            LeftWhellAnimator.Snapping = false;
            LeftWhellAnimator.AddAngleToCurrentDeltaEvent(-movementDelta);
        }
    }

    /// <summary>
    /// Counterpart of the handler above, mirroring the left wheel onto the right.
    /// </summary>
    private void LeftWhellAnimator_AnimatorMovementDelta(Single movementDelta)
    {
        // ak pouzivam right actionobject.
        if (UsingRightWheel)
        {
            return;
        }

        // ak nie som vo fejze middle
        if (SelectorStatus != SelectorStatusEnum.Middle)
        {
            return;
        }

        if (CurrentSegments.Count != 0 && !UsingRightWheel)
        {
            RightWhellAnimator.Snapping = false;
            RightWhellAnimator.AddAngleToCurrentDeltaEvent(-movementDelta);
        }
    }

    /// <summary>
    /// Angle = Lerp(start z, start z + 360, t) with t = Repeat(phase - WheelStartingPhase, 1), or 1
    /// - t when the segment's invert flag is set for that wheel. Example: start 90 and a phase
    /// change of 0.25 gives 180; inverted, t is 0.75 and the result is 360. The right wheel turns
    /// groups for RightSide and Middle, the left wheel for Middle and LeftSide.
    /// </summary>
    private void UpdateWAT()
    {
        if (UsingRightWheel)
        {
            switch (SelectorStatus)
            {
                case SelectorStatusEnum.RightSide:
                case SelectorStatusEnum.Middle:
                    for (int i = 0; i < CurrentSegments.Count; i++)
                    {
                        CurrentSegments[i].SegmentGameObject.transform.localRotation = Quaternion.Euler(0,0, Mathf.Lerp(CurrentSegments[i].StartRotation.z, CurrentSegments[i].StartRotation.z + 360, CurrentSegments[i].RightWheelInvert ? 1 - Mathf.Repeat(RightWhellAnimator.CurrentPhase - WheelStartingPhase, 1) : Mathf.Repeat(RightWhellAnimator.CurrentPhase - WheelStartingPhase, 1)));
                    }
                    break;
                case SelectorStatusEnum.LeftSide:
                    break;
            }
        }
        else
        {
            switch (SelectorStatus)
            {
                case SelectorStatusEnum.RightSide:
                    break;
                case SelectorStatusEnum.Middle:
                case SelectorStatusEnum.LeftSide:
                    for (int i = 0; i < CurrentSegments.Count; i++)
                    {
                        CurrentSegments[i].SegmentGameObject.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(CurrentSegments[i].StartRotation.z, CurrentSegments[i].StartRotation.z + 360, CurrentSegments[i].LeftWheelInvert ? 1- Mathf.Repeat(LeftWhellAnimator.CurrentPhase - WheelStartingPhase,1) : Mathf.Repeat(LeftWhellAnimator.CurrentPhase - WheelStartingPhase,1)));
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Raised by either wheel; ends the current group so the next press reads the selector again.
    /// </summary>
    private void WheelAnimator_AnimatorSnapEnd(ActionAnimatorTriggerMovableSimpleBase animatorLinerar, Boolean stoppedByUser)
    {
        CurrentSegments.Clear();
        LeftWhellAnimator.Snaps.Clear();
        LeftWhellAnimator.Snaps.AddRange(AllWheelSnappings);
        RightWhellAnimator.Snaps.Clear();
        RightWhellAnimator.Snaps.AddRange(AllWheelSnappings);
        StageManager.Instance.CanTransitionStage = true;

        // CheckMGFinish.
        CheckEndMG();
    }

    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint, from);
        // Input is forwarded only while a group is active, to the wheel chosen at the press.
        if (CurrentSegments.Count != 0)
        {
            if (UsingRightWheel)
            {
                RightWhellAnimator.UpdateActionAnimation(newInputPlanePoint, from);
            }
            else
            {
                LeftWhellAnimator.UpdateActionAnimation(newInputPlanePoint, from);
            }
            UpdateWAT();
        }
    }

    public override void FinishingActionAnimation(ActionObject from)
    {
        AnimatedActionObject = null;
        base.FinishingActionAnimation(from);

        if (CurrentSegments.Count != 0)
        {
            if (UsingRightWheel)
            {
                RightWhellAnimator.FinishingActionAnimation(from);
            }
            else
            {
                LeftWhellAnimator.FinishingActionAnimation(from);
            }
        }
    }

    /// <summary>
    /// Finished only when every segment is within 10 degrees of its CorrectZAngle, with wraparound
    /// handled by DeltaAngle; an empty list counts as finished.
    /// </summary>
    protected override Boolean IsMGFinished()
    {
        for (int i = 0; i < PipeSegments.Count; i++)
        {
            Vector3 rotationOfSegment = PipeSegments[i].SegmentGameObject.transform.localRotation.eulerAngles;
            Single repeat = Mathf.Repeat(rotationOfSegment.z, 360);
            Single min = Mathf.Clamp(PipeSegments[i].CorrectZAngle - 10, 0, 360);
            Single max = Mathf.Clamp(PipeSegments[i].CorrectZAngle + 10, 0, 360);

            if (Mathf.Abs(Mathf.DeltaAngle(repeat, PipeSegments[i].CorrectZAngle)) > 10)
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

    /// <summary>
    /// StartRotation is not serialized and is overwritten at each group start with the segment's
    /// current local rotation.
    /// </summary>
    [Serializable]
    public class PipeSegment
    {
        public Int32 ID;
        public GameObject SegmentGameObject;
        public Single CorrectZAngle;

        public Boolean RightWheelInvert;
        public Boolean LeftWheelInvert;

        [NonSerialized]
        public Vector3 StartRotation;
    }
}
