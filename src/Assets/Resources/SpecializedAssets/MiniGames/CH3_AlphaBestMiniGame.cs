/*
 * Runs a sliding-tile puzzle on seven named grid positions, where a grid entry with no action
 * object stands for the empty slot. A drag is accepted only when the neighbour table lists the
 * empty slot's position as adjacent to the dragged tile's position. A shared linear animator is
 * then aimed from the tile's current anchor to the empty slot's anchor. When that animator snaps
 * near its end, the tile and the empty slot swap their recorded anchors and positions, and the end
 * check runs. Tile colliders are turned off while a snap plays and are turned back on only while
 * the puzzle is unsolved.
 */
using System.Collections.Generic;

using UnityEngine;

public class CH3_AlphaBestMiniGame : Base_MG_ActionAnimator
{
    [Header("MainAnimator")]
    [SerializeField] private ActionAnimatorTriggerMovableLinear mainLinearAnimator;

    /// <summary>
    /// The tile being moved; set when a drag is accepted and cleared after a snap the user did not
    /// stop.
    /// </summary>
    private ActionObject currentActionObject;

    /// <summary>
    /// Tiles plus an entry with no action object for the empty slot; empty-slot lookups take the
    /// first such entry.
    /// </summary>
    [Header("MainGrid")]
    [SerializeField] private List<GridField> gridField = new List<GridField>();

    /// <summary>
    /// Adjacency table: for a position, the positions from which a tile there may slide into the
    /// empty slot.
    /// </summary>
    [Header("NeighBors")]
    [SerializeField] private List<NeighBors> neighBors = new List<NeighBors>();

    [System.Serializable]
    enum GridPosition
    {
        TOP_LEFT,
        TOP_MIDDLE,
        TOP_RIGHT,

        MIDDLE,

        BOTTOM_LEFT,
        BOTTOM_MIDDLE,
        BOTTOM_RIGHT
    }

    [System.Serializable]
    class GridField
    {
        public ActionObject actionObject;
        public Transform startAnimatorPosition;
        public GridPosition startGridPosition;

        public GridPosition finalPosition;

        /// <summary>
        /// The current position and anchor, which are swapped with the empty slot after each
        /// completed move.
        /// </summary>
        [HideInInspector] public GridPosition lastGridPosition;
        [HideInInspector] public Transform lastAnimatorPosition;
        [HideInInspector] public Collider collider;
    }

    [System.Serializable]
    class NeighBors
    {
        public GridPosition gridPosition;
        public List<GridPosition> neighBors = new List<GridPosition>();
    }

    public override void Awake()
    {
        base.Awake();

        initGridPosition();
        initAnimatorPosition();
        setActionObjectsColliders();

        mainLinearAnimator.AnimatorSnapStart += MainLinearAnimator_AnimatorSnapStart;
        mainLinearAnimator.AnimatorSnapEnd += MainLinearAnimator_AnimatorSnapEnd;
    }

    /// <summary>
    /// A snap the user did not stop swaps the tile with the empty slot only when it ended above
    /// phase 0.9; otherwise the records stay unchanged. The end check runs every time and
    /// re-enables colliders unless the puzzle is solved.
    /// </summary>
    private void MainLinearAnimator_AnimatorSnapEnd(ActionAnimatorTriggerMovableSimpleBase animatorLinerar, bool stoppedByUser)
    {
        if (!stoppedByUser)
        {
            if (mainLinearAnimator.CurrentPhase > 0.9)
            {
                changeActualObjectWithEmptyGrid(currentActionObject);
            }

            currentActionObject = null;
        }

        CheckEndMG();
    }

    /// <summary>
    /// Colliders are off during a snap so no other tile can be dragged mid-move.
    /// </summary>
    private void MainLinearAnimator_AnimatorSnapStart(ActionAnimatorTriggerMovableSimpleBase animatorLinerar, bool stoppedByUser)
    {
        enableColliders(false);
    }

    private void enableColliders(bool enabled)
    {
        for (int i = 0; i < gridField.Count; i++)
        {
            if (gridField[i].actionObject != null)
            {
                gridField[i].collider.enabled = enabled;
            }
        }
    }

    private void initGridPosition()
    {
        for (int i = 0; i < gridField.Count; i++)
        {
            gridField[i].lastGridPosition = gridField[i].startGridPosition;
        }
    }

    private void initAnimatorPosition()
    {
        for (int i = 0; i < gridField.Count; i++)
        {
            gridField[i].lastAnimatorPosition = gridField[i].startAnimatorPosition;
        }
    }

    private void setActionObjectsColliders()
    {
        for (int i = 0; i < gridField.Count; i++)
        {
            if (gridField[i].actionObject != null)
            {
                gridField[i].collider = gridField[i].actionObject.GetComponent<Collider>();
            }
        }
    }

    /// <summary>
    /// Every entry, the empty slot included, must be at its final position; once solved, the
    /// colliders stay disabled and the board is locked.
    /// </summary>
    protected override bool IsMGFinished()
    {
        bool finished = true;

        for (int i = 0; i < gridField.Count; i++)
        {
            if (gridField[i].lastGridPosition != gridField[i].finalPosition)
            {
                finished = false;
                break;
            }
        }

        if (!finished)
        {
            enableColliders(true);
        }

        return finished;
    }

    /// <summary>
    /// The shared animator is reset to phase 0 and aimed from this tile's anchor to the empty
    /// slot's anchor. A tile not next to the empty slot clears AnimatedActionObject, so the update
    /// and finish calls skip the animator.
    /// </summary>
    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        AnimatedActionObject = from;

        base.InitActionAnimation(firstPointOnInputPlane, from);

        if (isObjectInRangeEmptyField(from))
        {
            currentActionObject = from;

            mainLinearAnimator.SetCurrentDistanceByPhase(0f);
            mainLinearAnimator.AnimatedActionObject = from;
            mainLinearAnimator.StartObject = getAnimatorPositionByActionObject(from).lastAnimatorPosition;
            mainLinearAnimator.EndObject = getAnimatorPositionByActionObject(null).lastAnimatorPosition;

            mainLinearAnimator.InitActionAnimation(firstPointOnInputPlane, from);
        }
        else
        {
            AnimatedActionObject = null;
        }
    }

    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint, from);

        if (AnimatedActionObject != null)
        {
            mainLinearAnimator.UpdateActionAnimation(newInputPlanePoint, from);
        }
    }

    public override void FinishingActionAnimation(ActionObject from)
    {
        base.FinishingActionAnimation(from);

        if (AnimatedActionObject != null)
        {
            mainLinearAnimator.FinishingActionAnimation(from);

            AnimatedActionObject = null;
        }
    }

    /// <summary>
    /// Every table row for the tile's current position is checked. Example: a tile at TOP_LEFT may
    /// move only if a TOP_LEFT row lists the empty slot's position, say MIDDLE.
    /// </summary>
    private bool isObjectInRangeEmptyField(ActionObject actionObject)
    {
        GridPosition emptyField = getAnimatorPositionByActionObject(null).lastGridPosition;
        GridPosition currentActionObject = getAnimatorPositionByActionObject(actionObject).lastGridPosition;

        bool isInRange = false;

        for (int i = 0; i < neighBors.Count && !isInRange; i++)
        {
            if (neighBors[i].gridPosition == currentActionObject)
            {
                for (int j = 0; j < neighBors[i].neighBors.Count; j++)
                {
                    if (neighBors[i].neighBors[j] == emptyField)
                    {
                        isInRange = true;
                        break;
                    }
                }
            }
        }

        return isInRange;
    }

    /// <summary>
    /// Example: a tile at TOP_LEFT with the empty slot at MIDDLE becomes a tile at MIDDLE with the
    /// empty slot at TOP_LEFT, anchors included.
    /// </summary>
    private void changeActualObjectWithEmptyGrid(ActionObject actionObject)
    {
        GridField emptyField = getAnimatorPositionByActionObject(null);
        GridField currentactionObject = getAnimatorPositionByActionObject(actionObject);

        Transform temp = emptyField.lastAnimatorPosition;
        GridPosition tempPosition = emptyField.lastGridPosition;

        emptyField.lastAnimatorPosition = currentactionObject.lastAnimatorPosition;
        emptyField.lastGridPosition = currentactionObject.lastGridPosition;

        currentactionObject.lastAnimatorPosition = temp;
        currentactionObject.lastGridPosition = tempPosition;
    }

    /// <summary>
    /// Null finds the first entry without an action object, that is the empty slot; any other
    /// object finds the entry holding it, and an unlisted object gives null.
    /// </summary>
    private GridField getAnimatorPositionByActionObject(ActionObject actionObject)
    {
        GridField gridField = null;

        for (int i = 0; i < this.gridField.Count; i++)
        {
            if (this.gridField[i].actionObject == null && actionObject == null)
            {
                gridField = this.gridField[i];
                break;
            }
            else if (this.gridField[i].actionObject == null)
            {
                continue;
            }
            else if (this.gridField[i].actionObject.Equals(actionObject))
            {
                gridField = this.gridField[i];
                break;
            }
        }

        return gridField;
    }
}
