/*
 * Runs a puzzle with three number selectors and three lower selectors, each rotated by an angular
 * drag animator. All six animators report to the same three handlers: starting to move blocks
 * stage transitions, starting to snap disables every selector collider, and ending the snap
 * re-enables them and runs the end check. IsMGFinished passes only when each lower selector rests
 * in one of its correct phase ranges and the values picked by the three number selectors add up,
 * column by column, to the configured sums. The same evaluation also turns three counter dials to
 * show the current column sums, through a coroutine that restarts on every evaluation.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

public sealed class CH6_RatiosMGActionAnimator : Base_MG_ActionAnimator 
{
    /// <summary>
    /// One detent of a number selector: when the selector's phase falls in any range of Position,
    /// Val1, Val2 and Val3 are added to columns 1, 2 and 3.
    /// </summary>
    [Serializable]
    public class NumberSelectorPosition
    {
        public int Val1;
        public int Val2;
        public int Val3;

        /// <summary>
        /// Phase ranges that count as this detent; an empty list never matches.
        /// </summary>
        public List<PhaseInfo> Position = new List<PhaseInfo>();
    }

    /// <summary>
    /// Pairs the action object, whose collider is toggled together with the others, with the
    /// animator whose CurrentPhase is matched against SelectorPositions.
    /// </summary>
    [Serializable]
    public class NumberSelector
    {
        public ActionObject NumberSelectorAO;
        public ActionAnimatorTriggerMovableAngular AngularAnimator;
        /// <summary>
        /// Searched in order; the first entry with a matching range contributes its values and the
        /// rest are skipped, so overlapping ranges resolve to the earlier entry.
        /// </summary>
        public List<NumberSelectorPosition> SelectorPositions = new List<NumberSelectorPosition>();
    }

    public NumberSelector NumberSelectorA;
    public NumberSelector NumberSelectorB;
    public NumberSelector NumberSelectorC;

    /// <summary>
    /// Lower selectors only take part in the correctness test, through their animators' phases
    /// checked against the SelectorXCorrect lists; their values never enter the column sums.
    /// </summary>
    public ActionObject LowerSelectorA;
    public ActionObject LowerSelectorB;
    public ActionObject LowerSelectorC;

    public ActionAnimatorTriggerMovableAngular LowerSelectorAAnimator;
    public ActionAnimatorTriggerMovableAngular LowerSelectorBAnimator;
    public ActionAnimatorTriggerMovableAngular LowerSelectorCAnimator;
    /// <summary>
    /// Any one matching range is enough for a lower selector; an empty list means that selector,
    /// and so the puzzle, can never pass.
    /// </summary>
    public List<PhaseInfo> SelectorACorrect = new List<PhaseInfo>();
    public List<PhaseInfo> SelectorBCorrect = new List<PhaseInfo>();
    public List<PhaseInfo> SelectorCCorrect = new List<PhaseInfo>();

    public List<BaseObserver> AllObservers = new List<BaseObserver>();

    /// <summary>
    /// Targets for the three column sums; all three must match exactly.
    /// </summary>
    public int CorrectSumColumn1 = 4;
    public int CorrectSumColumn2 = 2;
    public int CorrectSumColumn3 = 8;

    /// <summary>
    /// Each counter's local rotation is interpolated from its AtZero to its AtTen Euler angles by
    /// sum / 10, so a sum of 4 sits 40 % of the way.
    /// </summary>
    public GameObject Counter1Object;
    public Vector3 Counter1RotationAtZero;
    public Vector3 Counter1RotationAtTen;
    
    public GameObject Counter2Object;
    public Vector3 Counter2RotationAtZero;
    public Vector3 Counter2RotationAtTen;

    public GameObject Counter3Object;
    public Vector3 Counter3RotationAtZero;
    public Vector3 Counter3RotationAtTen;

    /// <summary>
    /// Seconds per counter turn; zero or less jumps straight to the target.
    /// </summary>
    public float CounterTurningDuration = 1f;

    /// <summary>
    /// All six animators share the same handlers, so the handlers never know which selector moved
    /// and always act on the whole puzzle.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        NumberSelectorA.AngularAnimator.ObjectStartedMovingEvent += AngularAnimator_ObjectStartedMovingEvent;
        NumberSelectorA.AngularAnimator.AnimatorSnapStart += AngularAnimator_AnimatorSnapStart;
        NumberSelectorA.AngularAnimator.AnimatorSnapEnd += AngularAnimator_AnimatorSnapEnd;

        NumberSelectorB.AngularAnimator.ObjectStartedMovingEvent += AngularAnimator_ObjectStartedMovingEvent;
        NumberSelectorB.AngularAnimator.AnimatorSnapStart += AngularAnimator_AnimatorSnapStart;
        NumberSelectorB.AngularAnimator.AnimatorSnapEnd += AngularAnimator_AnimatorSnapEnd;

        NumberSelectorC.AngularAnimator.ObjectStartedMovingEvent += AngularAnimator_ObjectStartedMovingEvent;
        NumberSelectorC.AngularAnimator.AnimatorSnapStart += AngularAnimator_AnimatorSnapStart;
        NumberSelectorC.AngularAnimator.AnimatorSnapEnd += AngularAnimator_AnimatorSnapEnd;
        
        LowerSelectorAAnimator.ObjectStartedMovingEvent += AngularAnimator_ObjectStartedMovingEvent;
        LowerSelectorAAnimator.AnimatorSnapStart += AngularAnimator_AnimatorSnapStart;
        LowerSelectorAAnimator.AnimatorSnapEnd += AngularAnimator_AnimatorSnapEnd;

        LowerSelectorBAnimator.ObjectStartedMovingEvent += AngularAnimator_ObjectStartedMovingEvent;
        LowerSelectorBAnimator.AnimatorSnapStart += AngularAnimator_AnimatorSnapStart;
        LowerSelectorBAnimator.AnimatorSnapEnd += AngularAnimator_AnimatorSnapEnd;

        LowerSelectorCAnimator.ObjectStartedMovingEvent += AngularAnimator_ObjectStartedMovingEvent;
        LowerSelectorCAnimator.AnimatorSnapStart += AngularAnimator_AnimatorSnapStart;
        LowerSelectorCAnimator.AnimatorSnapEnd += AngularAnimator_AnimatorSnapEnd;
    }

    /// <summary>
    /// Blocks stage transitions from the moment any selector moves until
    /// AngularAnimator_AnimatorSnapEnd allows them again.
    /// </summary>
    private void AngularAnimator_ObjectStartedMovingEvent(ActionAnimatorTriggerBase animatorLinerar)
    {
        StageManager.Instance.CanTransitionStage = false;
    }

    /// <summary>
    /// AnimatedActionObject is assigned before the base call so it is already set while the base
    /// runs; FinishingActionAnimation clears it again.
    /// </summary>
    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        AnimatedActionObject = from;
        base.InitActionAnimation(firstPointOnInputPlane, from);
    }

    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint, from);
    }

    public override void FinishingActionAnimation(ActionObject from)
    {
        AnimatedActionObject = null;
        base.FinishingActionAnimation(from);
    }   

    /// <summary>
    /// Disables all six colliders while a selector snaps, so no selector can be grabbed until the
    /// snap ends.
    /// </summary>
    private void AngularAnimator_AnimatorSnapStart(ActionAnimatorTriggerMovableSimpleBase animatorLinerar, bool stoppedByUser)
    {
        HideColliders();
    }

    /// <summary>
    /// Transitions and colliders are restored first, then CheckEndMG runs against the settled
    /// phases.
    /// </summary>
    private void AngularAnimator_AnimatorSnapEnd(ActionAnimatorTriggerMovableSimpleBase animatorLinerar, bool stoppedByUser)
    {
        StageManager.Instance.CanTransitionStage = true;
        ShowColliders();
        CheckEndMG();
    }

    /// <summary>
    /// Both checks always run, even when the first already fails, so the counters are refreshed on
    /// every call.
    /// </summary>
    protected override bool IsMGFinished()
    {
        bool isAlright = false;

        bool alrightA = false;
        bool alrightB = false;
        bool alrightC = false;

        // A lower selector is right when its CurrentPhase lies in any of its correct ranges; the
        // loop stops at the first hit.
        for (int i = 0; i < SelectorACorrect.Count; i++)
        {
            if(PhaseInfo.IsInPhaseRange(LowerSelectorAAnimator.CurrentPhase, SelectorACorrect[i]))
            {
                alrightA = true;
                break;
            }
        }

        for (int i = 0; i < SelectorBCorrect.Count; i++)
        {
            if (PhaseInfo.IsInPhaseRange(LowerSelectorBAnimator.CurrentPhase, SelectorBCorrect[i]))
            {
                alrightB = true;
                break;
            }
        }

        for (int i = 0; i < SelectorCCorrect.Count; i++)
        {
            if (PhaseInfo.IsInPhaseRange(LowerSelectorCAnimator.CurrentPhase, SelectorCCorrect[i]))
            {
                alrightC = true;
                break;
            }
        }

        isAlright = alrightA && alrightB && alrightC;


        bool isMathemaThicc = false;

        // Each number selector adds at most one detent's values to the sums; a selector resting
        // outside every range adds nothing.
        int sumCol1 = 0;
        int sumCol2 = 0;
        int sumCol3 = 0;

        // The inner loop looks for a matching range in entry i; foundThicc then ends the outer
        // loop too. Example: if entry 2 matches with values 1, 0, 3, the sums grow by 1, 0 and 3.
        for (int i = 0; i < NumberSelectorA.SelectorPositions.Count; i++)
        {
            bool foundThicc = false;

            for (int posIter = 0; posIter < NumberSelectorA.SelectorPositions[i].Position.Count; posIter++)
            {
                if (PhaseInfo.IsInPhaseRange(NumberSelectorA.AngularAnimator.CurrentPhase, NumberSelectorA.SelectorPositions[i].Position[posIter]))
                {
                    sumCol1 += NumberSelectorA.SelectorPositions[i].Val1;
                    sumCol2 += NumberSelectorA.SelectorPositions[i].Val2;
                    sumCol3 += NumberSelectorA.SelectorPositions[i].Val3;
                    foundThicc = true;
                    break;
                }
            }
            if (foundThicc)
            {
                break;
            }
        }

        for (int i = 0; i < NumberSelectorB.SelectorPositions.Count; i++)
        {
            bool foundThicc = false;

            for (int posIter = 0; posIter < NumberSelectorB.SelectorPositions[i].Position.Count; posIter++)
            {
                if (PhaseInfo.IsInPhaseRange(NumberSelectorB.AngularAnimator.CurrentPhase, NumberSelectorB.SelectorPositions[i].Position[posIter]))
                {
                    sumCol1 += NumberSelectorB.SelectorPositions[i].Val1;
                    sumCol2 += NumberSelectorB.SelectorPositions[i].Val2;
                    sumCol3 += NumberSelectorB.SelectorPositions[i].Val3;
                    foundThicc = true;
                    break;
                }
            }
            if (foundThicc)
            {
                break;
            }
        }

        for (int i = 0; i < NumberSelectorC.SelectorPositions.Count; i++)
        {
            bool foundThicc = false;

            for (int posIter = 0; posIter < NumberSelectorC.SelectorPositions[i].Position.Count; posIter++)
            {
                if (PhaseInfo.IsInPhaseRange(NumberSelectorC.AngularAnimator.CurrentPhase, NumberSelectorC.SelectorPositions[i].Position[posIter]))
                {
                    sumCol1 += NumberSelectorC.SelectorPositions[i].Val1;
                    sumCol2 += NumberSelectorC.SelectorPositions[i].Val2;
                    sumCol3 += NumberSelectorC.SelectorPositions[i].Val3;
                    foundThicc = true;
                    break;
                }
            }
            if (foundThicc)
            {
                break;
            }
        }

        // Example with the default targets 4, 2, 8: selectors giving (1,0,3), (2,1,5) and (1,1,0)
        // sum to 4, 2, 8 and pass.
        isMathemaThicc = sumCol1 == CorrectSumColumn1 && sumCol2 == CorrectSumColumn2 && sumCol3 == CorrectSumColumn3;

        // The dials are updated with the sums even when the answer is wrong.
        NewCounterValues(sumCol1, sumCol2, sumCol3);

        return isAlright && isMathemaThicc;
    }

    /// <summary>
    /// StopAllCoroutines cancels any counter turn still running (and any other coroutine this
    /// behaviour started), so only one CounterRefresh moves the dials; the new turn starts from
    /// wherever the dials stopped.
    /// </summary>
    private void NewCounterValues(int sumCol1, int sumCol2, int sumCol3)
    {
        StopAllCoroutines();
        StartCoroutine(CounterRefresh(sumCol1, sumCol2, sumCol3));
    }

    /// <summary>
    /// Captures the current rotations once and eases each dial toward its target over
    /// CounterTurningDuration, one step per frame.
    /// </summary>
    private IEnumerator CounterRefresh(int sumCol1, int sumCol2, int sumCol3)
    {
        float elapsedTime = 0f;

        Quaternion col1Rot = Counter1Object.transform.localRotation;
        // Vector3.Lerp clamps its factor to 0..1, so a sum above 10 shows the AtTen angle and a
        // negative sum the AtZero angle.
        Quaternion col1Target = Quaternion.Euler(Vector3.Lerp(Counter1RotationAtZero, Counter1RotationAtTen, sumCol1 / 10f));

        Quaternion col2Rot = Counter2Object.transform.localRotation;
        Quaternion col2Target = Quaternion.Euler(Vector3.Lerp(Counter2RotationAtZero, Counter2RotationAtTen, sumCol2 / 10f));

        Quaternion col3Rot = Counter3Object.transform.localRotation;
        Quaternion col3Target = Quaternion.Euler(Vector3.Lerp(Counter3RotationAtZero, Counter3RotationAtTen, sumCol3 / 10f));

        // The guard keeps a zero duration from dividing by zero; such a call goes straight to the
        // final assignment.
        if(CounterTurningDuration > 0f)
        {
            while (elapsedTime < CounterTurningDuration)
            {
                elapsedTime += Time.deltaTime;

                // phase can pass 1 on the last frame; Quaternion.Lerp clamps it.
                float phase = elapsedTime / CounterTurningDuration;

                Counter1Object.transform.localRotation = Quaternion.Lerp(col1Rot, col1Target, phase);
                Counter2Object.transform.localRotation = Quaternion.Lerp(col2Rot, col2Target, phase);
                Counter3Object.transform.localRotation = Quaternion.Lerp(col3Rot, col3Target, phase);

                yield return 0;
            }
        }
        
        // Setting the exact target after the loop covers both the non-positive duration and a last
        // frame that stopped short.
        Counter1Object.transform.localRotation = Quaternion.Lerp(col1Rot, col1Target, 1f);
        Counter2Object.transform.localRotation = Quaternion.Lerp(col2Rot, col2Target, 1f);
        Counter3Object.transform.localRotation = Quaternion.Lerp(col3Rot, col3Target, 1f);
    }

    /// <summary>
    /// Disables the colliders of all six selectors; ShowColliders re-enables exactly the same set.
    /// </summary>
    private void HideColliders()
    {
        LowerSelectorA.ActionObjectCollider.enabled = false;
        LowerSelectorB.ActionObjectCollider.enabled = false;
        LowerSelectorC.ActionObjectCollider.enabled = false;
        NumberSelectorA.NumberSelectorAO.ActionObjectCollider.enabled = false;
        NumberSelectorB.NumberSelectorAO.ActionObjectCollider.enabled = false;
        NumberSelectorC.NumberSelectorAO.ActionObjectCollider.enabled = false;
    }

    private void ShowColliders()
    {
        LowerSelectorA.ActionObjectCollider.enabled = true;
        LowerSelectorB.ActionObjectCollider.enabled = true;
        LowerSelectorC.ActionObjectCollider.enabled = true;
        NumberSelectorA.NumberSelectorAO.ActionObjectCollider.enabled = true;
        NumberSelectorB.NumberSelectorAO.ActionObjectCollider.enabled = true;
        NumberSelectorC.NumberSelectorAO.ActionObjectCollider.enabled = true;
    }

    /// <summary>
    /// Entering enables the selectors and every observer in AllObservers; MinigameExit reverses
    /// both.
    /// </summary>
    public override void MinigameEnter()
    {
        base.MinigameEnter();

        ShowColliders();

        
        for (int i = 0; i < AllObservers.Count; i++)
        {
            AllObservers[i].ObserverActive = true;
        }        
    }

    public override void MinigameExit()
    {
        base.MinigameExit();

        HideColliders();

        for (int i = 0; i < AllObservers.Count; i++)
        {
            AllObservers[i].ObserverActive = false;
        }        
    }
}
