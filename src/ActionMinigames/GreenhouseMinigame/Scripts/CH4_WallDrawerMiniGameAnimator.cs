/*
 * Runs a two-lever puzzle. Pulling a lever into its up range moves that lever's selector to a
 * target chosen by the selector dial's phase and records which moves the two block animators make.
 * Pulling it back into its default range reverses those moves and returns the selector. Each move
 * runs in a coroutine that blocks stage transitions and further lever events, then fires animator
 * triggers named after the moves and calls CheckEndMG. IsMGFinished tests the winning combinations
 * and, as a side effect, either re-enables lever input or starts the closing animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CH4_WallDrawerMiniGameAnimator : Base_MG_ActionAnimator
{
    [Header("Animators")]
    [SerializeField] private Animator animatorBlocksA;
    [SerializeField] private Animator animatorBlocksB;
    [Header("Levers")]
    [SerializeField] private LeverInfo leverA;
    [SerializeField] private LeverInfo leverB;

    /// <summary>
    /// The lever whose event is being handled. checkLeverState, getTransformToMoveBySelector and
    /// cancelLever all read it, so it must be assigned before they run.
    /// </summary>
    private LeverInfo currentLever;

    
    /// <summary>
    /// True while a selector move is running. It is set in moveSelectorToObject and cleared only in
    /// the not-finished branch of IsMGFinished, so lever events are ignored in between.
    /// </summary>
    private bool leverInAction = false;
    /// <summary>
    /// Set from outside through REFLNODE_setControllerAInPlace and REFLNODE_setControllerBInPlace;
    /// these flags decide which lever colliders cancelLever and IsMGFinished switch.
    /// </summary>
    private bool controllerAInPlace = false;
    private bool controllerBInPlace = false;


    [Header("SelectorPhases")]
    [SerializeField] private List<SelectorPhaseInfo> selectorPhases = new List<SelectorPhaseInfo>();

    [Header("Default Infos")]
    [SerializeField] private float DefaultMovementDurationSelector = 2;
    [SerializeField] private float DefaultMovementDurationSelectorFinish = 4;
    /// <summary>
    /// Maps normalized time 0..1 to the interpolation factor; the default is linear.
    /// </summary>
    [SerializeField] private AnimationCurve phaseCurve = AnimationCurve.Linear(0, 0, 1, 1);

    public override void Awake()
    {
        base.Awake();

        // Separate handlers record which lever fired, then both share checkLeverState.
        leverA.angularLever.ImmediateTriggerEvent += AngularLever_ImmediateTriggerEventA;
        leverB.angularLever.ImmediateTriggerEvent += AngularLever_ImmediateTriggerEventB;
    }

    private void AngularLever_ImmediateTriggerEventB(ActionAnimatorTriggerBase animatorLinerar)
    {
        // Events that arrive during a move are dropped, not queued.
        if (!leverInAction)
        {
            currentLever = leverB;
            checkLeverState();
        }
    }

    private void AngularLever_ImmediateTriggerEventA(ActionAnimatorTriggerBase animatorLinerar)
    {
        if (!leverInAction)
        {
            currentLever = leverA;
            checkLeverState();
        }
    }

    private IEnumerator moveSelectorToObject(Transform selector, Transform moveTo)
    {
        // Stage transitions stay blocked until the move, the block triggers and the end check have
        // all run.
        StageManager.Instance.CanTransitionStage = false;
        leverInAction = true;
        Vector3 StartPosition = selector.transform.position;
        float ElapsedTime = 0;
        AudioManager.Instance.PlayAudioSound("Moving selector (S)");
        // With duration 2 and 0.5 s frames, rawPhase goes 0.25, 0.5, 0.75, 1. The clamp keeps the
        // curve input within 0..1 when the last frame overshoots.
        while (ElapsedTime < DefaultMovementDurationSelector)
        {
            ElapsedTime += Time.deltaTime;


            float rawPhase = Mathf.Clamp01(ElapsedTime / DefaultMovementDurationSelector);

            selector.position = Vector3.Lerp(StartPosition, moveTo.transform.position, phaseCurve.Evaluate(rawPhase));

            yield return new WaitForEndOfFrame();
        }

        // Trigger names come from the enum names; for example, LEFT sets the trigger "LEFT".
        setAnimatorTrigger(animatorBlocksA, currentLever.currentAnimationMoveA_Blocks);
        setAnimatorTrigger(animatorBlocksB, currentLever.currentAnimationMoveB_Blocks);
        CheckEndMG();
        StageManager.Instance.CanTransitionStage = true;
    }

    /// <summary>
    /// Only two transitions exist: a lever in default state that reaches its up range goes up, and
    /// a lever that is up and reaches its default range comes back. Phases outside both ranges
    /// change nothing.
    /// </summary>
    private void checkLeverState()
    {
        if (currentLever.isInDefaultState && PhaseInfo.IsInPhaseRange(currentLever.angularLever.CurrentPhase, currentLever.upState))
        {
            // The lever is marked up before the target is looked up. The lookup also stores this
            // lever's block moves for the dial's current phase.
            cancelLever(false);
            StartCoroutine(moveSelectorToObject(currentLever.mainSelector, getTransformToMoveBySelector(currentLever.angularSelector)));
        }
        else if (!currentLever.isInDefaultState && PhaseInfo.IsInPhaseRange(currentLever.angularLever.CurrentPhase, currentLever.defaultState))
        {
            cancelLever(true);
            // Reversing both recorded moves makes the blocks retrace their path; for example, a
            // stored LEFT now plays as RIGHT.
            currentLever.currentAnimationMoveA_Blocks = getOppositeDirection(currentLever.currentAnimationMoveA_Blocks);
            currentLever.currentAnimationMoveB_Blocks = getOppositeDirection(currentLever.currentAnimationMoveB_Blocks);
            StartCoroutine(moveSelectorToObject(currentLever.mainSelector, currentLever.defaultStateSelector));
        }
    }

    /// <summary>
    /// Swaps UP with DOWN and LEFT with RIGHT; any other value is returned unchanged.
    /// </summary>
    private CH4_WallDrawerMiniGameAnimatorMoves getOppositeDirection(CH4_WallDrawerMiniGameAnimatorMoves direction)
    {
        if (direction == CH4_WallDrawerMiniGameAnimatorMoves.UP)
        {
            direction = CH4_WallDrawerMiniGameAnimatorMoves.DOWN;
        }
        else if(direction == CH4_WallDrawerMiniGameAnimatorMoves.DOWN)
        {
            direction = CH4_WallDrawerMiniGameAnimatorMoves.UP;
        }
        else if(direction == CH4_WallDrawerMiniGameAnimatorMoves.LEFT)
        {
            direction = CH4_WallDrawerMiniGameAnimatorMoves.RIGHT;
        }
        else if(direction == CH4_WallDrawerMiniGameAnimatorMoves.RIGHT)
        {
            direction = CH4_WallDrawerMiniGameAnimatorMoves.LEFT;
        }

        return direction;
    }

    /// <summary>
    /// Returns null when no phase entry matches the dial. A matching entry also overwrites the
    /// current lever's stored moves, so calling this has side effects.
    /// </summary>
    private Transform getTransformToMoveBySelector(ActionAnimatorTriggerMovableAngular angularSelector)
    {
        Transform TransformToMove = null;
        for (int i = 0; i < selectorPhases.Count; i++)
        {
            if(PhaseInfo.IsInPhaseRange(angularSelector.CurrentPhase, selectorPhases[i].phaseInfo))
            {
                // Comparing the reference against leverA picks the per-lever columns of the entry.
                if(currentLever == leverA)
                {
                    TransformToMove = selectorPhases[i].moveToSelectorA.transform;
                    currentLever.currentAnimationMoveA_Blocks = selectorPhases[i].leverA.animatorBlockAMove;
                    currentLever.currentAnimationMoveB_Blocks = selectorPhases[i].leverA.animatorBlockBMove;
                }
                else
                {   
                    TransformToMove = selectorPhases[i].moveToSelectorB.transform;
                    currentLever.currentAnimationMoveA_Blocks = selectorPhases[i].leverB.animatorBlockAMove;
                    currentLever.currentAnimationMoveB_Blocks = selectorPhases[i].leverB.animatorBlockBMove;
                }
                break;
            }
        }
        return TransformToMove;
    }

    /// <summary>
    /// Runs before each move: every current input action is cancelled, the lever's state flag is
    /// set, and colliders of levers whose controller is in place are turned off for the duration of
    /// the move.
    /// </summary>
    private void cancelLever(bool isInDefaultState)
    {
        InputActionManager.Instance.CancelCurrentAll();
        currentLever.isInDefaultState = isInDefaultState;
        if (controllerAInPlace)
        {
            REFLNODE_enableColliderLeverA(false);
        }
        if (controllerBInPlace)
        {
            REFLNODE_enableColliderLeverB(false);
        }
    }

    /// <summary>
    /// When enabling, the selector collider is turned on only while the lever is in default state,
    /// so the dial can be turned only then. Disabling always turns off both colliders.
    /// </summary>
    public void REFLNODE_enableColliderLeverA(bool enabled)
    {
        leverA.actionObject.enabled = enabled;
        if (enabled)
        {
            if (leverA.isInDefaultState)
            {
                leverA.selector.enabled = enabled;
            }
        }
        else
        {
            leverA.selector.enabled = enabled;
        }
    }

    /// <summary>
    /// Same rule as REFLNODE_enableColliderLeverA, applied to lever B.
    /// </summary>
    public void REFLNODE_enableColliderLeverB(bool enabled)
    {
        leverB.actionObject.enabled = enabled;
        if (enabled)
        {
            if (leverB.isInDefaultState)
            {
                leverB.selector.enabled = enabled;
            }
        }
        else
        {
            leverB.selector.enabled = enabled;
        }
    }

    public void REFLNODE_setControllerAInPlace(bool flag)
    {
        controllerAInPlace = flag;
    }

    public void REFLNODE_setControllerBInPlace(bool flag)
    {
        controllerBInPlace = flag;
    }

    private void setAnimatorTrigger(Animator animator, CH4_WallDrawerMiniGameAnimatorMoves move)
    {
        animator.SetTrigger(move.ToString());
    }

    /// <summary>
    /// Finished only when both levers are up, lever A's moves are LEFT plus DOWN or RIGHT, and
    /// lever B's moves are LEFT plus DOWN or RIGHT. The four branches are exactly those
    /// combinations.
    /// </summary>
    protected override bool IsMGFinished()
    {
        bool finish = false;
        if (!leverA.isInDefaultState && !leverB.isInDefaultState)
        {
            if(leverA.currentAnimationMoveA_Blocks == CH4_WallDrawerMiniGameAnimatorMoves.LEFT &&
                leverA.currentAnimationMoveB_Blocks == CH4_WallDrawerMiniGameAnimatorMoves.DOWN &&
                leverB.currentAnimationMoveA_Blocks == CH4_WallDrawerMiniGameAnimatorMoves.LEFT &&
                leverB.currentAnimationMoveB_Blocks == CH4_WallDrawerMiniGameAnimatorMoves.RIGHT)
            {
                finish = true;
            }
            else if(leverA.currentAnimationMoveA_Blocks == CH4_WallDrawerMiniGameAnimatorMoves.LEFT &&
                leverA.currentAnimationMoveB_Blocks == CH4_WallDrawerMiniGameAnimatorMoves.DOWN &&
                leverB.currentAnimationMoveA_Blocks == CH4_WallDrawerMiniGameAnimatorMoves.LEFT &&
                leverB.currentAnimationMoveB_Blocks == CH4_WallDrawerMiniGameAnimatorMoves.DOWN)
            {
                finish = true;
            }
            else if(leverA.currentAnimationMoveA_Blocks == CH4_WallDrawerMiniGameAnimatorMoves.LEFT &&
                leverA.currentAnimationMoveB_Blocks == CH4_WallDrawerMiniGameAnimatorMoves.RIGHT &&
                leverB.currentAnimationMoveA_Blocks == CH4_WallDrawerMiniGameAnimatorMoves.LEFT &&
                leverB.currentAnimationMoveB_Blocks == CH4_WallDrawerMiniGameAnimatorMoves.RIGHT)
            {
                finish = true;
            }
            else if (leverA.currentAnimationMoveA_Blocks == CH4_WallDrawerMiniGameAnimatorMoves.LEFT &&
                leverA.currentAnimationMoveB_Blocks == CH4_WallDrawerMiniGameAnimatorMoves.RIGHT &&
                leverB.currentAnimationMoveA_Blocks == CH4_WallDrawerMiniGameAnimatorMoves.LEFT &&
                leverB.currentAnimationMoveB_Blocks == CH4_WallDrawerMiniGameAnimatorMoves.DOWN)
            {
                finish = true;
            }
        }

        // When not finished, colliders return for the controllers in place and lever events are
        // accepted again.
        if (!finish)
        {
            if (controllerAInPlace)
            {
                REFLNODE_enableColliderLeverA(true);
            }
            if (controllerBInPlace)
            {
                REFLNODE_enableColliderLeverB(true);
            }
            leverInAction = false;
        }
        else
        {
            Logging.Log("JEDNOU POUSTEIM", LoggingTagsEnum.DEBUG, LoggingPriorityEnum.DEBUG);
            // On finish, both selectors glide home and both levers are given a single snap.
            // leverInAction stays true here, so lever events remain ignored from then on.
            StartCoroutine(moveToObjectFinish(leverA.mainSelector, leverA.defaultStateSelector));
            StartCoroutine(moveToObjectFinish(leverB.mainSelector, leverB.defaultStateSelector));

            moveLeverToDefault(leverA.angularLever);
            moveLeverToDefault(leverB.angularLever);
        }


        return finish;
    }

    /// <summary>
    /// Replaces the animator's snaps and removes its immediate triggers. A lever gets one snap at
    /// phase 0 reaching 0.99999 above it. A selector gets snaps at phases 0 and 1, each covering
    /// half the range. Afterwards an angle delta of -1 is applied.
    /// </summary>
    private void moveLeverToDefault(ActionAnimatorTriggerMovableAngular angularA, bool isSelector = false)
    {
        angularA.Snaps.Clear();
        angularA.ImmediateTriggers.Clear();
        if (!isSelector)
        {
            PhaseInfo firstinfo = ScriptableObject.CreateInstance<PhaseInfo>();
            firstinfo.Phase = 0; firstinfo.RangePlus = 0.99999f;
            angularA.Snaps.Add(firstinfo);
        }
        else
        {
            PhaseInfo firstinfo = ScriptableObject.CreateInstance<PhaseInfo>();
            firstinfo.Phase = 0; firstinfo.RangePlus = 0.5f;
            PhaseInfo secondinfo = ScriptableObject.CreateInstance<PhaseInfo>();
            secondinfo.Phase = 1; secondinfo.RangeMinus = 0.5f;
            angularA.Snaps.Add(firstinfo);
            angularA.Snaps.Add(secondinfo);
        }
        angularA.AddAngleToCurrentDeltaEvent(-1);
    }

    /// <summary>
    /// Uses the same timing as moveSelectorToObject but with the finish duration and without stage
    /// blocking or an end check. Both coroutines started in IsMGFinished reach the final step, so
    /// each dial's snaps are rebuilt twice.
    /// </summary>
    private IEnumerator moveToObjectFinish(Transform selector, Transform moveTo)
    {
        Vector3 StartPosition = selector.transform.position;
        float ElapsedTime = 0;
        while (ElapsedTime < DefaultMovementDurationSelectorFinish)
        {
            ElapsedTime += Time.deltaTime;


            float rawPhase = Mathf.Clamp01(ElapsedTime / DefaultMovementDurationSelectorFinish);

            selector.position = Vector3.Lerp(StartPosition, moveTo.transform.position, phaseCurve.Evaluate(rawPhase));

            yield return new WaitForEndOfFrame();
        }
        moveLeverToDefault(leverA.angularSelector, true);
        moveLeverToDefault(leverB.angularSelector, true);
    }


    /// <summary>
    /// The value names double as animator trigger names.
    /// </summary>
    [System.Serializable]
    private enum CH4_WallDrawerMiniGameAnimatorMoves
    {
        UP, DOWN, LEFT, RIGHT
    }

    [System.Serializable]
    private class SelectorPhaseMoves
    {
        public CH4_WallDrawerMiniGameAnimatorMoves animatorBlockAMove;
        public CH4_WallDrawerMiniGameAnimatorMoves animatorBlockBMove;
    }

    /// <summary>
    /// One dial position: its phase range, where each lever's selector moves, and the block moves
    /// each lever triggers there.
    /// </summary>
    [System.Serializable]
    private class SelectorPhaseInfo
    {
        public PhaseInfo phaseInfo;
        public GameObject moveToSelectorA;
        public GameObject moveToSelectorB;

        public SelectorPhaseMoves leverA;
        public SelectorPhaseMoves leverB;
    }



    /// <summary>
    /// Per-lever configuration plus runtime state. isInDefaultState starts true, and the two move
    /// fields are filled by getTransformToMoveBySelector and flipped on return.
    /// </summary>
    [System.Serializable]
    private class LeverInfo
    {
        [Header("Animators")]
        public ActionAnimatorTriggerMovableAngular angularLever;
        public ActionAnimatorTriggerMovableAngular angularSelector;
        [Header("Colliders")]
        public Collider actionObject;
        public Collider selector;

        [Header("PhaseInfos")]
        public PhaseInfo defaultState;
        public PhaseInfo upState;

        [Header("SelectorInfos")]
        public Transform mainSelector;
        public Transform defaultStateSelector;
        [HideInInspector]
        public bool isInDefaultState = true;
        [HideInInspector]
        public CH4_WallDrawerMiniGameAnimatorMoves currentAnimationMoveB_Blocks;
        [HideInInspector]
        public CH4_WallDrawerMiniGameAnimatorMoves currentAnimationMoveA_Blocks;
    }
}
