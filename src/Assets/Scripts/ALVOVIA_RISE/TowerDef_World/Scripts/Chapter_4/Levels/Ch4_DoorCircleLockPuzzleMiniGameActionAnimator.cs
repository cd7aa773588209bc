/*
 * Runs a door puzzle with one rotating base and three rotating locks, each lock holding an inside
 * and an outside shape. A drag on one of the four action objects is forwarded to its angular
 * animator, and when the drag ends a coroutine blocks input and disables all colliders until that
 * rotation stops. The colliders are then recomputed so locks turn only while the base rests in a
 * base phase and the base only while every lock rests in a lock phase. Finally the reached phase
 * becomes a shape swap or shift, and the finish check runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ch4_DoorCircleLockPuzzleMiniGameActionAnimator : Base_MG_ActionAnimator
{
    [SerializeField]
    ActionAnimatorTriggerMovableAngular angularAnimatorDLBase;
    [SerializeField]
    ActionAnimatorTriggerMovableAngular angularAnimatorLDLock;
    [SerializeField]
    ActionAnimatorTriggerMovableAngular angularAnimatorRDLock;
    [SerializeField]
    ActionAnimatorTriggerMovableAngular angularAnimatorUDLock;
    [SerializeField]
    ActionObject actionObjectBase;
    [SerializeField]
    ActionObject actionObjectLDLock;
    [SerializeField]
    ActionObject actionObjectRDLock;
    [SerializeField]
    ActionObject actionObjectUDLock;
    [SerializeField]
    Ch4_DoorLock doorLDLock;
    [SerializeField]
    Ch4_DoorLock doorRDLock;
    [SerializeField]
    Ch4_DoorLock doorUDLock;
    [SerializeField]
    Ch4_BaseMovingMechanism baseLock;
    [SerializeField]
    private Transform tempBaseTransform;
    [SerializeField]
    private List<PhaseInfo> basePhases = new List<PhaseInfo>();
    [SerializeField]
    private List<PhaseInfo> lockPhases = new List<PhaseInfo>();
    /// <summary>
    /// Animator of the action object being dragged; it stays set after the drag so the
    /// end-of-movement coroutine can read its phase and speed.
    /// </summary>
    private ActionAnimatorTriggerMovableAngular currentAnnimator;
    private Collider LDLock;
    private Collider RDLock;
    private Collider UDLock;
    private Collider DLBase;
    private bool BackupLDLock;
    private bool BackupRDLock;
    private bool BackupUDLock;
    private bool BackupDLBase;
    /// <summary>
    /// Whichever lock or base currently holds currentAnnimator, resolved through each mechanism's
    /// AngularAnimator because shifts move animators between door locks.
    /// </summary>
    private Ch4_BaseMovingMechanism currentChangeLock;
    /// <summary>
    /// True while no rotation is settling; the coroutine clears it, so Init, Update and Finishing
    /// stop forwarding to the animator until the movement ends.
    /// </summary>
    private bool finishMovement = true;

    public override void Awake()
    {
        base.Awake();
        LDLock = actionObjectLDLock.GetComponent<Collider>();
        RDLock = actionObjectRDLock.GetComponent<Collider>();
        UDLock = actionObjectUDLock.GetComponent<Collider>();
        DLBase = actionObjectBase.GetComponent<Collider>();
    }

    /// <summary>
    /// Turning sense derived from the last phase and the newly reached one; Unknown when no earlier
    /// phase gives a sense.
    /// </summary>
    private enum Direction
    {
        Left,
        Right,
        Unknown,
    }

    /// <summary>
    /// Compares against the door locks' current animators, not fixed fields, so after a shift the
    /// dragged animator maps to the door lock that now owns it.
    /// </summary>
    private void setCurrentChangeLock()
    {
        if (currentAnnimator == doorLDLock.AngularAnimator)
        {
            currentChangeLock = doorLDLock;
        }
        else if (currentAnnimator == doorRDLock.AngularAnimator)
        {
            currentChangeLock = doorRDLock;
        }
        else if (currentAnnimator == doorUDLock.AngularAnimator)
        {
            currentChangeLock = doorUDLock;
        }
        else if (currentAnnimator == baseLock.AngularAnimator)
        {
            currentChangeLock = baseLock;
        }
    }

    /// <summary>
    /// Returns true only when the animator rests in the X, Y or C phase list and that phase differs
    /// from LastUsedPhase, then records the new phase. The order X to Y to C to X counts as Right
    /// and the reverse as Left; for example, last Y and now in C gives Right. If LastUsedPhase is
    /// neither of the other two, the result is still true but direction stays Unknown.
    /// </summary>
    private bool checkCorrectEndPhase(out Direction direction)
    {
        bool isCorrect = false;
        direction = Direction.Unknown;
        if (checkPhases(currentChangeLock.AngularAnimator, currentChangeLock.PhasesX) && currentChangeLock.LastUsedPhase != Ch4_BaseMovingMechanism.Phase.X)
        {
            if (currentChangeLock.LastUsedPhase == Ch4_BaseMovingMechanism.Phase.Y)
            {
                direction = Direction.Left;
            }
            else if (currentChangeLock.LastUsedPhase == Ch4_BaseMovingMechanism.Phase.C)
            {
                direction = Direction.Right;
            }
            isCorrect = true;
            currentChangeLock.LastUsedPhase = Ch4_BaseMovingMechanism.Phase.X;
        }
        else if (checkPhases(currentChangeLock.AngularAnimator, currentChangeLock.PhasesY) && currentChangeLock.LastUsedPhase != Ch4_BaseMovingMechanism.Phase.Y)
        {
            if (currentChangeLock.LastUsedPhase == Ch4_BaseMovingMechanism.Phase.X)
            {
                direction = Direction.Right;
            }
            else if (currentChangeLock.LastUsedPhase == Ch4_BaseMovingMechanism.Phase.C)
            {
                direction = Direction.Left;
            }
            isCorrect = true;
            currentChangeLock.LastUsedPhase = Ch4_BaseMovingMechanism.Phase.Y;
        }
        else if (checkPhases(currentChangeLock.AngularAnimator, currentChangeLock.PhasesC) && currentChangeLock.LastUsedPhase != Ch4_BaseMovingMechanism.Phase.C)
        {
            if (currentChangeLock.LastUsedPhase == Ch4_BaseMovingMechanism.Phase.X)
            {
                direction = Direction.Left;
            }
            else if (currentChangeLock.LastUsedPhase == Ch4_BaseMovingMechanism.Phase.Y)
            {
                direction = Direction.Right;
            }
            isCorrect = true;
            currentChangeLock.LastUsedPhase = Ch4_BaseMovingMechanism.Phase.C;
        }
        return isCorrect;
    }

    /// <summary>
    /// Only starts a new drag when no previous rotation is still settling.
    /// </summary>
    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        AnimatedActionObject = from;
        base.InitActionAnimation(firstPointOnInputPlane, from);
        // If from matches none of the four action objects, currentAnnimator keeps its previous
        // value.
        if (finishMovement)
        {
            if (from == actionObjectBase)
            {
                currentAnnimator = angularAnimatorDLBase;
            }
            else if (from == actionObjectLDLock)
            {
                currentAnnimator = angularAnimatorLDLock;
            }
            else if (from == actionObjectRDLock)
            {
                currentAnnimator = angularAnimatorRDLock;
            }
            else if (from == actionObjectUDLock)
            {
                currentAnnimator = angularAnimatorUDLock;
            }
            // Runs after currentAnnimator is chosen, so a lock drag first puts the inside shapes
            // back onto the lock objects and they turn with the lock.
            setBackTempParentBase();
            setCurrentChangeLock();
            // Setup order matters: currentChangeLock must be resolved before the movement ends,
            // because changeShapes reads it.
            currentAnnimator.InitActionAnimation(firstPointOnInputPlane, from);
        }
    }

    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint, from);
        if (finishMovement)
        {
            currentAnnimator.UpdateActionAnimation(newInputPlanePoint, from);
        }
    }

    public override void FinishingActionAnimation(ActionObject from)
    {
        AnimatedActionObject = null;
        base.FinishingActionAnimation(from);
        if (finishMovement)
        {
            currentAnnimator.FinishingActionAnimation(from);
            // The animator is updated once right away so its angular speed is current before the
            // coroutine's first check.
            currentAnnimator.AnimatorUpdate();
            StartCoroutine(ActiveWaitToEndMovement());
        }
    }

    /// <summary>
    /// Solved when the left lock holds SquareWithLines, the right lock Circle and the upper lock
    /// Hexagon as inside shapes.
    /// </summary>
    protected override bool IsMGFinished()
    {
        return doorLDLock.ShapeInside == Ch4_DoorLock.Shapes.SquareWithLines && doorRDLock.ShapeInside == Ch4_DoorLock.Shapes.Circle && doorUDLock.ShapeInside == Ch4_DoorLock.Shapes.Hexagon;
    }

    /// <summary>
    /// A lock turn that reached a new phase swaps that lock's inside and outside shapes; a base
    /// turn that reached a new phase shifts the outside shapes around the three locks.
    /// </summary>
    private void changeShapes()
    {
        Direction direction = Direction.Unknown;
        if (checkLockAnimator())
        {
            if (checkCorrectEndPhase(out direction))
            {
                ((Ch4_DoorLock)currentChangeLock).invertShapes();
            }
        }
        else if ((currentAnnimator == angularAnimatorDLBase))
        {
            if (checkCorrectEndPhase(out direction))
            {
                changeShapesByDirection(direction);
            }
        }
    }

    /// <summary>
    /// Left moves outside pieces UD to LD, LD to RD and RD to UD; Right moves UD to RD, RD to LD
    /// and LD to UD; Unknown changes nothing.
    /// </summary>
    private void changeShapesByDirection(Direction direction)
    {
        if (direction == Direction.Left)
        {
            doorUDLock.linearShiftToTheRight(doorLDLock, doorRDLock);
        }
        else if (direction == Direction.Right)
        {
            doorUDLock.linearShiftToTheRight(doorRDLock, doorLDLock);
        }
    }

    /// <summary>
    /// Disables every collider while the rotation settles, then restores the snapshot, recomputes
    /// colliders for the side just moved, applies the shape change, re-parents the inside shapes
    /// and checks for the end.
    /// </summary>
    private IEnumerator ActiveWaitToEndMovement()
    {
        finishMovement = false;
        setBackupColliders();
        deactivateColliders();
        // The speed is sampled before each yield, so the loop waits at least one frame even when
        // the animator already stands still.
        while (!finishMovement)
        {
            finishMovement = checkFinishMovementCurrentAnnimator();
            yield return new WaitForEndOfFrame();
        }
        getBackupColliders();
        // Restoring first and then recomputing keeps the states of the group that setColliders
        // skips for this animator.
        setColliders();
        changeShapes();
        setTempParentBase();
        CheckEndMG();
    }

    private bool checkFinishMovementCurrentAnnimator()
    {
        return !(currentAnnimator.AngularSpeedOfActionObject > 0f);
    }

    /// <summary>
    /// After a lock turn, or on entering the minigame, the inside shapes are parked on
    /// tempBaseTransform instead of the lock objects.
    /// </summary>
    private void setTempParentBase(bool isInit = false)
    {
        if (checkLockAnimator() || isInit)
        {
            doorLDLock.changeInsideShapeParent(tempBaseTransform);
            doorUDLock.changeInsideShapeParent(tempBaseTransform);
            doorRDLock.changeInsideShapeParent(tempBaseTransform);
        }
    }

    /// <summary>
    /// Each door lock's inside shape goes to the action object of the animator that door lock now
    /// holds, which may differ from its original one after shifts.
    /// </summary>
    private void setBackTempParentBase()
    {
        if (checkLockAnimator())
        {
            doorLDLock.changeInsideShapeParent(getActionObjectByAngularAnimator(doorLDLock.AngularAnimator).transform);
            doorUDLock.changeInsideShapeParent(getActionObjectByAngularAnimator(doorUDLock.AngularAnimator).transform);
            doorRDLock.changeInsideShapeParent(getActionObjectByAngularAnimator(doorRDLock.AngularAnimator).transform);
        }
    }

    /// <summary>
    /// Returns null for the base animator or any unknown animator.
    /// </summary>
    private ActionObject getActionObjectByAngularAnimator(ActionAnimatorTriggerMovableAngular animator)
    {
        ActionObject tmpActionObjct = null;
        if (animator == angularAnimatorLDLock)
        {
            tmpActionObjct = actionObjectLDLock;
        }
        else if (animator == angularAnimatorRDLock)
        {
            tmpActionObjct = actionObjectRDLock;
        }
        else if (animator == angularAnimatorUDLock)
        {
            tmpActionObjct = actionObjectUDLock;
        }
        return tmpActionObjct;
    }

    private bool checkLockAnimator()
    {
        return currentAnnimator == angularAnimatorLDLock || currentAnnimator == angularAnimatorUDLock || currentAnnimator == angularAnimatorRDLock;
    }

    /// <summary>
    /// True as soon as the animator's current phase lies in any range of the list; false for an
    /// empty list.
    /// </summary>
    private bool checkPhases(ActionAnimatorTriggerMovableAngular animator, List<PhaseInfo> listPhases)
    {
        bool isInPhase = false;
        for (int i = 0; i < listPhases.Count; i++)
        {
            if (PhaseInfo.IsInPhaseRange(animator.CurrentPhase, listPhases[i]))
            {
                isInPhase = true;
                break;
            }
        }
        return isInPhase;
    }

    private void setColliders(bool isInit = false)
    {
        controlLockColliders(isInit);
        controlBaseCollider(isInit);
    }

    /// <summary>
    /// Lock colliders are recomputed only after a base turn or on init: all three are enabled when
    /// the base sits in any basePhases range, otherwise all are disabled.
    /// </summary>
    private void controlLockColliders(bool isInit = false)
    {
        if (currentAnnimator == angularAnimatorDLBase || isInit)
        {
            if (checkPhases(angularAnimatorDLBase, basePhases))
            {
                LDLock.enabled = true;
                RDLock.enabled = true;
                UDLock.enabled = true;
            }
            else
            {
                LDLock.enabled = false;
                RDLock.enabled = false;
                UDLock.enabled = false;
            }
        }
    }

    /// <summary>
    /// The base collider is enabled only when all three locks sit in lockPhases ranges; it is
    /// recomputed only after a lock turn or on init.
    /// </summary>
    private void controlBaseCollider(bool isInit = false)
    {
        if (checkLockAnimator() || isInit)
        {
            if (checkPhases(angularAnimatorLDLock, lockPhases) && checkPhases(angularAnimatorUDLock, lockPhases) && checkPhases(angularAnimatorRDLock, lockPhases))
            {
                DLBase.enabled = true;
            }
            else
            {
                DLBase.enabled = false;
            }
        }
    }

    private void deactivateColliders()
    {
        LDLock.enabled = false;
        RDLock.enabled = false;
        UDLock.enabled = false;
        DLBase.enabled = false;
    }

    /// <summary>
    /// Snapshot of the collider states taken before the coroutine disables them all.
    /// </summary>
    private void setBackupColliders()
    {
        BackupLDLock = LDLock.enabled;
        BackupRDLock = RDLock.enabled;
        BackupUDLock = UDLock.enabled;
        BackupDLBase = DLBase.enabled;
    }

    private void getBackupColliders()
    {
        LDLock.enabled = BackupLDLock;
        RDLock.enabled = BackupRDLock;
        UDLock.enabled = BackupUDLock;
        DLBase.enabled = BackupDLBase;
    }

    private void activateColliders()
    {
        LDLock.enabled = true;
        RDLock.enabled = true;
        UDLock.enabled = true;
        DLBase.enabled = true;
    }

    /// <summary>
    /// Init flags make both collider groups and the inside-shape parenting evaluate regardless of
    /// which animator was used last.
    /// </summary>
    public override void MinigameEnter()
    {
        base.MinigameEnter();
        setColliders(true);
        setTempParentBase(true);
    }

    /// <summary>
    /// All four colliders are disabled so nothing can be dragged after leaving.
    /// </summary>
    public override void MinigameExit()
    {
        base.MinigameExit();
        deactivateColliders();
    }
}
