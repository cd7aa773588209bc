/*
 * Runs a tower-rotation minigame in which one drag input drives a multi-line path animator, while
 * a lever picks which rotating tower a separate movement control turns. Awake wires the event
 * handlers, and Start builds a randomly ordered list of the towers and sets the movement direction
 * for the first one. Each tower's trigger marks its linked path line as passable or blocked in the
 * multi-line animator, depending on the tower's phase. When the path reaches a line linked to a
 * tower, the lever and movement colliders are disabled until it reaches a line with no link. The
 * finish animator's trigger asks the base class to end the minigame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


public class CH3_Pedestal_Towers_MiniGame : Base_MG_ActionAnimator
{
    [Header("MultiLinear")]
    [SerializeField]
    private ActionAnimatorMultiLinear multiLinear;

    [Header("Common Infos")]
    [SerializeField]
    private PhaseInfo finishInZero;
    [SerializeField]
    private PhaseInfo finishInOne;
    [SerializeField]
    private PhaseInfo leverIsUp;
    [SerializeField]
    private PhaseInfo leverIsDown;

    [Header("Finish Infos")]
    [SerializeField]
    private ActionAnimatorTriggerMovableLinear finishAnimator;

    [Header("Lever and movement animators")]
    [SerializeField]
    private ActionAnimatorTriggerMovableAngular leverAnimator;
    [SerializeField]
    private ActionAnimatorTriggerMovableAngular movementAnimator;

    /// <summary>
    /// Index into shuffleAnimators, whose order is random, not into notAccesPaths.
    /// </summary>
    private int actualIndexAnim = 0;
    private List<ActionAnimatorTriggerMovableAngular> shuffleAnimators = new List<ActionAnimatorTriggerMovableAngular>();
    /// <summary>
    /// Set from outside through REFLNODE_LeverInAction; while true, lever triggers are ignored.
    /// </summary>
    private bool leverInAction = false;

    [Header("NotAccesiblePaths")]
    [SerializeField]
    List<NotAccesiblePaths> notAccesPaths = new List<NotAccesiblePaths>();


    public override void Awake()
    {
        base.Awake();
        // Subscribes each tower's trigger before Start reorders the towers, so subscription does
        // not depend on the shuffled order.
        setImmediatesTriggers();
        finishAnimator.ImmediateTriggerEvent += FinishAnimator_ImmediateTriggerEvent;
        multiLinear.eventNextLine += MultiLinear_eventNextLine;
        leverAnimator.ImmediateTriggerEvent += LeverAnimator_ImmediateTriggerEvent;
        movementAnimator.AnimatorMovementDelta += MovementAnimator_AnimatorMovementDelta;
    }

    public override void Start()
    {
        base.Start();
        // Must run before checkDirectionByAnimator, which reads shuffleAnimators at
        // actualIndexAnim.
        shuffleAnim();
        checkDirectionByAnimator();
    }
    private void MovementAnimator_AnimatorMovementDelta(float movementDelta)
    {
        // Scales the movement delta down by five before applying it to the selected tower, so a
        // delta of 1 moves the tower's phase by 0.2.
        shuffleAnimators[actualIndexAnim].SetUpdateCurrentAngleByPhase(movementDelta / 5);
        checkDirectionByAnimator();
    }

    /// <summary>
    /// Limits the movement control to directions that keep the selected tower's phase between 0 and
    /// 1: a phase of 1 or more allows only -1, a phase of 0 or less allows only 1, and a phase such
    /// as 0.4 gives 0.
    /// </summary>
    private void checkDirectionByAnimator()
    {
        if (shuffleAnimators[actualIndexAnim].CurrentPhase >= 1)
        {
            movementAnimator.AnimatorData_MovableAngular.AcceptedDirectionParam = -1f;
        }
        else if(shuffleAnimators[actualIndexAnim].CurrentPhase <= 0)
        {
            movementAnimator.AnimatorData_MovableAngular.AcceptedDirectionParam = 1f;
        }
        else
        {
            movementAnimator.AnimatorData_MovableAngular.AcceptedDirectionParam = 0f;
        }
    }

    private void LeverAnimator_ImmediateTriggerEvent(ActionAnimatorTriggerBase animatorLinerar)
    {
        if (!leverInAction)
        {
            ActionAnimatorTriggerMovableAngular current = animatorLinerar.GetComponent<ActionAnimatorTriggerMovableAngular>();
            if (PhaseInfo.IsInPhaseRange(current.CurrentPhase, leverIsUp))
            {
                SendMinigameCustomSignal("ROTATE_UP");
                incrementAngularIndex();
            }
            else if (PhaseInfo.IsInPhaseRange(current.CurrentPhase, leverIsDown))
            {
                SendMinigameCustomSignal("ROTATE_DOWN");
                decrementAngularIndex();
            }
            // Recomputed after the index changes so the limit matches the newly selected tower's
            // phase.
            checkDirectionByAnimator();

        }
    }

    public void REFLNODE_LeverInAction(bool enabled)
    {
        leverInAction = enabled;
    }


    private void incrementAngularIndex()
    {
        // Wraps to the first tower. With three towers, index 2 becomes 0.
        if (actualIndexAnim + 1 > shuffleAnimators.Count - 1)
        {
            actualIndexAnim = 0;
        }
        else
        {
            actualIndexAnim = actualIndexAnim + 1;
        }
    }

    private void decrementAngularIndex()
    {
        // Wraps to the last tower. With three towers, index 0 becomes 2.
        if (actualIndexAnim - 1 < 0)
        {
            actualIndexAnim = shuffleAnimators.Count - 1;
        }
        else
        {
            actualIndexAnim = actualIndexAnim - 1;
        }
    }

    private void shuffleAnim()
    {
        for (int i = 0; i < notAccesPaths.Count; i++)
        {
            shuffleAnimators.Add(notAccesPaths[i].angularAnimator);
        }
        // Sorting by a fresh Guid for each element gives a random order on each Start.
        shuffleAnimators = shuffleAnimators.OrderBy(a => Guid.NewGuid()).ToList();
    }

    private void MultiLinear_eventNextLine(string uniqueID)
    {
        // Returns false when no tower is linked to the new line, and in that case both controls
        // are re-enabled.
        if(!deactivateAngularTower(uniqueID))
            activateAllAngularTowerColliders();
    }

    private bool deactivateAngularTower(string uniqueID)
    {
        bool closedTower = false;

        // Checks every entry without stopping at the first match, so duplicate IDs give the same
        // result.
        for (int i = 0; i < notAccesPaths.Count; i++)
        {
            if(notAccesPaths[i].uniqueIDPath.Equals(uniqueID))
            {
                movementAnimator.AnimatedActionObject.ActionObjectCollider.enabled = false;
                leverAnimator.AnimatedActionObject.ActionObjectCollider.enabled = false;
                closedTower = true;
            }
        }
        return closedTower;
    }

    private void activateAllAngularTowerColliders()
    {
        movementAnimator.AnimatedActionObject.ActionObjectCollider.enabled = true;
        leverAnimator.AnimatedActionObject.ActionObjectCollider.enabled = true;
    }

    private void FinishAnimator_ImmediateTriggerEvent(ActionAnimatorTriggerBase animatorLinerar)
    {
        CheckEndMG();
    }

    private void setImmediatesTriggers()
    {
        for (int i = 0; i < notAccesPaths.Count; i++)
        {
            notAccesPaths[i].angularAnimator.ImmediateTriggerEvent += AngularAnimator_ImmediateTriggerEvent;
        }
    }

    private void AngularAnimator_ImmediateTriggerEvent(ActionAnimatorTriggerBase animatorLinerar)
    {
        ActionAnimatorTriggerMovableAngular current = animatorLinerar.GetComponent<ActionAnimatorTriggerMovableAngular>();

        // A tower inside the finishInOne phase range opens its path (passing false as
        // notAccesible); any other phase blocks it.
        if (PhaseInfo.IsInPhaseRange(current.CurrentPhase, finishInOne))
        {
            setAccesiblePath(current, false);
        }
        else
        {
            setAccesiblePath(current, true);
        }
    }

    private void setAccesiblePath(ActionAnimatorTriggerMovableAngular angularAnim, bool notAccesible)
    {
        for (int i = 0; i < notAccesPaths.Count; i++)
        {
            // Updates every entry that uses this animator, so one tower can control several path
            // lines.
            if(notAccesPaths[i].angularAnimator.Equals(angularAnim))
            {
                multiLinear.SetNotAccessible(notAccesPaths[i].uniqueIDPath,notAccesible);
            }
        }
    }

    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        base.InitActionAnimation(firstPointOnInputPlane, from);
        // Each input step goes to the base class first and then to the multi-line animator, so
        // both follow the same drag.
        multiLinear.InitActionAnimation(firstPointOnInputPlane, from);
    }

    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint, from);
        multiLinear.UpdateActionAnimation(newInputPlanePoint, from);
    }

    public override void FinishingActionAnimation(ActionObject from)
    {
        base.FinishingActionAnimation(from);
        multiLinear.FinishingActionAnimation(from);
    }

    protected override bool IsMGFinished()
    {
        // Returns true without checking any state, so only the finish animator's trigger decides
        // when CheckEndMG is called.
        return true;
    }
    #region Not_accesible_path_if_into_dead
    [Serializable]
    private class NotAccesiblePaths
    {
        public ActionAnimatorTriggerMovableAngular angularAnimator;
        public string uniqueIDPath = string.Empty;
    }
    #endregion
}
