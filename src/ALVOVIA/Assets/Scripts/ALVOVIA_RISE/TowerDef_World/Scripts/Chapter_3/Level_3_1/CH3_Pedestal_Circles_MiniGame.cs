using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class for controlling circle minigame where player has to shift shapes until in the right order
/// </summary>
public class CH3_Pedestal_Circles_MiniGame : Base_MG_ActionAnimator
{
    /// <summary>
    /// Struct for containing transform and parent of two circle solutions
    /// </summary>
    [Serializable]
    private class Lock
    {
        public Transform tLock;
        public Transform parent;
    }

    [Header("MainAnimator")]
    [SerializeField]
    private ActionAnimatorTriggerMovableAngular mainLock;
    [Header("PhaseInfoToUnlockMainLock")]
    [SerializeField]
    private PhaseInfo unlockMainLockPhase;

    [Header("SwappingLocks")]
    [SerializeField]
    private Lock leftTop;
    [SerializeField]
    private Lock rightTop;
    [SerializeField]
    private Lock leftBottom;
    [SerializeField]
    private Lock rightBottom;

    [Header("TemporaryTransform")]
    [SerializeField]
    private Transform tmpTransform;

    [Header("SwapPhaseInfos")]
    [SerializeField]
    private PhaseInfo phaseInfo0;
    [SerializeField]
    private PhaseInfo phaseInfo90;
    [SerializeField]
    private PhaseInfo phaseInfo180;
    [SerializeField]
    private PhaseInfo phaseInfo270;
    [SerializeField]
    private PhaseInfo phaseInfo360;


    [Header("LockAnimators")]
    [SerializeField]
    private List<ActionAnimatorTriggerMovableAngular> locks = new List<ActionAnimatorTriggerMovableAngular>();

    [Header("CollidersLocks")]
    [SerializeField]
    private List<Collider> collidersLocks = new List<Collider>();

    public override void Awake()
    {
        base.Awake();
        setSnapsTriggers();

        mainLock.AnimatorSnapEnd += MainLock_AnimatorSnapEnd;
    }

    /// <summary>
    /// Event when MainLock AnimatorSnap End
    /// Activates or deactivates Colliders of the shapes
    /// Handles shifting of the shapes and checks if minigame ist finished
    /// </summary>
    /// <param name="animatorLinerar">ActionAnimatorTriggerMovableSimpleBase instance could be castet with AngularAnimator</param>
    /// <param name="stoppedByUser">True snap by user</param>
    private void MainLock_AnimatorSnapEnd(ActionAnimatorTriggerMovableSimpleBase animatorLinerar, bool stoppedByUser)
    {
        // Runs only when the main lock snaps on its own. If the phase is in none of the five
        // ranges, nothing is reparented, but colliders are still re-enabled and the end check
        // still runs.
        if (!stoppedByUser)
        {
            if (PhaseInfo.IsInPhaseRange(mainLock.CurrentPhase, phaseInfo0))
            {
                // Phases 0 and 360 both put every shape back in its configured slot. The mapping
                // always starts from the configured slots and uses the main lock's absolute phase,
                // because tLock and parent are never reassigned.
                setParent(leftTop.tLock, leftTop.parent);
                setParent(rightTop.tLock, rightTop.parent);
                setParent(leftBottom.tLock, leftBottom.parent);
                setParent(rightBottom.tLock, rightBottom.parent);
            }
            else if (PhaseInfo.IsInPhaseRange(mainLock.CurrentPhase, phaseInfo90))
            {
                // A quarter turn moves each shape one slot along the cycle leftTop -> leftBottom
                // -> rightBottom -> rightTop -> leftTop.
                setParent(leftTop.tLock, leftBottom.parent);
                setParent(rightTop.tLock, leftTop.parent);
                setParent(leftBottom.tLock, rightBottom.parent);
                setParent(rightBottom.tLock, rightTop.parent);
            }
            else if (PhaseInfo.IsInPhaseRange(mainLock.CurrentPhase, phaseInfo180))
            {
                // A half turn swaps the diagonals: leftTop with rightBottom, and rightTop with
                // leftBottom.
                setParent(leftTop.tLock, rightBottom.parent);
                setParent(rightTop.tLock, leftBottom.parent);
                setParent(leftBottom.tLock, rightTop.parent);
                setParent(rightBottom.tLock, leftTop.parent);
            }
            else if (PhaseInfo.IsInPhaseRange(mainLock.CurrentPhase, phaseInfo270))
            {
                // Three quarters moves each shape one slot against the cycle of the 90 case.
                setParent(leftTop.tLock, rightTop.parent);
                setParent(rightTop.tLock, rightBottom.parent);
                setParent(leftBottom.tLock, leftTop.parent);
                setParent(rightBottom.tLock, leftBottom.parent);
            }
            else if (PhaseInfo.IsInPhaseRange(mainLock.CurrentPhase, phaseInfo360))
            {
                setParent(leftTop.tLock, leftTop.parent);
                setParent(rightTop.tLock, rightTop.parent);
                setParent(leftBottom.tLock, leftBottom.parent);
                setParent(rightBottom.tLock, rightBottom.parent);
            }

            // Shapes stay unclickable from the main lock grab until this point, so that none is
            // moved while it hangs under tmpTransform.
            enabledCollidersLocks(true);

            CheckEndMG();
        }
    }

    /// <summary>
    /// Sets event AnimatorSnapEnd for every animator of the shapes
    /// </summary>
    private void setSnapsTriggers()
    {
        for (int i = 0; i < locks.Count; i++)
        {
            // Snap end may re-enable the main lock, and the immediate trigger disables it. This
            // keeps the main lock unusable while any shape is being turned.
            locks[i].AnimatorSnapEnd += CH3_Pedestal_Circles_MiniGame_AnimatorSnapEnd;
            locks[i].ImmediateTriggerEvent += CH3_Pedestal_Circles_MiniGame_ImmediateTriggerEvent;
        }
    }

    private void CH3_Pedestal_Circles_MiniGame_ImmediateTriggerEvent(ActionAnimatorTriggerBase animatorLinerar)
    {
        // Turning any shape blocks the main lock. Only the shape snap handler turns it back on.
        mainLock.AnimatedActionObject.ActionObjectCollider.enabled = false;
    }

    /// <summary>
    /// Event when AnimatorSnapEnd of the shapes
    /// Can activate the MainLock if all shapes are in the right position
    /// </summary>
    /// <param name="animatorLinerar">ActionAnimatorTriggerMovableAngularChild instance could be castet with AngularAnimator</param>
    /// <param name="stoppedByUser"></param>
    private void CH3_Pedestal_Circles_MiniGame_AnimatorSnapEnd(ActionAnimatorTriggerMovableSimpleBase animatorLinerar, bool stoppedByUser)
    {
        // The main lock becomes usable again only after an automatic snap that leaves every shape
        // in unlockMainLockPhase.
        if (checkUnlockMainLock() && !stoppedByUser)
        {
            mainLock.AnimatedActionObject.ActionObjectCollider.enabled = true;
        }
    }

    /// <summary>
    /// Checks if all shapes are in the right position
    /// </summary>
    private bool checkUnlockMainLock()
    {
        // With an empty locks list this returns true.
        bool allLocksAreInPhaseRange = true;
        for (int i = 0; i < locks.Count; i++)
        {
            if (!PhaseInfo.IsInPhaseRange(locks[i].CurrentPhase, unlockMainLockPhase))
            {
                allLocksAreInPhaseRange = false;
                break;
            }
        }
        return allLocksAreInPhaseRange;
    }

    /// <summary>
    /// Enables or disables Colliders of the shapes to prevent multyinteractions with the shapes relative to the foreign sharerd parent
    /// </summary>
    /// <param name="enabled">True for enabling</param>
    private void enabledCollidersLocks(bool enabled)
    {
        for (int i = 0; i < collidersLocks.Count; i++)
        {
            collidersLocks[i].enabled = enabled;
        }
    }

    /// <summary>
    /// Sets new Parent in new call of InitActionAnimation for using calling animator as Parent temporary
    /// </summary>
    /// <param name="from">the Calling ActionObject instance over InitActionAnimation</param>
    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        base.InitActionAnimation(firstPointOnInputPlane, from);
        // Only a grab of the main lock collects the shapes under tmpTransform. The collider
        // reference is left unchanged because the shapes' colliders are disabled until the snap
        // end reparents them.
        if (from == mainLock.AnimatedActionObject)
        {
            setParent(leftTop.tLock, tmpTransform, false);
            setParent(rightTop.tLock, tmpTransform, false);
            setParent(leftBottom.tLock, tmpTransform, false);
            setParent(rightBottom.tLock, tmpTransform, false);
            enabledCollidersLocks(false);
        }
    }

    /// <summary>
    /// Sets new Parent for a given transform with given parent, to prevent global offsets if needed
    /// </summary>
    /// <param name="child">Transform of the shape, which should be the new child</param>
    /// <param name="parent">New parent transform</param>
    /// <param name="withColliderReference">Set ColliderObjectReference, to give the relative parent the given actionObject for interaction</param>
    private void setParent(Transform child, Transform parent, bool withColliderReference = true)
    {
        // Unity keeps the world pose by default, so reparenting causes no visible jump. The child
        // must carry an ActionObjectColliderReference when withColliderReference is true.
        child.SetParent(parent);
        if (withColliderReference)
        {
            child.GetComponent<ActionObjectColliderReference>().ActionObjectReference = parent.GetComponent<ActionObject>();
        }
    }

    /// <summary>
    /// Checks if MG is Finished
    /// </summary>
    /// <returns></returns>
    protected override bool IsMGFinished()
    {
        // The game counts as solved only with the main lock in the 180 range, no matter which
        // shape sits where.
        return PhaseInfo.IsInPhaseRange(mainLock.CurrentPhase, phaseInfo180);
    }
}
