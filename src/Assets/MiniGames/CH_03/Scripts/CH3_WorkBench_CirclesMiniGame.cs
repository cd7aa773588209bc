/*
 * Runs a workbench puzzle made of rotating discs, each driven by an angular animator with four
 * slots (top, right, bottom, left) holding shape elements. Grabbing a disc makes it the current
 * mechanism and parents its slot elements to it so they turn with it. When its snap ends, the
 * phase ranges the animator landed in are compared with the previous phase to get a quarter turn
 * left, right or a half turn. The slot contents are then rotated to match. Slots that overlap
 * another disc push their new element into that disc's matching slot through the shared
 * references. The puzzle is solved when every slot holds one of its accepted final elements.
 */
using System.Collections.Generic;
using UnityEngine;

public class CH3_WorkBench_CirclesMiniGame : Base_MG_ActionAnimator {

    /// <summary>
    /// One slot of a disc. lastElement is the element currently sitting in it, initialised from
    /// initElement in Awake.
    /// </summary>
    [System.Serializable]
    private class SlotMechanism {
        public enum SlotPosition {
            NONE = -1,
            TOP,
            RIGHT,
            BOTTOM,
            LEFT
        }
        public SlotPosition position;
        public Transform initElement;

        /// <summary>
        /// When set, names the other disc's animator and the slot position on that disc that
        /// physically coincides with this slot. Its contents are kept equal through
        /// setSharedPosition.
        /// </summary>
        [Header ("Shared info")]
        public ActionAnimatorTriggerMovableAngular sharedAngular;
        public SlotPosition sharedPosition;

        /// <summary>
        /// Any of these elements counts as correct for this slot in IsMGFinished.
        /// </summary>
        [Header ("Posible final elements")]
        public List<Transform> finalElements;

        [HideInInspector]
        public Transform lastElement;
    }

    /// <summary>
    /// Result of comparing two snap phases. Unknown means no rotation took place.
    /// </summary>
    private enum Direction {
        Left,
        Right,
        Double,
        Unknown
    }

    /// <summary>
    /// One rotatable disc. Its four phase lists define which animator phases count as resting
    /// positions X, Y, C and D.
    /// </summary>
    [System.Serializable]
    private class MovingMechanism {
        public enum Phase {
            X,
            Y,
            C,
            D
        }
        /// <summary>
        /// Phase the disc last came to rest in. It starts as InitPhase and is updated by
        /// checkCorrectEndPhase.
        /// </summary>
        [HideInInspector]
        public Phase lastUsedPhase;

        [SerializeField]
        private Phase initPhase;

        [Header ("Animator")]
        [SerializeField]
        private ActionAnimatorTriggerMovableAngular angularAnimator;

        /// <summary>
        /// Each list may hold several ranges for the same resting position. Matching any one of
        /// them is enough in checkPhases.
        /// </summary>
        [Header ("PhasesItCanBe")]
        [SerializeField]
        private List<PhaseInfo> phasesX = new List<PhaseInfo> ();
        [SerializeField]
        private List<PhaseInfo> phasesY = new List<PhaseInfo> ();
        [SerializeField]
        private List<PhaseInfo> phasesC = new List<PhaseInfo> ();
        [SerializeField]
        private List<PhaseInfo> phasesD = new List<PhaseInfo> ();

        public List<SlotMechanism> slots = new List<SlotMechanism> ();

        public ActionAnimatorTriggerMovableAngular AngularAnimator {
            get {
                return angularAnimator;
            }
            set {
                angularAnimator = value;
            }
        }
        public List<PhaseInfo> PhasesX {
            get {
                return phasesX;
            }
            set {
                phasesX = value;
            }
        }
        public List<PhaseInfo> PhasesC {
            get {
                return phasesC;
            }
            set {
                phasesC = value;
            }
        }
        public List<PhaseInfo> PhasesY {
            get {
                return phasesY;
            }
            set {
                phasesY = value;
            }
        }
        public Phase InitPhase {
            get {
                return initPhase;
            }
            set {
                initPhase = value;
            }
        }
        public List<PhaseInfo> PhasesD {
            get {
                return phasesD;
            }
            set {
                phasesD = value;
            }
        }
    }
    private MovingMechanism currentMovingMechanism;

    [SerializeField]
    private List<MovingMechanism> movingMechanisms = new List<MovingMechanism> ();

    /// <summary>
    /// Slot contents and last phases must be initialised before the snap handlers are attached,
    /// because those handlers read them.
    /// </summary>
    public override void Awake () {
        base.Awake ();
        initLastElements ();
        setSnapsAnimatorsEvents ();
    }

    private void initLastElements () {
        for (int i = 0; i < movingMechanisms.Count; i++) {
            movingMechanisms[i].lastUsedPhase = movingMechanisms[i].InitPhase;
            for (int k = 0; k < movingMechanisms[i].slots.Count; k++) {
                movingMechanisms[i].slots[k].lastElement = movingMechanisms[i].slots[k].initElement;
            }
        }
    }

    private void setSnapsAnimatorsEvents () {
        for (int i = 0; i < movingMechanisms.Count; i++) {
            movingMechanisms[i].AngularAnimator.AnimatorSnapStart += AngularAnimator_AnimatorSnapStart;
            movingMechanisms[i].AngularAnimator.AnimatorSnapEnd += AngularAnimator_AnimatorSnapEnd;
        }
    }

    /// <summary>
    /// Runs whether or not the user stopped the snap. currentMovingMechanism must already have been
    /// set by a grab in InitActionAnimation.
    /// </summary>
    private void AngularAnimator_AnimatorSnapEnd (ActionAnimatorTriggerMovableSimpleBase animatorLinerar, bool stoppedByUser) {
        Direction direction = Direction.Unknown;
        if (checkCorrectEndPhase (out direction)) {
            changeShapesByDirection (direction);
        }

        CheckEndMG ();
    }

    /// <summary>
    /// Checks every slot of every disc and stops at the first slot whose current element is not an
    /// accepted final element. In that case the colliders are turned back on for the next move.
    /// </summary>
    protected override bool IsMGFinished () {
        bool isFinished = true;

        for (int i = 0; i < movingMechanisms.Count; i++) {
            for (int n = 0; n < movingMechanisms[i].slots.Count; n++) {
                if (!movingMechanisms[i].slots[n].finalElements.Contains (movingMechanisms[i].slots[n].lastElement)) {
                    isFinished = false;
                    // Leaves both loops at once.
                    goto exitLoop;
                }
            }
        }
        exitLoop:

        if (!isFinished) {
            enabledColliders (true);
        }
        return isFinished;
    }

    /// <summary>
    /// Every disc's collider is disabled while any snap runs. They are re-enabled only by
    /// IsMGFinished after the snap ends and the puzzle is still unsolved.
    /// </summary>
    private void AngularAnimator_AnimatorSnapStart (ActionAnimatorTriggerMovableSimpleBase animatorLinerar, bool stoppedByUser) {
        enabledColliders (false);
    }

    private void enabledColliders (bool enabled) {
        for (int i = 0; i < movingMechanisms.Count; i++) {
            movingMechanisms[i].AngularAnimator.AnimatedActionObject.ActionObjectCollider.enabled = enabled;
        }
    }

    /// <summary>
    /// The base animation is started first, then the grabbed disc's elements are attached to it.
    /// </summary>
    public override void InitActionAnimation (Vector3 firstPointOnInputPlane, ActionObject from) {
        base.InitActionAnimation (firstPointOnInputPlane, from);

        setChildsToParentByAO (from);

    }

    /// <summary>
    /// Picks the first disc whose animated object equals the grabbed one. If none matches,
    /// currentMovingMechanism keeps its previous value.
    /// </summary>
    private void setChildsToParentByAO (ActionObject from) {
        for (int i = 0; i < movingMechanisms.Count; i++) {
            if (movingMechanisms[i].AngularAnimator.AnimatedActionObject.Equals (from)) {
                currentMovingMechanism = movingMechanisms[i];
                for (int s = 0; s < movingMechanisms[i].slots.Count; s++) {
                    movingMechanisms[i].slots[s].lastElement.SetParent (from.transform);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Requires the current disc to have a slot for each of the four positions. If a position
    /// appears more than once, the last such slot in the list is used.
    /// </summary>
    private void changeShapesByDirection (Direction direction) {
        if (direction != Direction.Unknown) {
            SlotMechanism topSlot = null;
            SlotMechanism bottomSlot = null;
            SlotMechanism leftSlot = null;
            SlotMechanism rightSlot = null;

            Transform topObject = null;
            Transform bontooObject = null;
            Transform leftObject = null;
            Transform rightObject = null;

            for (int i = 0; i < currentMovingMechanism.slots.Count; i++) {
                if (currentMovingMechanism.slots[i].position == SlotMechanism.SlotPosition.TOP) {
                    topSlot = currentMovingMechanism.slots[i];
                    topObject = currentMovingMechanism.slots[i].lastElement;
                } else if (currentMovingMechanism.slots[i].position == SlotMechanism.SlotPosition.BOTTOM) {
                    bottomSlot = currentMovingMechanism.slots[i];
                    bontooObject = currentMovingMechanism.slots[i].lastElement;
                } else if (currentMovingMechanism.slots[i].position == SlotMechanism.SlotPosition.RIGHT) {
                    rightSlot = currentMovingMechanism.slots[i];
                    rightObject = currentMovingMechanism.slots[i].lastElement;
                } else if (currentMovingMechanism.slots[i].position == SlotMechanism.SlotPosition.LEFT) {
                    leftSlot = currentMovingMechanism.slots[i];
                    leftObject = currentMovingMechanism.slots[i].lastElement;
                }
            }

            // Left moves every element one slot counter-clockwise: right to top, bottom to right,
            // left to bottom, top to left.
            if (direction == Direction.Left) {
                topSlot.lastElement = rightObject;
                rightSlot.lastElement = bontooObject;
                bottomSlot.lastElement = leftObject;
                leftSlot.lastElement = topObject;

                // The same element is written into any overlapping slot of another disc, so both
                // discs agree on what sits there.
                setSharedPosition (topSlot.sharedAngular, topSlot.sharedPosition, rightObject);
                setSharedPosition (rightSlot.sharedAngular, rightSlot.sharedPosition, bontooObject);
                setSharedPosition (bottomSlot.sharedAngular, bottomSlot.sharedPosition, leftObject);
                setSharedPosition (leftSlot.sharedAngular, leftSlot.sharedPosition, topObject);
            } else if (direction == Direction.Right) {
                // Right moves every element one slot clockwise: left to top, top to right, right
                // to bottom, bottom to left.
                topSlot.lastElement = leftObject;
                rightSlot.lastElement = topObject;
                bottomSlot.lastElement = rightObject;
                leftSlot.lastElement = bontooObject;

                setSharedPosition (topSlot.sharedAngular, topSlot.sharedPosition, leftObject);
                setSharedPosition (rightSlot.sharedAngular, rightSlot.sharedPosition, topObject);
                setSharedPosition (bottomSlot.sharedAngular, bottomSlot.sharedPosition, rightObject);
                setSharedPosition (leftSlot.sharedAngular, leftSlot.sharedPosition, bontooObject);
            } else if (direction == Direction.Double) {
                // Double is a half turn that swaps opposite slots, top with bottom and left with
                // right.
                topSlot.lastElement = bontooObject;
                rightSlot.lastElement = leftObject;
                bottomSlot.lastElement = topObject;
                leftSlot.lastElement = rightObject;

                setSharedPosition (topSlot.sharedAngular, topSlot.sharedPosition, bontooObject);
                setSharedPosition (rightSlot.sharedAngular, rightSlot.sharedPosition, leftObject);
                setSharedPosition (bottomSlot.sharedAngular, bottomSlot.sharedPosition, topObject);
                setSharedPosition (leftSlot.sharedAngular, leftSlot.sharedPosition, rightObject);
            }
        }
    }

    /// <summary>
    /// Sets the element on every slot at slotPosition in the disc driven by angularAnim. A null
    /// animator means the slot is not shared and nothing happens.
    /// </summary>
    private void setSharedPosition (ActionAnimatorTriggerMovableAngular angularAnim, SlotMechanism.SlotPosition slotPosition, Transform element) {
        if (angularAnim != null) {
            for (int i = 0; i < movingMechanisms.Count; i++) {
                if (movingMechanisms[i].AngularAnimator.Equals (angularAnim)) {
                    for (int k = 0; k < movingMechanisms[i].slots.Count; k++) {
                        if (movingMechanisms[i].slots[k].position == slotPosition) {
                            movingMechanisms[i].slots[k].lastElement = element;
                        }
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Treats X, Y, C and D as a cycle. One step forward (X to Y, Y to C, C to D, D to X) is Left,
    /// one step back is Right, and two steps (X and C, Y and D) is Double. For example, with
    /// lastUsedPhase Y and the animator in a PhasesX range, the direction is Right and
    /// lastUsedPhase becomes X.
    /// </summary>
    private bool checkCorrectEndPhase (out Direction direction) {
        bool wasCorrect = false;
        direction = Direction.Unknown;
        // Lists are tried in the order X, Y, C, D, and a phase equal to the last one is skipped.
        // Landing back in the same position therefore returns false with Unknown and leaves the
        // slots unchanged.
        if (checkPhases (currentMovingMechanism.AngularAnimator, currentMovingMechanism.PhasesX) && currentMovingMechanism.lastUsedPhase != MovingMechanism.Phase.X) {

            if (currentMovingMechanism.lastUsedPhase == MovingMechanism.Phase.Y)
                direction = Direction.Right;
            else if (currentMovingMechanism.lastUsedPhase == MovingMechanism.Phase.C)
                direction = Direction.Double;
            else if (currentMovingMechanism.lastUsedPhase == MovingMechanism.Phase.D)
                direction = Direction.Left;

            wasCorrect = true;
            currentMovingMechanism.lastUsedPhase = MovingMechanism.Phase.X;
        } else if (checkPhases (currentMovingMechanism.AngularAnimator, currentMovingMechanism.PhasesY) && currentMovingMechanism.lastUsedPhase != MovingMechanism.Phase.Y) {
            if (currentMovingMechanism.lastUsedPhase == MovingMechanism.Phase.X)
                direction = Direction.Left;
            else if (currentMovingMechanism.lastUsedPhase == MovingMechanism.Phase.C)
                direction = Direction.Right;
            else if (currentMovingMechanism.lastUsedPhase == MovingMechanism.Phase.D)
                direction = Direction.Double;

            wasCorrect = true;
            currentMovingMechanism.lastUsedPhase = MovingMechanism.Phase.Y;
        } else if (checkPhases (currentMovingMechanism.AngularAnimator, currentMovingMechanism.PhasesC) && currentMovingMechanism.lastUsedPhase != MovingMechanism.Phase.C) {
            if (currentMovingMechanism.lastUsedPhase == MovingMechanism.Phase.X)
                direction = Direction.Double;
            else if (currentMovingMechanism.lastUsedPhase == MovingMechanism.Phase.Y)
                direction = Direction.Left;
            else if (currentMovingMechanism.lastUsedPhase == MovingMechanism.Phase.D)
                direction = Direction.Right;

            wasCorrect = true;
            currentMovingMechanism.lastUsedPhase = MovingMechanism.Phase.C;
        } else if (checkPhases (currentMovingMechanism.AngularAnimator, currentMovingMechanism.PhasesD) && currentMovingMechanism.lastUsedPhase != MovingMechanism.Phase.D) {
            if (currentMovingMechanism.lastUsedPhase == MovingMechanism.Phase.X)
                direction = Direction.Right;
            else if (currentMovingMechanism.lastUsedPhase == MovingMechanism.Phase.Y)
                direction = Direction.Double;
            else if (currentMovingMechanism.lastUsedPhase == MovingMechanism.Phase.C)
                direction = Direction.Left;

            wasCorrect = true;
            currentMovingMechanism.lastUsedPhase = MovingMechanism.Phase.D;
        }
        return wasCorrect;
    }

    /// <summary>
    /// Returns true if the animator's current phase falls in any range of the list, and false for
    /// an empty list.
    /// </summary>
    private bool checkPhases (ActionAnimatorTriggerMovableAngular animator, List<PhaseInfo> listPhases) {
        bool isInRange = false;
        for (int i = 0; i < listPhases.Count; i++) {
            if (PhaseInfo.IsInPhaseRange (animator.CurrentPhase, listPhases[i])) {
                isInRange = true;
                break;
            }
        }
        return isInRange;
    }
}
