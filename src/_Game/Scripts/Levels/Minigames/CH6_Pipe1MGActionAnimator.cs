/*
 * Drives a pipe minigame where one handle either slides vertically between stacked segments or
 * turns the segment it sits on. On the first update of a drag that moves away from the press
 * point, UpdateActionAnimation picks the handle's linear animator if the drag is mostly vertical
 * or the segment is a special case; otherwise it picks that segment's angular animator. Later
 * updates and collider events go to the chosen animator. Rail flags and each segment's rotation,
 * snapped to quarter turns by Rotate, decide which neighbours the handle can reach and which side
 * it lands on. On release, FinishingActionAnimation commits the new segment index and side from
 * the linear phase, and snap-end events clear ExpectingEndSnap, with an angular snap end also
 * running the finish check.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public sealed class CH6_Pipe1MGActionAnimator : Base_MG_ActionAnimator
{
    /// <summary>
    /// Phase ranges of the linear handle animator that count as arriving at the segment above or
    /// below when the drag is released; FinishingActionAnimation tests the up range first.
    /// </summary>
    [Header("Snaps for Handle Linear")]
    public PhaseInfo HandleLinearUpSnapPhaseInfo;
    public PhaseInfo HandleLinearDownSnapPhaseInfo;

    public ActionObject HandleActionObject;
    public ActionAnimatorTriggerMovableLinear HandleLinearAnimator;

    /// <summary>
    /// Ordered top to bottom: GetSegmentsAround treats index - 1 as above and index + 1 as below,
    /// and CurrentSegmentIndex indexes this list starting at 0.
    /// </summary>
    public List<Pipe1Segment> PipeSegments = new List<Pipe1Segment>();

    /// <summary>
    /// Compared with the absolute dot of the drag direction and Vector3.down; with 0.75 a drag
    /// within about 41 degrees of vertical, up or down, selects the linear animator.
    /// </summary>
    [Range(0, 1)]
    [Header("If ABS(Dot) > DotTreshold tak som na Linear Animatore!")]
    public float DotTreshold = 0.75f; // o kolko treba by sa malo hybat handle, pokial sa hybem vo Vertical TRUE

    /// <summary>
    /// The handle's segment and its side in that segment's unrotated frame, starting at segment 0,
    /// Front.
    /// </summary>
    System.Int32 CurrentSegmentIndex = default(System.Int32);
    PipePosition CurrentPositionInCurrentSegment = default(PipePosition);
    /// <summary>
    /// Sides the handle would land on in the neighbour above or below, filled by
    /// InitHandleLinearAnimator and reset to NONE after each release.
    /// </summary>
    PipePosition whereIWouldEndUpToAbove = PipePosition.NONE;
    PipePosition whereIWouldEndUpToBelow = PipePosition.NONE;

    /// <summary>
    /// Chosen once per drag in UpdateActionAnimation and set back to null on release, so between
    /// drags nothing is forwarded.
    /// </summary>
    ActionAnimatorTriggerMovableSimpleBase CurrentAnimator = default(ActionAnimatorTriggerMovableSimpleBase);

    private enum PipePosition
    {
        Front,
        Left,
        Back,
        Right, NONE
    }

    /// <summary>
    /// True from a release with an active animator until a snap-end event; while it is true, new
    /// presses and updates are ignored, so a drag cannot start during a snap.
    /// </summary>
    System.Boolean ExpectingEndSnap;
    public override void Awake()
    {
        base.Awake();

        for (int i = 0; i < PipeSegments.Count; i++)
        {
            // Segments without an angular animator are not subscribed; choosing angular mode on
            // one leaves CurrentAnimator null and the drag has no effect.
            if (PipeSegments[i].SegmentAngularAnimator != null)
            {
                PipeSegments[i].SegmentAngularAnimator.AnimatorSnapEnd += SegmentAngularAnimator_AnimatorSnapEnd;
                PipeSegments[i].SegmentAngularAnimator.AnimatorSnapStart += SegmentAngularAnimator_AnimatorSnapStart;
            }
        }

        // handle animator
        HandleLinearAnimator.AnimatorSnapEnd += HandleLinearAnimator_AnimatorSnapEnd;
        HandleLinearAnimator.AnimatorSnapStart += HandleLinearAnimator_AnimatorSnapStart;
    }

    System.Boolean StartingNewInput = default(System.Boolean);
    Vector3 NewInputPosOnInputPlane = default(Vector3);
    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        AnimatedActionObject = from;

        base.InitActionAnimation(firstPointOnInputPlane, from);
        // Only the press point is stored here; the animator is chosen on the first update that
        // moves, because the drag direction is needed for that choice.
        if (!ExpectingEndSnap)
        {
            StartingNewInput = true;
            NewInputPosOnInputPlane = firstPointOnInputPlane;
        }
    }

    /// <summary>
    /// Returns the segment at the index or null when out of range, and the neighbours or null at
    /// the list ends. Example with three segments and index 0: above is null, below is segment 1.
    /// </summary>
    private Pipe1Segment GetSegmentsAround(Int32 currentSegment, out Pipe1Segment segAbove,out Pipe1Segment segBelow)
    {
        segAbove = null;
        segBelow = null;
        Pipe1Segment _current = null;

        if(currentSegment >= 0 && currentSegment < PipeSegments.Count)
        {
            _current = PipeSegments[currentSegment];
        }
        if(currentSegment > 0)
        {
            segAbove = PipeSegments[currentSegment - 1];
        }

        if(currentSegment < PipeSegments.Count-1)
        {
            segBelow = PipeSegments[currentSegment + 1];
        }

        return _current;
    }

    /// <summary>
    /// Maps an unrotated side to the side it faces after the segment's z rotation, or
    /// SpecialCaseRotation for special cases. The angle is wrapped into 0 to 360 and must lie
    /// within 10 degrees of 0, 90, 180 or 270; each quarter turn moves Front to Left to Back to
    /// Right to Front. Example: 275 falls in the 270 band, so Front becomes Right.
    /// </summary>
    private PipePosition Rotate(Pipe1Segment fromSegment, PipePosition notRotatedPosition)
    {
        if(notRotatedPosition == PipePosition.NONE)
        {
            return PipePosition.NONE;
        }

        Single rot = 0f;

        if (fromSegment.UseAsSpecialCase)
        {
            rot = fromSegment.SpecialCaseRotation;
        }
        else
        {
            rot = fromSegment.SegmentGameObject.transform.localRotation.eulerAngles.z;    
        }

        Single repeat = Mathf.Repeat(rot, 360);
        Single min = Mathf.Clamp(0 - 10, 0, 360);
        Single max = Mathf.Clamp(0 + 10, 0, 360);

        // The low end of the zero band clamps to 0, so angles just below zero such as 355 are
        // caught by the repeat >= 350 test.
        if ((repeat <= max && repeat >= min) || repeat >= 360 - 10)
        {
            return notRotatedPosition;
        }

        min = Mathf.Clamp(90 - 10, 0, 360);
        max = Mathf.Clamp(90 + 10, 0, 360);

        if (repeat <= max && repeat >= min)
        {
            switch (notRotatedPosition)
            {
                case PipePosition.Front:
                    return PipePosition.Left;
                case PipePosition.Left:
                    return PipePosition.Back;
                case PipePosition.Back:
                    return PipePosition.Right;
                case PipePosition.Right:
                    return PipePosition.Front;
                default:
                    return PipePosition.NONE;
            }
        }

        min = Mathf.Clamp(180 - 10, 0, 360);
        max = Mathf.Clamp(180 + 10, 0, 360);

        if (repeat <= max && repeat >= min)
        {
            switch (notRotatedPosition)
            {
                case PipePosition.Front:
                    return PipePosition.Back;
                case PipePosition.Left:
                    return PipePosition.Right;
                case PipePosition.Back:
                    return PipePosition.Front;
                case PipePosition.Right:
                    return PipePosition.Left;
                default:
                    return PipePosition.NONE;
            }
        }

        min = Mathf.Clamp(270 - 10, 0, 360);
        max = Mathf.Clamp(270 + 10, 0, 360);

        if (repeat <= max && repeat >= min)
        {
            switch (notRotatedPosition)
            {
                case PipePosition.Front:
                    return PipePosition.Right;
                case PipePosition.Left:
                    return PipePosition.Front;
                case PipePosition.Back:
                    return PipePosition.Left;
                case PipePosition.Right:
                    return PipePosition.Back;
                default:
                    return PipePosition.NONE;
            }
        }

        // Angles between the bands, such as 45, give NONE.
        return PipePosition.NONE;
    }

    /// <summary>
    /// Tries the rails in the order Front, Left, Back, Right, and the first rail whose rotated side
    /// equals realPosition wins; whereEnd is that rail's unrotated side. Example: a segment at 90
    /// with LeftRail and realPosition Back gives Rotate(Left) = Back, so whereEnd is Left.
    /// </summary>
    private Boolean FindPosiblePrechod(PipePosition realPosition, Pipe1Segment onThisSegment, out PipePosition whereEnd)
    {
        whereEnd = PipePosition.NONE;

        // ak mas front.
        if (onThisSegment.FrontRail)
        {
            PipePosition rotatedPosition = Rotate(onThisSegment, PipePosition.Front);
            if (rotatedPosition == realPosition)
            {
                whereEnd = PipePosition.Front;
                return true;
            }
        }
        if (onThisSegment.LeftRail)
        {
            PipePosition rotatedPosition = Rotate(onThisSegment, PipePosition.Left);
            if (rotatedPosition == realPosition)
            {
                whereEnd = PipePosition.Left;
                return true;
            }
        }
        if (onThisSegment.BackRail)
        {
            PipePosition rotatedPosition = Rotate(onThisSegment, PipePosition.Back);
            if (rotatedPosition == realPosition)
            {
                whereEnd = PipePosition.Back;
                return true;
            }
        }
        if (onThisSegment.RightRail)
        {
            PipePosition rotatedPosition = Rotate(onThisSegment, PipePosition.Right);
            if (rotatedPosition == realPosition)
            {
                whereEnd = PipePosition.Right;
                return true;
            }
        }

        return false;
    }

    private Boolean IsPossibleToMoveHere(Pipe1Segment fromSegment, PipePosition positionInFromSegment, Pipe1Segment toHere, out PipePosition whereIWouldEndUp)
    {
        whereIWouldEndUp = PipePosition.NONE;
        if(toHere == null)
        {
            return false;
        }

        // The handle's side is first turned into the direction it faces using the source segment's
        // rotation, then matched against the target's rails.
        PipePosition rotatedPosition = Rotate(fromSegment, positionInFromSegment);
        Boolean isPossible = FindPosiblePrechod(rotatedPosition, toHere, out whereIWouldEndUp);

        return isPossible;
    }

    private void InitHandleLinearAnimator(Pipe1Segment segAbove, Pipe1Segment segCur, Pipe1Segment segBelow)
    {
        Boolean possibleToAbove = IsPossibleToMoveHere(segCur, CurrentPositionInCurrentSegment, segAbove, out whereIWouldEndUpToAbove);
        Boolean possibleToBelow = IsPossibleToMoveHere(segCur, CurrentPositionInCurrentSegment, segBelow, out whereIWouldEndUpToBelow);

        // Unreachable directions collapse that end of the track onto the current segment's handle
        // point.
        if (possibleToAbove)
        {
            HandleLinearAnimator.StartObject = segAbove.PointForHandle.transform;
        }
        else
        {
            HandleLinearAnimator.StartObject = segCur.PointForHandle.transform;
        }

        if (possibleToBelow)
        {
            HandleLinearAnimator.EndObject = segBelow.PointForHandle.transform;
        }
        else
        {
            HandleLinearAnimator.EndObject = segCur.PointForHandle.transform;
        }

        // nastav init Phase.
        if (possibleToAbove && possibleToBelow)
        {
            HandleLinearAnimator.InitPhase = 0.5f;
        }
        else if (!possibleToAbove && possibleToBelow)
        {
            HandleLinearAnimator.InitPhase = 0;
        }
        else if (possibleToAbove && !possibleToBelow)
        {
            HandleLinearAnimator.InitPhase = 1;
        }
        else
        {
            HandleLinearAnimator.InitPhase = 0.5f;
        }

        // nineho nepotrebujem.
        HandleLinearAnimator.TrueInitAnimator();
    }

    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint, from);
        if (!ExpectingEndSnap)
        {
            // first update.
            if (StartingNewInput && NewInputPosOnInputPlane != newInputPlanePoint)
            {
                Pipe1Segment segAbove, segBelow;
                Pipe1Segment segCur;
                segCur = GetSegmentsAround(CurrentSegmentIndex, out segAbove, out segBelow);

                // dot.
                Single dot = Vector3.Dot((newInputPlanePoint - NewInputPosOnInputPlane).normalized, Vector3.down);
                // Special-case segments always take the linear path, so they are never turned by
                // hand.
                if(Mathf.Abs(dot) > DotTreshold || segCur.UseAsSpecialCase)
                {
                    // init vertical animator
                    InitHandleLinearAnimator(segAbove, segCur, segBelow);
                    CurrentAnimator = HandleLinearAnimator;
                }
                else
                {
                    // init angular animator
                    CurrentAnimator = segCur.SegmentAngularAnimator;
                    // setnut handle ako child ciel. teraz
                    HandleActionObject.transform.SetParent(segCur.SegmentGameObject.transform);
                }

                if (CurrentAnimator != null)
                {
                    // The chosen animator starts from the current point, not the press point.
                    CurrentAnimator.InitActionAnimation(newInputPlanePoint, from);
                }

                StartingNewInput = false;
            }
            else  // other updates.
            {
                if (CurrentAnimator != null)
                {
                    CurrentAnimator.UpdateActionAnimation(newInputPlanePoint, from);
                }
            }
        }
    }

    public override void FinishingActionAnimation(ActionObject from)
    {
        AnimatedActionObject = null;
        base.FinishingActionAnimation(from);

        StartingNewInput = false;

        // ak by som nepustil hned, tak je expected end snap vo fejze.
        if (!ExpectingEndSnap)
        {
            if (CurrentAnimator != null)
            {
                // Set before the sub-animator is finished, so a snap-end raised during that call
                // clears it and is not overwritten afterwards.
                ExpectingEndSnap = true;

                if (CurrentAnimator == HandleLinearAnimator)
                {
                    // vysledky.
                    if (whereIWouldEndUpToAbove != PipePosition.NONE && PhaseInfo.IsInPhaseRange(CurrentAnimator.CurrentPhase, HandleLinearUpSnapPhaseInfo))
                    {
                        // takze som hore
                        CurrentSegmentIndex--;
                        CurrentPositionInCurrentSegment = whereIWouldEndUpToAbove;
                    }
                    else if (whereIWouldEndUpToBelow != PipePosition.NONE && PhaseInfo.IsInPhaseRange(CurrentAnimator.CurrentPhase, HandleLinearDownSnapPhaseInfo))
                    {
                        // som dole
                        CurrentSegmentIndex++;
                        CurrentPositionInCurrentSegment = whereIWouldEndUpToBelow;
                    }
                }

                CurrentAnimator.FinishingActionAnimation(from);
                CurrentAnimator = null;
                whereIWouldEndUpToAbove = PipePosition.NONE;
                whereIWouldEndUpToBelow = PipePosition.NONE;
            }
        }
    }

    private void HandleLinearAnimator_AnimatorSnapStart(ActionAnimatorTriggerMovableSimpleBase animatorLinerar, Boolean stoppedByUser)
    {
        // Stage transitions stay blocked while any snap animates and are allowed again at the
        // matching snap end.
        StageManager.Instance.CanTransitionStage = false;
    }

    private void SegmentAngularAnimator_AnimatorSnapStart(ActionAnimatorTriggerMovableSimpleBase animatorLinerar, Boolean stoppedByUser)
    {
        StageManager.Instance.CanTransitionStage = false;
    }

    private void HandleLinearAnimator_AnimatorSnapEnd(ActionAnimatorTriggerMovableSimpleBase animatorLinerar, Boolean stoppedByUser)
    {
        StageManager.Instance.CanTransitionStage = true;
        ExpectingEndSnap = false;
    }

    /// <summary>
    /// Only the angular snap end checks for completion, since only segment rotations are compared
    /// by IsMGFinished.
    /// </summary>
    private void SegmentAngularAnimator_AnimatorSnapEnd(ActionAnimatorTriggerMovableSimpleBase animatorLinerar, Boolean stoppedByUser)
    {
        StageManager.Instance.CanTransitionStage = true;
        ExpectingEndSnap = false;

        CheckEndMG();
    }

    /// <summary>
    /// Each of the four flags stays true only if every non-special segment is within 10 degrees of
    /// its SolutionN. DeltaAngle handles wraparound, so 355 against 0 is 5 apart. Matching any one
    /// set finishes the game, and with no non-special segments all flags stay true.
    /// </summary>
    protected override Boolean IsMGFinished()
    {
        Boolean finished_1 = true;
        Boolean finished_2 = true;
        Boolean finished_3 = true;
        Boolean finished_4 = true;

        for (int i = 0; i < PipeSegments.Count; i++)
        {
            if (PipeSegments[i].UseAsSpecialCase)
            {
                continue;
            }
            Vector3 rotationOfSegment = PipeSegments[i].SegmentGameObject.transform.localRotation.eulerAngles;
            Single repeat = Mathf.Repeat(rotationOfSegment.z, 360);
            Single min1 = Mathf.Clamp(PipeSegments[i].Solution1 - 10, 0, 360);
            Single max1 = Mathf.Clamp(PipeSegments[i].Solution1 + 10, 0, 360);
            Single min2 = Mathf.Clamp(PipeSegments[i].Solution2 - 10, 0, 360);
            Single max2 = Mathf.Clamp(PipeSegments[i].Solution2 + 10, 0, 360);
            Single min3 = Mathf.Clamp(PipeSegments[i].Solution3 - 10, 0, 360);
            Single max3 = Mathf.Clamp(PipeSegments[i].Solution3 + 10, 0, 360);
            Single min4 = Mathf.Clamp(PipeSegments[i].Solution4 - 10, 0, 360);
            Single max4 = Mathf.Clamp(PipeSegments[i].Solution4 + 10, 0, 360);
            

            if (Mathf.Abs(Mathf.DeltaAngle(repeat, PipeSegments[i].Solution1)) > 10)
            {
                finished_1 = false;
            }

            if (Mathf.Abs(Mathf.DeltaAngle(repeat, PipeSegments[i].Solution2)) > 10)
            {
                finished_2 = false;
            }

            if (Mathf.Abs(Mathf.DeltaAngle(repeat, PipeSegments[i].Solution3)) > 10)
            {
                finished_3 = false;
            } 
            
            if (Mathf.Abs(Mathf.DeltaAngle(repeat, PipeSegments[i].Solution4)) > 10)
            {
                finished_4 = false;
            }
        }

        if(finished_1 || finished_2 || finished_3 || finished_4)
        {
            return true;
        }

        return false;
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
    /// Rail flags are in the segment's unrotated frame; Solution values are degrees compared with
    /// the local z rotation of SegmentGameObject.
    /// </summary>
    [Serializable]
    public class Pipe1Segment
    {
        public GameObject PointForHandle;
        [Header("Rotated GO, Used for MGFinish")]
        public GameObject SegmentGameObject;
        public ActionAnimatorTriggerMovableAngular SegmentAngularAnimator;

        public Boolean FrontRail;
        public Boolean LeftRail;
        public Boolean BackRail;
        public Boolean RightRail;

        [Header("Special Case")]
        public Boolean UseAsSpecialCase;
        public Single SpecialCaseRotation;

        public Single Solution1;
        public Single Solution2;
        public Single Solution3;
        public Single Solution4;
    }

    public override void EnterCollider(ActionObject fromActionObject, Collider other)
    {
        base.EnterCollider(fromActionObject, other);


        // Collider events reach only the animator chosen for the current drag.
        if(CurrentAnimator != null)
        {
            CurrentAnimator.EnterCollider(fromActionObject, other);
        }
    }

    public override void ExitCollider(ActionObject fromActionObject, Collider other)
    {
        base.ExitCollider(fromActionObject, other);
        if (CurrentAnimator != null)
        {
            CurrentAnimator.ExitCollider(fromActionObject, other);
        }
    }

}
