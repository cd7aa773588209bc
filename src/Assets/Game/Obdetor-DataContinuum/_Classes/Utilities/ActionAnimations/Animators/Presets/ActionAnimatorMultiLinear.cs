/*
 * Moves an action object across a graph of linear animators, one current line at a time. It
 * switches to a neighbouring line when the input point comes closer to that line and the object
 * stands in a matching exit area of the current line. Awake copies the serialized design lines
 * into in-game descriptors, resolves their neighbour IDs into references and selects the starting
 * line. On each animator update while input is active, CheckTransition may finish the current
 * line, hand the action object to the next line, place it at the exit's destination phase and
 * raise eventNextLine. Init, update, finish and collider calls are forwarded to the current line.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Linear Animator is acceptable for simple cross tile, but for isometric design you both need a sliding cross parts and direction changes
/// </summary>
public class ActionAnimatorMultiLinear : ActionAnimatorBase
{
    #region EVENTHANDLERS
    /// <summary>
    /// Receives the uniqueID of the line that has just become current.
    /// </summary>
    public delegate void NextLineDelegate(string uniqueID);
    #endregion
    
    #region FIELDS
    /// <summary>
    /// Optional plane. When set, the input point is projected onto it, using its up axis as the
    /// normal, before distances to lines are measured.
    /// </summary>
    [SerializeField]
    private GameObject _planeForUpdatedHitPointProjection;

    private MultiLinerarLineInGameDesc _currentLine;

    [SerializeField]
    private string _startingLineID = string.Empty;

    /// <summary>
    /// Serialized configuration. BuildInGameLinesList turns it into InGameLines, and the runtime
    /// code reads and changes only those descriptors.
    /// </summary>
    [SerializeField]
    private List<MultiLinerarLineDesignDesc> _designLines = new List<MultiLinerarLineDesignDesc>();

    private List<MultiLinerarLineInGameDesc> _inGameLines = new List<MultiLinerarLineInGameDesc>();
    #endregion
    
    #region PROPERTIES
    public GameObject PlaneForUpdatedHitPointProjection
    {
        get { return _planeForUpdatedHitPointProjection; }
        set { _planeForUpdatedHitPointProjection = value; }
    }

    public string StartingLineID
    {
        get { return _startingLineID; }
        set
        {
            if (value == null)
                return;

            _startingLineID = value;
        }
    }

    public List<MultiLinerarLineDesignDesc> DesignLines
    {
        get { return _designLines; }
        set
        {
            if (value == null)
                return;

            _designLines = value;
        }
    }

    public List<MultiLinerarLineInGameDesc> InGameLines
    {
        get { return _inGameLines; }
        private set
        {
            if (value == null)
                return;

            _inGameLines = value;
        }
    }
    public MultiLinerarLineInGameDesc CurrentLine
    {
        get { return _currentLine; }
        private set { _currentLine = value; }
    }
    #endregion
    
    #region UNITY_METHODS
    public override void Awake()
    {
        base.Awake();

        BuildInGameLinesList();

        // If no in-game line has this ID, CurrentLine stays null, and transitions and forwarding
        // do nothing.
        SetCurrentLineByLineID(StartingLineID);
    }

    public override void Start()
    {
        base.Start();

        // Runs in Start, after Awake has built the lines, and gives this animator's object to the
        // starting line's animator.
        MultiLinerarLineInGameDesc currentLine = FindInInGameListBytID(StartingLineID);

        if (currentLine != null)
        {
            currentLine.linearAnimator.AnimatedActionObject = AnimatedActionObject;
        }
    }
    #endregion

    #region METHODS

    public event NextLineDelegate eventNextLine;

    /// <summary>
    /// Returns to the starting line and re-initialises every line's animator. A rebuild first also
    /// restores NotAccessible flags to their design values and re-resolves neighbours.
    /// </summary>
    public void ResetToStartPosition(bool rebuildInGameLines)
    {
        if (rebuildInGameLines)
            BuildInGameLinesList();

        SetCurrentLineByLineID(StartingLineID);

        MultiLinerarLineInGameDesc currentLine = FindInInGameListBytID(StartingLineID);

        if (currentLine != null)
        {
            currentLine.linearAnimator.AnimatedActionObject = AnimatedActionObject;
        }

        // Every in-game entry has an animator because BuildInGameLinesList skips design lines
        // without one.
        for (int i = 0; i < InGameLines.Count; i++)
        {
            InGameLines[i].linearAnimator.TrueInitAnimator();
        }
    }

    public override void AnimatorUpdate()
    {
        base.AnimatorUpdate();

        if (InInputManagerInfluence == true)
            CheckTransition();
    }

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        if (Application.isPlaying)
        {
            Gizmos.color = Color.gray;
            Gizmos.DrawWireSphere(UpdatedInputPlaneHit, 0.001f);
        }

        // Draws each exit area on its design line: a sphere at its phase and lines reaching
        // RangePlus above and RangeMinus below, clamped to the line; for example, phase 0.8 with
        // RangePlus 0.3 stops at the end point.
        for (int l = 0; l < DesignLines.Count; l++)
        {
            if (DesignLines[l] == null)
                continue;

            if (DesignLines[l].linearAnimator == null)
                continue;

            for (int p = 0; p < DesignLines[l].exitAreas.Count; p++)
            {
                if (DesignLines[l].exitAreas[p] == null)
                    continue;

                Vector3 first = DesignLines[l].linearAnimator.StartObject.position;

                Vector3 last = DesignLines[l].linearAnimator.EndObject.position;


                if (DesignLines[l].exitAreas[p].phaseInfo != null)
                {
                    Gizmos.color = Color.cyan;

                    Gizmos.DrawWireSphere(Vector3.Lerp(first, last, DesignLines[l].exitAreas[p].phaseInfo.Phase), 0.001f);

                    Gizmos.color = Color.cyan;

                    float maxP = Mathf.Clamp01(DesignLines[l].exitAreas[p].phaseInfo.Phase + DesignLines[l].exitAreas[p].phaseInfo.RangePlus);

                    Gizmos.DrawLine(Vector3.Lerp(first, last, DesignLines[l].exitAreas[p].phaseInfo.Phase),
                                    Vector3.Lerp(first, last, maxP));

                    float minP = Mathf.Clamp01(DesignLines[l].exitAreas[p].phaseInfo.Phase - DesignLines[l].exitAreas[p].phaseInfo.RangeMinus);

                    Gizmos.DrawLine(Vector3.Lerp(first, last, DesignLines[l].exitAreas[p].phaseInfo.Phase),
                                    Vector3.Lerp(first, last, minP));
                }
            } 
        }
    }

    /// <summary>
    /// Sets first active linear controller.
    /// </summary>
    /// <param name="lineID"></param>
    public void SetCurrentLineByLineID(string lineID)
    {
        MultiLinerarLineInGameDesc currentLine = FindInInGameListBytID(lineID);
        if (currentLine != null)
        {
            CurrentLine = currentLine;
        }
    }

    /// <summary>
    /// Calls at initialization to create copies on initialized design configurations (InGameLines).
    /// </summary>
    private void BuildInGameLinesList()
    {
        // Clearing first lets ResetToStartPosition rerun this without duplicating entries.
        InGameLines.Clear();

        // Create initial CLONE
        for (int i = 0; i < DesignLines.Count; i++)
        {
            if (DesignLines[i] == null)
                continue;

            if (DesignLines[i].linearAnimator == null)
            {
                Logging.Log("Design Line, missing LinearAnimator", LoggingTagsEnum.DEBUG, LoggingPriorityEnum.DEBUG, LoggingColorsEnum.DEFAULT, 11);
                continue;
            }

            var tile = new MultiLinerarLineInGameDesc();

            if (tile == null)
                continue;

            tile.uniqueID = DesignLines[i].uniqueID;
            // NotAccessible is held per descriptor, so SetNotAccessible changes in-game state
            // without touching the design line.
            tile.NotAccessible = DesignLines[i].NotAccessible;

            tile.linearAnimator = DesignLines[i].linearAnimator;
            tile.exitAreas = DesignLines[i].exitAreas;
            tile.neighbors = DesignLines[i].neighbors;

            InGameLines.Add(tile);
        }

        // Bind copies
        for (int n = 0; n < InGameLines.Count; n++)
        {
            for (int t = 0; t < InGameLines[n].neighbors.Count; t++)
            {
                var line = FindInInGameListBytID(InGameLines[n].neighbors[t]);

                if (line != null)
                    InGameLines[n].neigborsReferences.Add(line);
            }
        }
    }

    /// <summary>
    /// Simple search a found a line on id. But there's a dependence - for InGameLines, not design.
    /// </summary>
    /// <param name="id">
    /// As defined as uniqueID field into MultiLinearDesign class
    /// </param>
    /// <returns>
    /// InGameLines matching line
    /// </returns>
    private MultiLinerarLineInGameDesc FindInInGameListBytID(string id)
    {
        // Linear search returning the first match, so with a duplicated uniqueID only the earliest
        // line is found by ID.
        if (id == null)
            return null;

        for (int i = 0; i < InGameLines.Count; i++)
        {
            if (InGameLines[i] == null)
                continue;

            if (InGameLines[i].uniqueID.Equals(id))
                return InGameLines[i];
        }

        return null;
    }

    /// <summary>
    /// Wrapper around FindInInGameListBytID, because LinearAnimator interests more than MultiLinerarLineInGameDesc.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public ActionAnimatorTriggerMovableLinear FindActionAnimatorInInGameListBytID(string id)
    {
        if (id == null)
            return null;
        
        for (int i = 0; i < InGameLines.Count; i++)
        {
            if (InGameLines[i] == null)
                continue;

            if (InGameLines[i].uniqueID.Equals(id))
                return InGameLines[i].linearAnimator;
        }

        return null;
    }

    /// <summary>
    /// Squared distance from the input point, projected onto the plane when one is set, to its
    /// projection between the line's start and end objects. float.MaxValue for a missing line or
    /// endpoint keeps that line from being chosen, because selection uses strict less-than starting
    /// from float.MaxValue.
    /// </summary>
    private float CheckingDistance(MultiLinerarLineInGameDesc lineDesc)
    {
        if (lineDesc == null)
            return float.MaxValue;

        Vector3 hitPoint = PlaneForUpdatedHitPointProjection != null ? HelperFunctions.ProjectPointOnPlane(PlaneForUpdatedHitPointProjection.transform.up, PlaneForUpdatedHitPointProjection.transform.position, UpdatedInputPlaneHit) : UpdatedInputPlaneHit;

        if (lineDesc.linearAnimator.StartObject == null)
            return float.MaxValue;

        if (lineDesc.linearAnimator.EndObject == null)
            return float.MaxValue;

        var projecton = HelperFunctions.ProjectPointOnLineSegment(lineDesc.linearAnimator.StartObject.transform.position, lineDesc.linearAnimator.EndObject.transform.position, hitPoint);

        float dist = Vector3.SqrMagnitude(projecton - hitPoint);

        return dist;
    }

    /// <summary>
    /// Take current line and checks tiles that you can reach from current to check min distance from player painting point to found line.
    /// </summary>
    private void CheckTransition()
    {
        if (CurrentLine == null)
            return;

        // Picks the nearest accessible neighbour, then takes the current line instead only if it
        // is strictly nearer, so on a tie the neighbour wins. The current line itself is not
        // tested for NotAccessible.
        float minDistance = float.MaxValue;
        MultiLinerarLineInGameDesc chosenToLine = null;

        for (int i = 0; i < CurrentLine.neigborsReferences.Count; i++)
        {
            if (CurrentLine.neigborsReferences[i].NotAccessible == true) continue;

            float distance = CheckingDistance(CurrentLine.neigborsReferences[i]);

            if (distance < minDistance)
            {
                chosenToLine = CurrentLine.neigborsReferences[i];
                minDistance = distance;
            }
        }

        float currentDistance = CheckingDistance(CurrentLine);

        if (currentDistance < minDistance)
        {
            chosenToLine = CurrentLine;
            minDistance = currentDistance;
        }

        if (chosenToLine == null)
            return;

        if (chosenToLine == CurrentLine) return;

        // The switch happens only where the current phase falls in an exit area that leads to the
        // chosen line's animator. The first such area wins: the object is snapped to that exit's
        // phase, and the next line starts at exitToPhase.
        for (int i = 0; i < CurrentLine.exitAreas.Count; i++)
        {
            if (PhaseInfo.IsInPhaseRange(CurrentLine.linearAnimator.CurrentPhase,
                                                        CurrentLine.exitAreas[i].phaseInfo) == true)
            {
                if (CurrentLine.exitAreas[i].exitTo != chosenToLine.linearAnimator)
                    continue;

                CurrentLine.linearAnimator.SetCurrentDistanceByPhase(CurrentLine.exitAreas[i].phaseInfo.Phase);

                SetNextAnimator(chosenToLine, CurrentLine.exitAreas[i].exitToPhase);

                break;
            }
        }
    }

    /// <summary>
    /// Call this with nessessary next line when transition is performed to final animation
    /// transfering information
    /// </summary>
    /// <param name="nextLine"></param>
    /// <param name="phaseOnDest"></param>
    private void SetNextAnimator(MultiLinerarLineInGameDesc nextLine, PhaseInfo phaseOnDest)
    {
        //If you working with contextless animators (for instance, for CrossTile), than you set set value on phaseOnDest 1, and context and paint actor are lost on lines.
        if (nextLine == null)
            return;

        // Stops and finishes the old line before the hand-off below, so the old animator still
        // holds the object while it finishes.
        if (CurrentLine != null)
        {
            CurrentLine.linearAnimator.SpeedOfActionObject = 0.0f;
            CurrentLine.linearAnimator.FinishingActionAnimation(AnimatedActionObject);
        }

        // Overridable hand-off; the default moves the old line's object to the new line and clears
        // the old one.
        onSetNextAnimator(CurrentLine.linearAnimator, nextLine.linearAnimator);
        CurrentLine = nextLine;

        // Without a destination phase, the new line keeps its own current phase.
        if (phaseOnDest != null)
            CurrentLine.linearAnimator.SetCurrentDistanceByPhase(phaseOnDest.Phase);

        // Restarts the animation on the new line from the latest input point.
        CurrentLine.linearAnimator.InitActionAnimation(UpdatedInputPlaneHit, AnimatedActionObject);

        if (eventNextLine != null)
            eventNextLine(CurrentLine.uniqueID);
    }

    protected virtual void onSetNextAnimator(ActionAnimatorTriggerMovableLinear last, ActionAnimatorTriggerMovableLinear next)
    {
        next.AnimatedActionObject = last.AnimatedActionObject;
        last.AnimatedActionObject = null;
    }

    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint, from);

        if (CurrentLine != null)
        {
            CurrentLine.linearAnimator.UpdateActionAnimation(newInputPlanePoint, from);
        }
    }

    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {

        base.InitActionAnimation(firstPointOnInputPlane, from);

        if (CurrentLine != null)
        {
            // Needs CurrentLine, hence the call sits inside the null check.
            SetAnimatedActionObjectOnCurrentLine(from);

            CurrentLine.linearAnimator.InitActionAnimation(firstPointOnInputPlane, from);
        }
    }

    /// <summary>
    /// This sets for all animators an object that will be transformed by animation.
    /// </summary>
    /// <param name="animatedActionObject"></param>
    public void SetActionObjectOnLinearAnimators(ActionObject animatedActionObject)
    {
        // Gives every line's animator the same object, unlike InitActionAnimation and
        // SetNextAnimator, which set it only on the current line.
        for (int i = 0; i < InGameLines.Count; i++)
        {
            if (InGameLines[i] == null)
                continue;

            if (InGameLines[i].linearAnimator == null)
                continue;

            InGameLines[i].linearAnimator.AnimatedActionObject = animatedActionObject;
        }
    }

    public void SetAnimatedActionObjectOnCurrentLine(ActionObject animatedActionObject)
    {
        // Assumes CurrentLine is set.
        CurrentLine.linearAnimator.AnimatedActionObject = animatedActionObject;
    }

    /// <summary>
    /// Applies one speed to every line's animator; SetNextAnimator later sets the old line's speed
    /// to zero on each switch.
    /// </summary>
    public void SetCurrentSpeedOnLinearAnimators(float v)
    {
        for (int i = 0; i < InGameLines.Count; i++)
        {
            if (InGameLines[i] == null)
                continue;

            if (InGameLines[i].linearAnimator == null)
                continue;

            InGameLines[i].linearAnimator.SpeedOfActionObject = v;
        }
    }

    public override void FinishingActionAnimation(ActionObject from)
    {
        base.FinishingActionAnimation(from);

        if (CurrentLine != null)
        {
            CurrentLine.linearAnimator.FinishingActionAnimation(from);
        }
    }

    public override void EnterCollider(ActionObject fromActionObject, Collider other)
    {
        base.EnterCollider(fromActionObject, other);

        if (CurrentLine == null)
            return;

        if (CurrentLine.linearAnimator == null)
            return;

        CurrentLine.linearAnimator.EnterCollider(fromActionObject, other);
    }

    /// <summary>
    /// Changes only the in-game descriptor. CheckTransition then skips that line as a neighbour,
    /// and a rebuild restores the design value.
    /// </summary>
    public void SetNotAccessible(string lineID, bool notAccessible)
    {
        var l = FindInInGameListBytID(lineID);

        if (l != null)
            l.NotAccessible = notAccessible;
    }

    #endregion
}
