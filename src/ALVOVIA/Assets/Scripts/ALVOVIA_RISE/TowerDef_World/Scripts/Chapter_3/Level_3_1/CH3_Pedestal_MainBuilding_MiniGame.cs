using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PlayerLoop;

/// <summary>
/// Class for controlling tower minigame
/// </summary>
public class CH3_Pedestal_MainBuilding_MiniGame : Base_MG_ActionAnimator
{

    /// <summary>
    /// An angular tower and the multilinear path IDs it blocks. The paths open when the tower is in
    /// either of the two correct phases.
    /// </summary>
    [Serializable]
    private class NotAccesiblePaths
    {
        public ActionAnimatorTriggerMovableAngular angularAnimator;
        public List<string> uniqueIDPaths = new List<string>();
        public PhaseInfo correctPhase;
        public PhaseInfo secondCorrectPhase;
    }

    [Header("MultiLinear")]
    [SerializeField]
    private ActionAnimatorMultiLinear multiLinear;

    [Header("Finish Infos")]
    [SerializeField]
    private ActionAnimatorTriggerMovableLinear finishAnimator;

    [Header("NotAccesiblePaths")]
    [SerializeField]
    private List<NotAccesiblePaths> notAccesPaths = new List<NotAccesiblePaths>();

    public override void Awake()
    {
        base.Awake();
        setImmediatesTriggers();

        finishAnimator.ImmediateTriggerEvent += FinishAnimator_ImmediateTriggerEvent;
        multiLinear.eventNextLine += MultiLinear_eventNextLine;
    }

    /// <summary>
    /// Deactivate all Colliders of ActionAngularAnimators to prevent errors, if the multilinear goes over this posisions
    /// </summary>
    /// <param name="uniqueID"></param>
    private void MultiLinear_eventNextLine(string uniqueID)
    {
        // Entering a line listed for any tower disables that tower's collider. Entering any other
        // line turns every tower collider back on.
        if (!deactivateAngularTower(uniqueID))
        {
            activateAllAngularTowerColliders();
        }
    }

    /// <summary>
    /// Deactivate single Collider of ActionAngularAnimator
    /// </summary>
    /// <param name="uniqueID">Towers uniqueID</param>
    /// <returns>False if no Animator is defined at this tower</returns>
    private bool deactivateAngularTower(string uniqueID)
    {
        bool towerDeactivated = false;
        for (int i = 0; i < notAccesPaths.Count; i++)
        {
            // One ID may be listed for several towers, and all of them are disabled.
            if (notAccesPaths[i].uniqueIDPaths.Contains(uniqueID))
            {
                if (notAccesPaths[i].angularAnimator.AnimatedActionObject.ActionObjectCollider != null)
                {
                    notAccesPaths[i].angularAnimator.AnimatedActionObject.ActionObjectCollider.enabled = false;
                }
                // Counts as found even when the tower has no collider, so the colliders are not
                // all re-enabled in that case.
                towerDeactivated = true;
            }
        }
        return towerDeactivated;
    }

    /// <summary>
    /// Activates all Colliders of ActionAngularAnimators
    /// </summary>
    private void activateAllAngularTowerColliders()
    {
        for (int i = 0; i < notAccesPaths.Count; i++)
        {
            if (notAccesPaths[i].angularAnimator.AnimatedActionObject.ActionObjectCollider != null)
            {
                notAccesPaths[i].angularAnimator.AnimatedActionObject.ActionObjectCollider.enabled = true;
            }
        }
    }

    /// <summary>
    /// Sends MG to end
    /// </summary>
    private void FinishAnimator_ImmediateTriggerEvent(ActionAnimatorTriggerBase animatorLinerar)
    {
        CheckEndMG();
    }

    /// <summary>
    /// Sets event ImmediateTriggerEvent for all animators in not accessible path list
    /// </summary>
    private void setImmediatesTriggers()
    {
        for (int i = 0; i < notAccesPaths.Count; i++)
        {
            notAccesPaths[i].angularAnimator.ImmediateTriggerEvent += AngularAnimator_ImmediateTriggerEvent;
        }
    }

    /// <summary>
    /// Calls setAccesiblePath for the changed angularAnimator
    /// </summary>
    private void AngularAnimator_ImmediateTriggerEvent(ActionAnimatorTriggerBase animatorLinerar)
    {
        // The sender is expected to carry the angular animator that is listed in notAccesPaths.
        setAccesiblePath(animatorLinerar.GetComponent<ActionAnimatorTriggerMovableAngular>());
    }

    /// <summary>
    /// Checks all set not acceptable unique ids, if there one must be disabled
    /// </summary>
    /// <param name="angularAnim">Animator of the moved tower</param>
    private void setAccesiblePath(ActionAnimatorTriggerMovableAngular angularAnim)
    {
        bool isBlocked = true;
        for (int i = 0; i < notAccesPaths.Count; i++)
        {
            // One tower may have several entries, and each entry sets its own paths.
            if (notAccesPaths[i].angularAnimator.Equals(angularAnim))
            {
                if (PhaseInfo.IsInPhaseRange(angularAnim.CurrentPhase, notAccesPaths[i].correctPhase) 
                    || PhaseInfo.IsInPhaseRange(angularAnim.CurrentPhase, notAccesPaths[i].secondCorrectPhase))
                {
                    isBlocked = false;
                }
                else
                {
                    isBlocked = true;
                }

                for (int j = 0; j < notAccesPaths[i].uniqueIDPaths.Count; j++)
                {
                    multiLinear.SetNotAccessible(notAccesPaths[i].uniqueIDPaths[j], isBlocked);
                }
             }
        }
    }

    /// <summary>
    /// Reflidection node to initialize multilineare pfade visibilities
    /// </summary>
    public void REFLNODE_initAccessPath()
    {
        // These IDs must match the path IDs configured on multiLinear.
        multiLinear.SetNotAccessible("C_TOP", false);
        multiLinear.SetNotAccessible("B_TOP", false);
    }

    /// <summary>
    /// Needed to use multilinear init event
    /// </summary>
    /// <param name="firstPointOnInputPlane"></param>
    /// <param name="from"></param>
    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        base.InitActionAnimation(firstPointOnInputPlane, from);
        // Input is forwarded after the base call, so the multilinear receives the same points as
        // this animator.
        multiLinear.InitActionAnimation(firstPointOnInputPlane, from);
    }

    /// <summary>
    /// Needed to use multilinear update event
    /// </summary>
    /// <param name="newInputPlanePoint"></param>
    /// <param name="from"></param>
    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint, from);
        multiLinear.UpdateActionAnimation(newInputPlanePoint, from);

    }

    /// <summary>
    /// Neede to use multilinear finishing event
    /// </summary>
    /// <param name="from"></param>
    public override void FinishingActionAnimation(ActionObject from)
    {
        base.FinishingActionAnimation(from);
        multiLinear.FinishingActionAnimation(from);
    }

    /// <summary>
    /// Checks if the MG is finished
    /// </summary>
    protected override bool IsMGFinished()
    {
        // Always true, so the game ends as soon as the finish animator fires its trigger.
        return true;
    }
}
