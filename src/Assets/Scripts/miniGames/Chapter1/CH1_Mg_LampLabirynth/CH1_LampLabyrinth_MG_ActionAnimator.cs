/*
 * Runs a tile labyrinth on a grid stored row-major in Tiles, where Index / ColumnsCount gives a
 * slot's row and the lookups rely on each descriptor's Index equalling its list position. The
 * player either drags the crystal along the current tile's cross path or drags a movable tile:
 * linear tiles slide along their row into empty slots, and angular tiles turn to one of the
 * AngleValues orientations. When the crystal reaches an edge, AnimatorUpdate maps that edge
 * through the tile's rotation into a grid direction and finds the neighbour there; if the
 * neighbour's path accepts that edge, MoveTo hands the ongoing drag over to that tile. After each
 * move the block of tiles around the current one is flipped open and the others closed, and
 * reaching FinalCrossTile ends the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CH1_LampLabyrinth_MG_ActionAnimator : Base_MG_ActionAnimator
{
    /// <summary>
    /// Goal cross tile: IsMGFinished returns true once the current slot holds this exact reference.
    /// </summary>
    [SerializeField] private ActionAnimatorCrossTile _finalCrossTile;
    /// <summary>
    /// Position in Tiles of the slot the crystal starts on; Start reads Tiles at this index.
    /// </summary>
    [SerializeField] private int _indexOfStartingTileDescriptor = default(int);
    /// <summary>
    /// Descriptor whose cross tile currently holds the crystal; set in Start and replaced by
    /// MoveTo.
    /// </summary>
    private CH1_LampLabyrinth_MG_TileDesc _currentCrossTile;
    /// <summary>
    /// Set after a hop so that the crystal, still lying on the shared edge, does not hop again
    /// every frame; cleared when the crystal leaves the edge region or a new crystal drag starts.
    /// </summary>
    private bool JustMovedToNeighbor;
    
    /// <summary>
    /// Grid slots in row-major order; FindNeighboringTileDesc, FindLeftMostAndRightMost and
    /// DescContentSwap index this list directly by a descriptor's Index.
    /// </summary>
    [SerializeField] private List<CH1_LampLabyrinth_MG_TileDesc> _tiles = new List<CH1_LampLabyrinth_MG_TileDesc>();
    [SerializeField] private int _rowsCount = 1;
    [SerializeField] private int _columnsCount = 1;
    /// <summary>
    /// Threshold passed to the cross tile's NearEdge to decide when the crystal counts as touching
    /// an edge; the setter clamps it to 0..1.
    /// </summary>
    [SerializeField] private float _tileEdgeDetection = 0.1f;
    
    /// <summary>
    /// Maps phase ranges of an angular tile's rotation to a logical orientation; FindAngleWithTool
    /// returns the first entry whose range contains the phase.
    /// </summary>
    [SerializeField] private List<CH1_LampLabyrinth_MG_AngleVal> _angleValues = new List<CH1_LampLabyrinth_MG_AngleVal>(); 
    
    /// <summary>
    /// Local Euler rotations that TurnTile moves a tile to when it closes and when it opens.
    /// </summary>
    [SerializeField] private Vector3 _closedTileAngle = GeneralMath.VECTOR3_ZERO;
    [SerializeField] private Vector3 _openedTileAngle = new Vector3(180f, 0.00f, 0.00f);
    /// <summary>
    /// Bounds for the random turning speed of each flip, in degrees per second, because TurnTile
    /// scales the value by Time.deltaTime.
    /// </summary>
    [SerializeField] private float _turningTileMaxDegreesDeltaMin = 50f;
    [SerializeField] private float _turningTileMaxDegreesDeltaMax = 100f;

    [SerializeField] public string TurnTileAudioItem = "lamp_turn_S";
    
    public ActionAnimatorCrossTile FinalCrossTile { get { return _finalCrossTile; } set { _finalCrossTile = value; } }
    
    public List<CH1_LampLabyrinth_MG_TileDesc> Tiles { get {return _tiles; } set { if(value == null) return; _tiles = value; } }
    /// <summary>
    /// Clamped to 1..15, so the divisions and modulo by ColumnsCount never divide by zero.
    /// </summary>
    public int ColumnsCount { get { return _columnsCount; } set { _columnsCount = Mathf.Max(1, Mathf.Min(15,value)); }  }  
    public int RowsCount { get { return _rowsCount; } set { _rowsCount = Mathf.Max(1, Mathf.Min(15,value)); }  }
    /// <summary>
    /// Clamped against the list length at assignment time, so Tiles has to be assigned first.
    /// </summary>
    public int IndexOfStartingTileDescriptor { get { return _indexOfStartingTileDescriptor; } set { _indexOfStartingTileDescriptor = Mathf.Clamp(value, 0, Tiles.Count-1); }  }
    private CH1_LampLabyrinth_MG_TileDesc CurrentTileDesc { get { return _currentCrossTile; } set { _currentCrossTile = value; } }
    
    public float TileEdgeDetection { get { return _tileEdgeDetection; } set { _tileEdgeDetection = Mathf.Clamp01(value);} }  
      
    public Vector3 OpenedTileAngle { get { return _openedTileAngle; } set { _openedTileAngle = value; }  }    
    public Vector3 ClosedTileAngle { get { return _closedTileAngle; } set { _closedTileAngle = value; }  }
    public float TurningTileMaxDegreesDeltaMin { get { return _turningTileMaxDegreesDeltaMin; } set { _turningTileMaxDegreesDeltaMin = value; }  }
    public float TurningTileMaxDegreesDeltaMax { get { return _turningTileMaxDegreesDeltaMax; } set { _turningTileMaxDegreesDeltaMax = value; }  }
    public List<CH1_LampLabyrinth_MG_AngleVal> AngleValues { get { return _angleValues; } set { _angleValues = value; }   }

    /// <summary>
    /// Only selects the starting slot; the tiles are turned later, on the first update under input
    /// influence.
    /// </summary>
    public override void Start()
    {
        base.Start();
        CurrentTileDesc = Tiles[IndexOfStartingTileDescriptor];
    }

    /// <summary>
    /// Per-frame edge check. The crystal's edge in tile-local terms is rotated into a grid
    /// direction, the neighbour in that direction is found, and the direction is rotated into the
    /// neighbour's local frame. The hop happens only if that tile's path opens on that edge.
    /// </summary>
    public override void AnimatorUpdate()
    {
        base.AnimatorUpdate();
        if(InInputManagerInfluence == false)
            return;

        // Opens the tiles around the start once, on the first frame in which the input manager has
        // control.
        if (FirstTimeTurnOntiles == false)
        {
            FirstTimeTurnOntiles = true;
            TurningTilesProcedure(CurrentTileDesc.Index);
        }
        
        if(CurrentTileDesc.CrossTile == null)
            return;

        // Edge the crystal is touching in the tile's own unrotated frame, or None when it is away
        // from every edge.
        ActionAnimatorCrossTile.CrossEdge headOfCrystal = CurrentTileDesc.CrossTile.NearEdge(TileEdgeDetection);
        // Undoes the tile's rotation to get the grid direction in which to look for a neighbour.
        ActionAnimatorCrossTile.CrossEdge neighboorTile = TurnCCW(headOfCrystal, CurrentTileDesc.CurrentAngle);
        // Leaving the edge region is what re-arms hopping after a move.
        if (neighboorTile == ActionAnimatorCrossTile.CrossEdge.None)
        {
            JustMovedToNeighbor = false;
        }
        
        if(JustMovedToNeighbor == true) return;
        
        CH1_LampLabyrinth_MG_TileDesc neightbor = FindNeighboringTileDesc(CurrentTileDesc, neighboorTile);
        if(neightbor == null)
            return;
        if (neightbor.CrossTile == null)
            return;
        // Expresses the grid direction in the neighbour's local frame, because its path is defined
        // unrotated; the entry side passed to MoveTo is computed the same way.
        ActionAnimatorCrossTile.CrossEdge neighboorTileOriented = TurnCW(neighboorTile, neightbor.CurrentAngle); 
        
        if(neightbor.CrossTile.CanYouComeHereFromNeighborTileEdge(neighboorTileOriented) == false) return;
        ActionAnimatorCrossTile.CrossEdge neighboorTileOrientedOppos = TurnCW(neighboorTile, neightbor.CurrentAngle); 
        MoveTo(neightbor, neighboorTileOrientedOppos);
    }

    /// <summary>
    /// Subtracts the angle's enum value from the edge's value and wraps once into 1..4, which
    /// treats edges as values 1 to 4 in rotational order. For example, edge value 1 with angle
    /// value 2 gives -1, which wraps to 3; a single wrap covers angle values 0 to 3.
    /// </summary>
    ActionAnimatorCrossTile.CrossEdge TurnCCW(ActionAnimatorCrossTile.CrossEdge edge, CH1_LampLabyrinth_MG_Angle angle)
    {
        if (edge == ActionAnimatorCrossTile.CrossEdge.None)
            return ActionAnimatorCrossTile.CrossEdge.None;
        
        int val = (int) edge;
        int angleInt = (int) angle;
        int defaultVal = val - angleInt;
        if (defaultVal < 1)
            defaultVal += 4;
        return (ActionAnimatorCrossTile.CrossEdge) defaultVal;
    }

    /// <summary>
    /// Inverse of TurnCCW: adds the angle value and wraps once above 4, so edge value 3 with angle
    /// value 2 gives 5, which wraps to 1.
    /// </summary>
    ActionAnimatorCrossTile.CrossEdge TurnCW(ActionAnimatorCrossTile.CrossEdge edge, CH1_LampLabyrinth_MG_Angle angle)
    {
        if (edge == ActionAnimatorCrossTile.CrossEdge.None)
            return ActionAnimatorCrossTile.CrossEdge.None;

        int val = (int) edge;
        int angleInt = (int) angle;
        int defaultVal = val + angleInt;
        if (defaultVal > 4)
            defaultVal -= 4;
        return (ActionAnimatorCrossTile.CrossEdge) defaultVal;
    }

    /// <summary>
    /// Hands the drag to a neighbouring tile. It ends the animation on the current cross tile,
    /// places the crystal at the entry end of the matching bar, makes the neighbour current and
    /// restarts the animation at the last hit point, so dragging continues without a new touch.
    /// </summary>
    void MoveTo(CH1_LampLabyrinth_MG_TileDesc neigbor, ActionAnimatorCrossTile.CrossEdge edgeFrom)
    {
        if(neigbor == null)
            return;
        if(neigbor.CrossTile == null)
            return;
        // Captured first because FinishingActionAnimation clears AnimatedActionObject, and the
        // same object is re-initialised below.
        ActionObject actionObject = AnimatedActionObject;
        FinishingActionAnimation(actionObject);

        // The entry side picks the bar of the cross and the end to start from: West and South
        // start at 1, East and North at 0.
        switch (edgeFrom)
        {
            case ActionAnimatorCrossTile.CrossEdge.West:
                neigbor.CrossTile.SetInitState(ActionAnimatorCrossTile.CrossPart.Horizontal, 1.00f);
                break;
            case ActionAnimatorCrossTile.CrossEdge.East:
                neigbor.CrossTile.SetInitState(ActionAnimatorCrossTile.CrossPart.Horizontal, 0.00f);
                break;
            case ActionAnimatorCrossTile.CrossEdge.North:
                neigbor.CrossTile.SetInitState(ActionAnimatorCrossTile.CrossPart.Vertical, 0.00f);
                break;
            case ActionAnimatorCrossTile.CrossEdge.South:
                neigbor.CrossTile.SetInitState(ActionAnimatorCrossTile.CrossPart.Vertical, 1.00f);
                break;
        }

        CurrentTileDesc = neigbor;
        InitActionAnimation(UpdatedActionObjectHit, actionObject);
        // Set after InitActionAnimation, because that method's crystal-drag branch clears the
        // flag.
        JustMovedToNeighbor = true;
        
        TurningTilesProcedure(CurrentTileDesc.Index);
        CheckEndMG();
    }
    
    /// <summary>
    /// Flips every tile closed before the base class sends the end signal.
    /// </summary>
    protected override void SendEndGameSignal()
    {
        TurningOffAllTiles();
        base.SendEndGameSignal();
    }
    
    /// <summary>
    /// Starts a closing turn for every slot that has a transform root.
    /// </summary>
    void TurningOffAllTiles()
    {
        for(int i = 0; i < Tiles.Count; i++)
        {
            if(Tiles[i].TileTransformRoot != null)
                StartCoroutine(TurnTile(Tiles[i].TileTransformRoot, false, RoutineID)); 
        }
    }

    /// <summary>
    /// Opens every tile within one row and one column of index (a 3x3 block, cut off at the grid
    /// border) and closes the rest. With 4 columns and index 5 (row 1, column 1), tile 10 (row 2,
    /// column 2) opens, while tile 7 (row 1, column 3) has colDist 2 and closes.
    /// </summary>
    void TurningTilesProcedure(int index)
    {
        if (IsTileIndexCorrect(index) == false) return;
        int indRowCenter = index / ColumnsCount;
        int indColCenter = index % ColumnsCount;
        int indRowOther;
        int indColOther;
        
        // Bumping the ID makes older TurnTile coroutines stop on their next frame, so superseded
        // turns do not fight the new ones.
        RoutineID++;
        for (int i = 0; i < Tiles.Count; i++)
        {
            indRowOther = Tiles[i].Index / ColumnsCount;
            indColOther = Tiles[i].Index % ColumnsCount;
            int rowDist = System.Math.Abs(indRowOther - indRowCenter);
            int colDist = System.Math.Abs(indColOther - indColCenter);
            if (rowDist <= 1 && colDist <= 1)
            {
                if (Tiles[i].TileTransformRoot != null)
                    StartCoroutine(TurnTile(Tiles[i].TileTransformRoot, true, RoutineID));
            }
            else if(Tiles[i].TileTransformRoot != null)
                 StartCoroutine(TurnTile(Tiles[i].TileTransformRoot, false, RoutineID));
        }
    }
    
    /// <summary>
    /// Generation counter shared with the TurnTile coroutines; only coroutines started with the
    /// current value keep turning.
    /// </summary>
    int RoutineID;
    /// <summary>
    /// Records that the tiles around the start have already been opened once.
    /// </summary>
    bool FirstTimeTurnOntiles;
    /// <summary>
    /// Rotates the tile toward the open or closed angle at a speed drawn once per call. It stops
    /// within 1 degree of the target or as soon as RoutineID no longer equals startID, and the
    /// sound plays only when a turn is actually needed.
    /// </summary>
    IEnumerator TurnTile(Transform tileTransform, bool open, int startID)
    {
        if (tileTransform != null)
        {
            Quaternion endingQuat = Quaternion.Euler(open ? OpenedTileAngle : ClosedTileAngle);
            float turningSpeed = Random.Range(TurningTileMaxDegreesDeltaMin, TurningTileMaxDegreesDeltaMax);
            float angle = Quaternion.Angle(tileTransform.localRotation, endingQuat);
            if (angle > 1.00f)
            {
                AudioManager.Instance.PlayAudioSound(TurnTileAudioItem);
            }
            
            while (angle > 1.00f)
            {
                if (startID != RoutineID)
                    break;
                
                tileTransform.localRotation = Quaternion.RotateTowards(tileTransform.localRotation, endingQuat, turningSpeed * Time.deltaTime);
                angle = Quaternion.Angle(tileTransform.localRotation, endingQuat);
                yield return 0;
            }
        }
    }

    protected override bool IsMGFinished()
    {
        if ( CurrentTileDesc.CrossTile == FinalCrossTile)  
            return true;

        return false;
    }
    
    bool IsTileIndexCorrect(int index)
    {
        if (index < 0) return false;
        if (index >= Tiles.Count) return false;
        return true;
    }
    
    
    /// <summary>
    /// Returns the grid neighbour, or null at the border. East and West test the column so that a
    /// row does not wrap into the next: with 4 columns, index 7 is in column 3 and yields null
    /// rather than index 8. North and South need only the list bounds check.
    /// </summary>
    CH1_LampLabyrinth_MG_TileDesc FindNeighboringTileDesc(CH1_LampLabyrinth_MG_TileDesc from, ActionAnimatorCrossTile.CrossEdge edge)
    {
        if(from == null) 
            return null;
        switch (edge)
        {
            case ActionAnimatorCrossTile.CrossEdge.East:
                if (from.Index % ColumnsCount == ColumnsCount-1)
                    break;
                return Tiles[(from.Index + 1)];
            case ActionAnimatorCrossTile.CrossEdge.West:
                if (from.Index % ColumnsCount == 0)
                    break;
                return Tiles[(from.Index - 1)];
            case ActionAnimatorCrossTile.CrossEdge.North:
            {
                int index = from.Index;
                index = index - ColumnsCount;
                 if(IsTileIndexCorrect(index)) return Tiles[index];
                 break;
            }
            case ActionAnimatorCrossTile.CrossEdge.South:
            {
                int index = from.Index;
                index = index + ColumnsCount; 
                 if(IsTileIndexCorrect(index)) return Tiles[index];
                 break;
            }
            case ActionAnimatorCrossTile.CrossEdge.None:
                return null;
        }

        return null;
    }
    
    /// <summary>
    /// Linear search for the slot whose movable tile is the touched object; null means the touch
    /// was not on a movable tile.
    /// </summary>
    CH1_LampLabyrinth_MG_TileDesc FindTileDescByMovableTile(ActionObject from)
    {
        for (int i = 0; i < Tiles.Count; i++)
            if (Tiles[i].MovableTile == from)
                return Tiles[i];
        return null;
    }
    
    
    /// <summary>
    /// Walks along the row from index in both directions while the next slot has no cross tile,
    /// giving the range a movable tile can slide through; snapCount counts the slots in that range,
    /// the start included. With 4 columns, index 5, slots 4 and 6 empty and slot 7 filled, leftMost
    /// is 4, rightMost is 6 and snapCount is 3.
    /// </summary>
    void FindLeftMostAndRightMost(int index, 
        out CH1_LampLabyrinth_MG_TileDesc leftMost, out CH1_LampLabyrinth_MG_TileDesc rightMost, out int snapCount)
    {
        leftMost = null;
        rightMost = null;
        snapCount = 1;
        if (IsTileIndexCorrect(index) == false)
            return;
        
        leftMost = Tiles[index];
        rightMost = Tiles[index];
        if(ColumnsCount <= 1)
            return;
        
        
        // The condition stops at the row's last column, so i+1 stays within the row; the loop
        // below stops at column 0 in the same way.
        for (int i = index; (i % ColumnsCount) < ColumnsCount-1; i++)
        {
            if(Tiles[i+1].CrossTile != null)
                break;
            rightMost = Tiles[i+1];
            snapCount++;
        }

        for (int i = index; (i % ColumnsCount) > 0; i--)
        {
            if(Tiles[i-1].CrossTile != null)
                break;
            leftMost = Tiles[i-1];
            snapCount++;
        }
    }
    
    /// <summary>
    /// Animator of the tile being dragged, linear or angular; while it is set, input goes to it
    /// instead of the crystal.
    /// </summary>
    ActionAnimatorTriggerMovableSimpleBase LinearOrAngularAnimator;
    /// <summary>
    /// Slot where the current tile drag began; on release its contents are swapped or its new angle
    /// is stored.
    /// </summary>
    CH1_LampLabyrinth_MG_TileDesc LinearStartingDesc;
    
    /// <summary>
    /// Routes input to the active tile drag if there is one, otherwise to the crystal's cross tile.
    /// </summary>
    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint,from);
        if (LinearOrAngularAnimator != null)
        {
            LinearOrAngularAnimator.UpdateActionAnimation(newInputPlanePoint, from);
        }
        else if(CurrentTileDesc.CrossTile != null)
        {
            CurrentTileDesc.CrossTile.UpdateActionAnimation(newInputPlanePoint, from);
        }

    }

    /// <summary>
    /// Builds snapCount snap phases evenly spaced over 0..1, each catching half the gap on either
    /// side. For 3 snaps, partCount is 5, phases is 4 and phaseRange is 0.25, giving snaps at 0,
    /// 0.5 and 1, each with a range of 0.25. Existing snaps are kept when their count already
    /// matches.
    /// </summary>
    void CreateSnapsForLinearAnimator(int snapCount, ActionAnimatorTriggerMovableSimpleBase linearAnimator)
    {
        if (linearAnimator == null)
            return;
        if (snapCount <= 1)
            return;
        
        if (linearAnimator.Snaps.Count == snapCount)
            return;

        int partCount = snapCount * 2 - 1;
        float phases = partCount - 1;
        float phaseRange = 1.00f / phases;
        linearAnimator.Snaps.Clear();
        for (int i = 0; i < snapCount; i++)
        {
            PhaseInfo phaseInfo = ScriptableObject.CreateInstance<PhaseInfo>();
            phaseInfo.Phase = (2 * i) * phaseRange;
            phaseInfo.RangePlus = phaseRange;
            phaseInfo.RangeMinus = phaseRange;
            linearAnimator.Snaps.Add(phaseInfo);
        }
    }
    
    /// <summary>
    /// A touched movable tile starts a tile drag unless it is the slot holding the crystal. A
    /// linear tile gets its start and end objects placed on the outermost empty slots of its row
    /// and its snaps rebuilt, and an angular tile starts turning. Any other touch starts a crystal
    /// drag on the current cross tile.
    /// </summary>
    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        CH1_LampLabyrinth_MG_TileDesc tileDesc = FindTileDescByMovableTile(from);
        if (tileDesc != null)
        {
            if (tileDesc != CurrentTileDesc)
            {
                AnimatedActionObject = from;
                base.InitActionAnimation(firstPointOnInputPlane, from);
                
                if (tileDesc.MovableTileLinearAnimator != null)
                {
                    CH1_LampLabyrinth_MG_TileDesc leftMost; 
                    CH1_LampLabyrinth_MG_TileDesc rightMost;
                    int snapCount = 0;
                    FindLeftMostAndRightMost(tileDesc.Index, out leftMost, out rightMost, out snapCount);
                    if (leftMost == null || rightMost == null)
                        return;
                    // With no empty slot beside the tile there is nowhere to slide, so no tile
                    // drag starts.
                    if (leftMost == rightMost)
                        return;
                    
                    LinearStartingDesc = tileDesc;

                    if (leftMost.StaticDummyPosition != null)
                        tileDesc.MovableTileLinearAnimator.StartObject.position = leftMost.StaticDummyPosition.position;
                    if (rightMost.StaticDummyPosition != null)
                        tileDesc.MovableTileLinearAnimator.EndObject.position = rightMost.StaticDummyPosition.position;
                    // Recomputes the stored distance now that the end points have moved.
                    tileDesc.MovableTileLinearAnimator.UpdateTotalDistance();

                    LinearOrAngularAnimator = tileDesc.MovableTileLinearAnimator;
                    CreateSnapsForLinearAnimator(snapCount, LinearOrAngularAnimator);
                    LinearOrAngularAnimator.InitActionAnimation(firstPointOnInputPlane, from);
                }
                else if (tileDesc.MovableTileAngular != null)
                {
                    LinearStartingDesc = tileDesc;
                    LinearOrAngularAnimator = tileDesc.MovableTileAngular;
                    LinearOrAngularAnimator.InitActionAnimation(firstPointOnInputPlane, from);
                }
            }
        }
        else
        {
            AnimatedActionObject = from;
            base.InitActionAnimation(firstPointOnInputPlane, from);
            
            if(CurrentTileDesc.CrossTile != null)
                CurrentTileDesc.CrossTile.InitActionAnimation(firstPointOnInputPlane, from);
            // A fresh crystal drag re-arms hopping even if the crystal still lies on an edge.
            JustMovedToNeighbor = false;
        }
    }
    
    /// <summary>
    /// Returns the slot in the starting tile's row whose static dummy is nearest to the given
    /// position. With 4 columns and starting index 6, the row is 1 and slots 4 to 7 are compared.
    /// </summary>
    int FindFinalIndex(CH1_LampLabyrinth_MG_TileDesc startingTileDesc, Vector3 fromPosition)
    {
        int rowCenterIndex = startingTileDesc.Index / ColumnsCount;
        int startingColIndex = rowCenterIndex * ColumnsCount;

        int finalIndex = -1;
        float finalDistance = float.MaxValue;
        for (int i = startingColIndex; i < startingColIndex + ColumnsCount; i++)
        {
            float distance = Vector3.Distance(Tiles[i].StaticDummyPosition.position, fromPosition);
            if (distance < finalDistance)
            {
                finalDistance = distance;
                finalIndex = i;
            }
        }

        return finalIndex;
    }
    
    /// <summary>
    /// When a linear tile is released, the contents of its start slot and of the nearest slot in
    /// its row are swapped; for an angular tile, the new orientation is read from AngleValues. The
    /// sub-animator is then finished and cleared, so later updates go back to the crystal.
    /// </summary>
    public override void FinishingActionAnimation(ActionObject from)
    {
        AnimatedActionObject = null;
        base.FinishingActionAnimation(from);
        if (LinearOrAngularAnimator != null)
        {
            if (LinearOrAngularAnimator is ActionAnimatorTriggerMovableLinear)
            {
                int movedToIndex = FindFinalIndex(LinearStartingDesc, from.transform.position);
                if (IsTileIndexCorrect(movedToIndex))
                {
                    DescContentSwap(LinearStartingDesc.Index, movedToIndex);
                }
                LinearStartingDesc = null;
            }
            else if (LinearOrAngularAnimator is ActionAnimatorTriggerMovableAngular)
            {
                LinearStartingDesc.CurrentAngle = FindAngleWithTool(LinearOrAngularAnimator as ActionAnimatorTriggerMovableAngular);
                LinearStartingDesc = null;
            }


            LinearOrAngularAnimator.FinishingActionAnimation(from);
            LinearOrAngularAnimator = null;
        }
        else if(CurrentTileDesc.CrossTile != null)
        {
            CurrentTileDesc.CrossTile.FinishingActionAnimation(from);
        }
    }

    /// <summary>
    /// Falls back to CCW0 when no animator is given or no table entry matches the phase.
    /// </summary>
    CH1_LampLabyrinth_MG_Angle FindAngleWithTool(ActionAnimatorTriggerMovableAngular angluar)
    {
        if (angluar == null)
            return CH1_LampLabyrinth_MG_Angle.CCW0;

        for (int i = 0; i < AngleValues.Count; i++)
        {
            if (AngleValues[i].Phase == null) continue;
            if (PhaseInfo.IsInPhaseRange(angluar.CurrentPhase, AngleValues[i].Phase))
                return AngleValues[i].Val;
        }
        
        return CH1_LampLabyrinth_MG_Angle.CCW0;
    }



    /// <summary>
    /// Swaps everything a slot holds except Index and StaticDummyPosition. The slots stay fixed in
    /// the grid while the tile, its animators, its angle and its visual root move between them,
    /// which keeps Index equal to list position.
    /// </summary>
    void DescContentSwap(int i1, int i2)
    {
        if (IsTileIndexCorrect(i1) == false)
            return;
        if (IsTileIndexCorrect(i2) == false)
            return;

        CH1_LampLabyrinth_MG_TileDesc i1Desc = Tiles[i1];
        CH1_LampLabyrinth_MG_TileDesc i2Desc = Tiles[i2];

        {
            ActionAnimatorCrossTile temp1;
            temp1 = i1Desc.CrossTile;
            i1Desc.CrossTile = i2Desc.CrossTile;
            i2Desc.CrossTile = temp1;    
        }

        {
            ActionObject temp1;
            temp1 = i1Desc.MovableTile;
            i1Desc.MovableTile = i2Desc.MovableTile;
            i2Desc.MovableTile = temp1;
        }

        {
            ActionAnimatorTriggerMovableLinear temp1;
            temp1 = i1Desc.MovableTileLinearAnimator;
            i1Desc.MovableTileLinearAnimator = i2Desc.MovableTileLinearAnimator;
            i2Desc.MovableTileLinearAnimator = temp1;
        }

        {
            ActionAnimatorTriggerMovableAngular temp1;
            temp1 = i1Desc.MovableTileAngular;
            i1Desc.MovableTileAngular = i2Desc.MovableTileAngular;
            i2Desc.MovableTileAngular = temp1;
        }

        {
            CH1_LampLabyrinth_MG_Angle temp1;
            temp1 = i1Desc.CurrentAngle;
            i1Desc.CurrentAngle = i2Desc.CurrentAngle;
            i2Desc.CurrentAngle = temp1;
        }
        
        {
            Transform temp1;
            temp1 = i1Desc.TileTransformRoot;
            i1Desc.TileTransformRoot = i2Desc.TileTransformRoot;
            i2Desc.TileTransformRoot = temp1;
        }
    }
}

/// <summary>
/// Pairs a logical orientation with the rotation phase range that maps to it.
/// </summary>
[System.Serializable]
public class CH1_LampLabyrinth_MG_AngleVal
{
    public CH1_LampLabyrinth_MG_Angle Val;
    public PhaseInfo Phase;
}

/// <summary>
/// One grid slot: Index and StaticDummyPosition belong to the slot, and the other fields belong to
/// the tile currently in it.
/// </summary>
[System.Serializable]
public class CH1_LampLabyrinth_MG_TileDesc
{
    public int Index;
    public Transform StaticDummyPosition; 
    public ActionAnimatorCrossTile CrossTile = null;
    public ActionObject MovableTile = null;
    public ActionAnimatorTriggerMovableLinear MovableTileLinearAnimator = null;
    public ActionAnimatorTriggerMovableAngular MovableTileAngular = null;
    public CH1_LampLabyrinth_MG_Angle CurrentAngle = CH1_LampLabyrinth_MG_Angle.CCW0;
    public Transform TileTransformRoot = null;

    public CH1_LampLabyrinth_MG_TileDesc(int index)
    {
        Index = index;
    }
}
