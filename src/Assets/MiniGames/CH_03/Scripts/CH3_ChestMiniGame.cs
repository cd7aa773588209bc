/*
 * Implements a 3x3 sliding-tile puzzle in which exactly one grid field has no action object and
 * serves as the empty slot. When a tile is grabbed, InitActionAnimation checks that it is
 * orthogonally next to the empty slot. If so, it points the shared linear animator from the tile's
 * current anchor to the empty slot's anchor and forwards drag updates to that animator. When a
 * snap ends past 90% of the path, the tile and the empty slot swap their grid and anchor
 * positions. Colliders are disabled while a snap runs and re-enabled by IsMGFinished until every
 * field, the empty one included, sits on its final position.
 */
using System.Collections.Generic;
using UnityEngine;

public class CH3_ChestMiniGame : Base_MG_ActionAnimator {

    /// <summary>
    /// Values run row by row from 0 to 8, so a position's value equals row * 3 + column. The
    /// adjacency arithmetic depends on this order.
    /// </summary>
    [System.Serializable]
    private enum GridPosition {
        TOP_LEFT,
        TOP_MIDDLE,
        TOP_RIGHT,
        MIDDLE_LEFT,
        MIDDLE_MIDDLE,
        MIDDLE_RIGHT,
        BOTTOM_LEFT,
        BOTTOM_MIDDLE,
        BOTTOM_RIGHT,
    }

    /// <summary>
    /// One grid cell. The "last" fields track where the cell currently is and are swapped after
    /// each completed move, while the start fields stay fixed.
    /// </summary>
    [System.Serializable]
    private class GridField {
        public ActionObject actionObject;
        public Transform startAnimatorPosition;
        public GridPosition startGridPosition;
        public GridPosition finalPosition;

        [HideInInspector]
        public GridPosition lastGridPosition;
        [HideInInspector]
        public Transform lastAnimatorPosition;
        [HideInInspector]
        public Collider collider;
    }

    [Header ("MainAnimator")]
    [SerializeField]
    private ActionAnimatorTriggerMovableLinear mainLinearAnimator;

    [Header ("MainGrid")]
    [SerializeField]
    private List<GridField> gridField = new List<GridField> ();
    /// <summary>
    /// Grid size used by isObjectInRangeEmptyField. It must match the nine GridPosition values.
    /// </summary>
    private int countColumns = 3;
    private int countRows = 3;

    /// <summary>
    /// Tile whose move is in progress. It is set when a valid drag begins and read when the snap
    /// ends.
    /// </summary>
    private ActionObject currentActionObject;
    /// <summary>
    /// The last positions and cached colliders must be filled before the snap handlers can run,
    /// because both enableColliders and the swap read them.
    /// </summary>
    public override void Awake () {
        base.Awake ();
        initGridPosition ();
        initAnimatorPosition ();
        setActionObjectsColliders ();
        mainLinearAnimator.AnimatorSnapStart += MainLinearAnimator_AnimatorSnapStart;
        mainLinearAnimator.AnimatorSnapEnd += MainLinearAnimator_AnimatorSnapEnd;
    }

    /// <summary>
    /// For example, a snap that ends at phase 0.95 moves the tile into the empty slot, while one
    /// ending at 0.5 leaves the positions unchanged. If the user stopped the snap, neither the swap
    /// nor the clearing of currentActionObject happens.
    /// </summary>
    private void MainLinearAnimator_AnimatorSnapEnd (ActionAnimatorTriggerMovableSimpleBase animatorLinerar, bool stoppedByUser) {
        if (!stoppedByUser) {
            if (mainLinearAnimator.CurrentPhase > .9f) {
                changeActualObjectWithEmptyGrid (currentActionObject);
            }
            this.currentActionObject = null;
        }
        CheckEndMG ();
    }

    private void MainLinearAnimator_AnimatorSnapStart (ActionAnimatorTriggerMovableSimpleBase animatorLinerar, bool stoppedByUser) {
        enableColliders (false);
    }

    /// <summary>
    /// The empty field has no action object and no cached collider, so it is skipped.
    /// </summary>
    private void enableColliders (bool enabled) {
        for (int i = 0; i < gridField.Count; i++) {
            if (gridField[i].actionObject != null)
                gridField[i].collider.enabled = enabled;
        }
    }

    private void initGridPosition () {
        for (int i = 0; i < gridField.Count; i++) {
            gridField[i].lastGridPosition = gridField[i].startGridPosition;
        }
    }

    private void initAnimatorPosition () {
        for (int i = 0; i < gridField.Count; i++) {
            gridField[i].lastAnimatorPosition = gridField[i].startAnimatorPosition;
        }
    }

    private void setActionObjectsColliders () {
        for (int i = 0; i < gridField.Count; i++) {
            if (gridField[i].actionObject != null)
                gridField[i].collider = gridField[i].actionObject.GetComponent<Collider> ();
        }
    }

    /// <summary>
    /// The loop covers the empty field too, so the puzzle counts as solved only when the empty slot
    /// also reaches its own finalPosition.
    /// </summary>
    protected override bool IsMGFinished () {
        bool isAllArriveToFinalTile = true;

        for (int i = 0; i < gridField.Count; i++) {
            if (gridField[i].lastGridPosition != gridField[i].finalPosition) {
                isAllArriveToFinalTile = false;
                break;
            }
        }
        if (!isAllArriveToFinalTile)
            enableColliders (true);
        return isAllArriveToFinalTile;
    }

    /// <summary>
    /// AnimatedActionObject is set before the base call and cleared when the tile is not adjacent.
    /// Update and Finishing then ignore that drag.
    /// </summary>
    public override void InitActionAnimation (Vector3 firstPointOnInputPlane, ActionObject from) {
        this.AnimatedActionObject = from;
        base.InitActionAnimation (firstPointOnInputPlane, from);

        if (isObjectInRangeEmptyField (from)) {
            currentActionObject = from;
            // The phase is reset to 0 so that every move starts from the tile's own anchor.
            mainLinearAnimator.SetCurrentDistanceByPhase (0);
            mainLinearAnimator.AnimatedActionObject = from;
            mainLinearAnimator.StartObject = getAnimatorPositionByActionObject (from).lastAnimatorPosition;
            // Passing null returns the empty field, whose current anchor is the target of the
            // move.
            mainLinearAnimator.EndObject = getAnimatorPositionByActionObject (null).lastAnimatorPosition;
            mainLinearAnimator.InitActionAnimation (firstPointOnInputPlane, from);
        } else
            this.AnimatedActionObject = null;
    }

    public override void UpdateActionAnimation (Vector3 newInputPlanePoint, ActionObject from) {
        base.UpdateActionAnimation (newInputPlanePoint, from);
        if (this.AnimatedActionObject != null) {
            mainLinearAnimator.UpdateActionAnimation (newInputPlanePoint, from);
        }
    }

    public override void FinishingActionAnimation (ActionObject from) {
        base.FinishingActionAnimation (from);

        if (this.AnimatedActionObject != null) {
            mainLinearAnimator.FinishingActionAnimation (from);
            this.AnimatedActionObject = null;
        }
    }

    /// <summary>
    /// Compares the tile's position against the four neighbours of the empty slot. For example,
    /// with the empty slot at MIDDLE_MIDDLE (4), tiles at 3, 5, 1 and 7 qualify.
    /// </summary>
    private bool isObjectInRangeEmptyField (ActionObject actionObject) {
        GridPosition emptyFieldPosition = getAnimatorPositionByActionObject (null).lastGridPosition;
        GridPosition actionObjectGridPosition = getAnimatorPositionByActionObject (actionObject).lastGridPosition;
        bool isAoInRange = false;

        GridPosition lookPosition = emptyFieldPosition - 1;
        // The column test stops wrap-around. With the empty slot at MIDDLE_LEFT (3), 3 % 3 == 0,
        // so TOP_RIGHT (2) is not treated as its left neighbour.
        if (lookPosition >= 0 && ((int) emptyFieldPosition % countColumns > 0) && lookPosition == actionObjectGridPosition) {
            isAoInRange = true;
        }

        lookPosition = emptyFieldPosition + 1;
        // Likewise, with the empty slot at TOP_RIGHT (2), the column is 2, so MIDDLE_LEFT (3) is
        // not treated as its right neighbour.
        if ((int) lookPosition <= (countRows * countColumns) - 1 && ((int) emptyFieldPosition % countColumns != countColumns - 1) && lookPosition == actionObjectGridPosition) {
            isAoInRange = true;
        }

        // Vertical neighbours only need the 0..8 bounds check, because subtracting or adding a
        // full row never changes the column.
        lookPosition = emptyFieldPosition - countColumns;
        if (lookPosition >= 0 && lookPosition == actionObjectGridPosition) {
            isAoInRange = true;
        }

        lookPosition = emptyFieldPosition + countColumns;
        if ((int) lookPosition <= (countRows * countColumns) - 1 && lookPosition == actionObjectGridPosition) {
            isAoInRange = true;
        }

        return isAoInRange;
    }

    /// <summary>
    /// Swaps both the grid position and the anchor transform. For example, a tile at TOP_MIDDLE (1)
    /// with the empty slot at MIDDLE_MIDDLE (4) ends with the tile at 4 and the empty slot at 1.
    /// </summary>
    private void changeActualObjectWithEmptyGrid (ActionObject actionObject) {
        GridField emptyGridField = getAnimatorPositionByActionObject (null);
        GridField aoGridField = getAnimatorPositionByActionObject (actionObject);

        Transform tempAnimatorPosition = emptyGridField.lastAnimatorPosition;
        GridPosition tempGridPosition = emptyGridField.lastGridPosition;

        emptyGridField.lastAnimatorPosition = aoGridField.lastAnimatorPosition;
        emptyGridField.lastGridPosition = aoGridField.lastGridPosition;

        aoGridField.lastAnimatorPosition = tempAnimatorPosition;
        aoGridField.lastGridPosition = tempGridPosition;
    }

    /// <summary>
    /// A null argument returns the first field without an action object. Any other argument returns
    /// the first field whose object equals it. The result is null when nothing matches.
    /// </summary>
    private GridField getAnimatorPositionByActionObject (ActionObject actionObject) {
        GridField gridField = null;

        for (int i = 0; i < this.gridField.Count; i++) {
            if (this.gridField[i].actionObject == null && actionObject == null) {
                gridField = this.gridField[i];
                break;
            } else if (this.gridField[i].actionObject == null) {
                continue;
            } else if (this.gridField[i].actionObject.Equals (actionObject)) {
                gridField = this.gridField[i];
                break;
            }
        }
        return gridField;
    }
}
