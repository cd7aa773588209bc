/*
 * Drives a board puzzle in which a main piece slides along the linked lines of a multi-line
 * animator and flips the knobs it passes. Input start, update and finish are forwarded to the
 * multi-line animator, and each finish checks whether the piece sits on the final line inside the
 * final phase range. Entering a knob's collider either records the current movement direction,
 * when the knob lies along the line in use, or hands the collider to the multi-line animator.
 * Leaving with the same direction flips the knob. Restart resets board, knobs and piece, while
 * entering and exiting the minigame switch every participating collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ch4_PavelBoardMiniGameActionAnimator : Base_MG_ActionAnimator
{
    public Collider ResetBtnCollider;
    
    public GameObject StartingMainObjectPosition;

    public ActionObject MainActionObject;

    public Collider MainActionObjectColliderReference;

    public List<CH4_PavelBoardKnobDesc> KnobDescriptors = new List<CH4_PavelBoardKnobDesc>();

    public ActionAnimatorMultiLinear BoardMultilinear;

    public ActionAnimatorTriggerMovableLinear FinalLinearAnimator;

    public PhaseInfo FinalAnimatorPhase;

    /// <summary>
    /// Blocks knob flips from ExitCollider for the frame after a restart, while the piece is being
    /// put back at its start.
    /// </summary>
    private bool IgnoreUnwantedFlip;

    public void REFLNODE_RestartMinigame()
    {
        BoardMultilinear.ResetToStartPosition(true);

        for (int i = 0; i < KnobDescriptors.Count; i++)
        {
            KnobDescriptors[i].Knob.InstantRestartToStartingPosition();
        }

        // StartCoroutine runs the routine up to its yield at once, so the flag is already true
        // when the piece is moved on the next line, and it clears on the following frame.
        StartCoroutine(IgnoreUnwantedFlipRoutine());

        MainActionObject.transform.position = StartingMainObjectPosition.transform.position;
    }

    private IEnumerator IgnoreUnwantedFlipRoutine()
    {
        IgnoreUnwantedFlip = true;
        yield return null;
        IgnoreUnwantedFlip = false;
    }

    public override void Start()
    {
        base.Start();

        BoardMultilinear.SetActionObjectOnLinearAnimators(MainActionObject);

        MainActionObject.ReactToColliders = true;

        // Knob colliders are created in each knob's own Awake, and this list is built from those
        // components.
        for (int i = 0; i < KnobDescriptors.Count; i++)
        {
            MainActionObject.ReactionColliders.Add(KnobDescriptors[i].Knob.KnobCollider);
        }
    }

    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        AnimatedActionObject = from;
        // Each input stage goes to the base first and then to the multi-line animator, so both
        // track the same drag.
        base.InitActionAnimation(firstPointOnInputPlane, from);

        BoardMultilinear.InitActionAnimation(firstPointOnInputPlane, from);
    }

    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint, from);

        BoardMultilinear.UpdateActionAnimation(newInputPlanePoint, from);
    }

    public override void FinishingActionAnimation(ActionObject from)
    {
        AnimatedActionObject = null;
        base.FinishingActionAnimation(from);

        BoardMultilinear.FinishingActionAnimation(from);

        // The end check runs after the multi-line animator has finished, so its current line and
        // phase are final for this drag.
        CheckEndMG();
    }


    /// <summary>
    /// Solved only when the active line is FinalLinearAnimator and its phase lies in
    /// FinalAnimatorPhase; any other line returns false without a phase test.
    /// </summary>
    protected override bool IsMGFinished()
    {
        if (BoardMultilinear.CurrentLine.linearAnimator != FinalLinearAnimator)
        {
            return false;
        }

        return PhaseInfo.IsInPhaseRange(BoardMultilinear.CurrentLine.linearAnimator.CurrentPhase, FinalAnimatorPhase);
    }

    /// <summary>
    /// Linear search by collider reference; returns null for any collider that does not belong to a
    /// knob.
    /// </summary>
    private CH4_PavelBoardKnobDesc FindKnobDesc(Collider col)
    {
        for (int i = 0; i < KnobDescriptors.Count; i++)
        {
            if (KnobDescriptors[i].Knob.KnobCollider == col)
            {
                return KnobDescriptors[i];
            }
        }

        return null;
    }

    public override void EnterCollider(ActionObject fromActionObject, Collider other)
    {
        base.EnterCollider(fromActionObject, other);

        CH4_PavelBoardKnobDesc desc = FindKnobDesc(other);

        // A knob whose orientation line is the line being travelled records that line's
        // DirectionOfMovement for the exit check. Otherwise direction is zeroed and the collider
        // is passed on to the multi-line animator.
        if (desc != null)
        {
            if (desc.Knob.Orientation == CH4_PavelBoardKnobOrientationEnum.Horizontal)
            {
                if (desc.Knob.HorizontalOrientationLine == BoardMultilinear.CurrentLine.linearAnimator)
                {
                    desc.direction = BoardMultilinear.CurrentLine.linearAnimator.DirectionOfMovement;
                }
                else
                {
                    desc.direction = 0;
                    BoardMultilinear.EnterCollider(fromActionObject, other);
                }
            }
            else if (desc.Knob.Orientation == CH4_PavelBoardKnobOrientationEnum.Vertical)
            {
                if (desc.Knob.VerticalOrientationLine == BoardMultilinear.CurrentLine.linearAnimator)
                {
                    desc.direction = BoardMultilinear.CurrentLine.linearAnimator.DirectionOfMovement;
                }
                else
                {
                    desc.direction = 0;
                    BoardMultilinear.EnterCollider(fromActionObject, other);
                }
            }
        }
    }

    public override void ExitCollider(ActionObject fromActionObject, Collider other)
    {
        base.ExitCollider(fromActionObject, other);

        CH4_PavelBoardKnobDesc desc = FindKnobDesc(other);

        if (desc != null)
        {
            // A flip happens only when entry recorded a nonzero direction and the piece leaves
            // moving the same way. Leaving with a different direction leaves the knob as it is.
            if (desc.direction != 0)
            {
                if (BoardMultilinear.CurrentLine.linearAnimator.DirectionOfMovement == desc.direction)
                {
                    if (!IgnoreUnwantedFlip)
                        desc.Knob.Flip();
                }
            }                                   
        }

    }

    public override void MinigameEnter()
    {
        base.MinigameEnter();

        // Entering enables the piece, every knob, the reference collider and the reset button;
        // MinigameExit disables exactly the same set.
        MainActionObject.ActionObjectCollider.enabled = true;

        for (int i = 0; i < KnobDescriptors.Count; i++)
        {
            KnobDescriptors[i].Knob.KnobCollider.enabled = true;
        }
        MainActionObjectColliderReference.enabled = true;
        ResetBtnCollider.enabled = true;
    }

    public override void MinigameExit()
    {
        base.MinigameExit();

        MainActionObject.ActionObjectCollider.enabled = false;

        for (int i = 0; i < KnobDescriptors.Count; i++)
        {
            KnobDescriptors[i].Knob.KnobCollider.enabled = false;
        }
        MainActionObjectColliderReference.enabled = false;
        ResetBtnCollider.enabled = false;
    }


}
