/*
 * Runs a fluid-pouring puzzle with three tanks holding integer levels. Two angular selectors
 * choose a source and a destination tank by phase, and triggering the valve lever pours as much of
 * the source as fits into the destination. The puzzle is finished when every tank's level equals
 * its CorrectSolution. Meanwhile Update eases each tank's displayed level toward its real level by
 * replaying the fluid column's animation state at a normalized time.
 */
using System;
using System.Linq;
using UnityEngine;

public sealed class CH6_TimeshiftFluidMGActionAnimator : Base_MG_ActionAnimator
{
    /// <summary>
    /// CurrentState is the logical level in 0..MaxState; CurrentStateForAnim is the displayed level
    /// as a normalized time, equal to level / 10 once at rest.
    /// </summary>
    [Serializable]
    public class TankTube
    {
        public int StartingState ;
        [NonSerialized]
        public int CurrentState;
        public Animator FluidColumn;
        [NonSerialized]
        public float CurrentStateForAnim;
        public int CorrectSolution;
        public int MaxState = 10;

        /// <summary>
        /// Adds value and clamps at MaxState, returning what did not fit. Example: level 7,
        /// MaxState 10, insert 5 gives 12, so the level becomes 10 and 2 is returned.
        /// </summary>
        public int InserValue(int value)
        {
            int valueOutOfState = 0;
            CurrentState += value;
            if (CurrentState > MaxState)
            {
                valueOutOfState = CurrentState - MaxState;
                CurrentState = MaxState;
            }

            return valueOutOfState;
        }

        /// <summary>
        /// Removes value, flooring the level at 0 instead of letting it go negative.
        /// </summary>
        public void TakeValue(int value)
        {
            CurrentState -= value;
            if(CurrentState < 0)
            {
                CurrentState = 0;
            }
        }
    }

    public TankTube LeftTube;
    public TankTube MidTube;
    public TankTube RightTube;

    public PhaseInfo LeftSnap;
    public PhaseInfo MidSnap;
    public PhaseInfo RightSnap;

    public ActionObject ValveLever;
    public ActionAnimatorTriggerMovableAngular ValveLeverAnimator;

    public ActionObject UpSelector;
    public ActionAnimatorTriggerMovableAngular UpSelectorAnimator;
    public ActionObject DownSelector;
    public ActionAnimatorTriggerMovableAngular DownSelectorAnimator;

    public string RelocateLiquidAudioItem = "upper_liquid_S";

    /// <summary>
    /// Hash of IndicatorState, computed once in Awake and used by every Play call.
    /// </summary>
    private int IndicatorStateParam;

    public string IndicatorState = "Indicator";
    public float IndicatorSpeed = 0.3f;


    /// <summary>
    /// Jumps all tanks to their solutions, including the displayed levels, with no easing.
    /// </summary>
    public void REFLNODE_ShowVisualyEndMinigame()
    {
        LeftTube.CurrentState = LeftTube.CorrectSolution;
        LeftTube.CurrentStateForAnim = LeftTube.CorrectSolution / 10f;

        MidTube.CurrentState = MidTube.CorrectSolution;
        MidTube.CurrentStateForAnim = MidTube.CorrectSolution / 10f;

        RightTube.CurrentState = RightTube.CorrectSolution;
        RightTube.CurrentStateForAnim = RightTube.CorrectSolution / 10f;

        ForceUpdateAnimators();
    }

    public override void Awake()
    {
        base.Awake();

        // The hash must exist before ForceUpdateAnimators runs at the end of Awake.
        IndicatorStateParam = Animator.StringToHash(IndicatorState);

        LeftTube.CurrentState = LeftTube.StartingState;
        LeftTube.CurrentStateForAnim = LeftTube.CurrentState / 10f;

        MidTube.CurrentState = MidTube.StartingState;
        MidTube.CurrentStateForAnim = MidTube.CurrentState / 10f;

        RightTube.CurrentState = RightTube.StartingState;
        RightTube.CurrentStateForAnim = RightTube.CurrentState / 10f;

        ValveLeverAnimator.ImmediateTriggerEvent += ValveLeverAnimator_ImmediateTriggerEvent;

        ForceUpdateAnimators();
    }

    /// <summary>
    /// Plays the indicator state on layer 0 at each tank's CurrentStateForAnim, which holds the
    /// fluid column at that point of its animation.
    /// </summary>
    private void ForceUpdateAnimators()
    {
        LeftTube.FluidColumn.Play(IndicatorStateParam, 0, LeftTube.CurrentStateForAnim);
        MidTube.FluidColumn.Play(IndicatorStateParam, 0, MidTube.CurrentStateForAnim);
        RightTube.FluidColumn.Play(IndicatorStateParam, 0, RightTube.CurrentStateForAnim);
    }    

    /// <summary>
    /// Ignored outside the minigame. The source comes from DownSelectorAnimator and the destination
    /// from UpSelectorAnimator; a selector between snaps, or both selectors on the same tank,
    /// cancels the pour.
    /// </summary>
    private void ValveLeverAnimator_ImmediateTriggerEvent(ActionAnimatorTriggerBase animatorLinerar)
    {
        if(!CurrentlyInMinigame)
        {
            return;
        }

        InputActionManager.Instance.CancelCurrentAll();

        TankTube takeFromTube = GetTankTubeFrom(DownSelectorAnimator);
        TankTube inputInTube = GetTankTubeFrom(UpSelectorAnimator);

        if(takeFromTube == null || inputInTube == null)
        {
            return;
        }

        if(takeFromTube == inputInTube)
        {
            return;
        }

        int valTake = takeFromTube.CurrentState;
        // Example: source 6, destination 7 of 10. InserValue takes the destination to 10 and
        // returns 3, so only 3 leave the source, which keeps 3.
        int valNotInputted = inputInTube.InserValue(valTake);

        // The sound plays only if at least one unit moved; an empty source or a full destination
        // stays silent.
        if(valNotInputted < valTake)
        {
            AudioManager.Instance.PlayAudioSound(RelocateLiquidAudioItem);
        }

        int valToTakeOut = valTake - valNotInputted;

        takeFromTube.TakeValue(valToTakeOut);

        CheckEndMG();
    }

    /// <summary>
    /// Checks Left, Mid, Right in that order, so overlapping snaps go to the earlier tank; returns
    /// null when the phase is in none of them.
    /// </summary>
    private TankTube GetTankTubeFrom(ActionAnimatorTriggerMovableAngular angular)
    {
        if(PhaseInfo.IsInPhaseRange(angular.CurrentPhase, LeftSnap))
        {
            return LeftTube;
        }
        if(PhaseInfo.IsInPhaseRange(angular.CurrentPhase, MidSnap))
        {
            return MidTube;
        }
        if(PhaseInfo.IsInPhaseRange(angular.CurrentPhase, RightSnap))
        {
            return RightTube;
        }
        return null;
    }

    public override void Update()
    {
        base.Update();

        if(!CurrentlyInMinigame)
        {
            return;
        }
        
        // MoveTowards changes the displayed level by at most IndicatorSpeed per second, so 0.3
        // takes about 3.3 s to go from empty to a level of 10.
        LeftTube.CurrentStateForAnim = Mathf.MoveTowards(LeftTube.CurrentStateForAnim, LeftTube.CurrentState / 10f, IndicatorSpeed * Time.deltaTime);
        MidTube.CurrentStateForAnim = Mathf.MoveTowards(MidTube.CurrentStateForAnim, MidTube.CurrentState / 10f, IndicatorSpeed * Time.deltaTime);
        RightTube.CurrentStateForAnim = Mathf.MoveTowards(RightTube.CurrentStateForAnim, RightTube.CurrentState / 10f, IndicatorSpeed * Time.deltaTime);

        ForceUpdateAnimators();
    }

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
    /// Compares the logical levels, so the puzzle can finish while the columns are still easing.
    /// </summary>
    protected override bool IsMGFinished()
    {
        bool leftIsGood = LeftTube.CurrentState == LeftTube.CorrectSolution;
        bool midIsGood = MidTube.CurrentState == MidTube.CorrectSolution;
        bool rightIsGood = RightTube.CurrentState == RightTube.CorrectSolution;

        return leftIsGood && midIsGood && rightIsGood;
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
