/*
 * Moves an action object along a plus-shaped tile made of two linear animators, one running west
 * to east and one running south to north, and only one of them drives the object at a time. Awake
 * builds each line's endpoints from the four open flags, and a closed side collapses that end onto
 * the tile centre. On each animator update while input is active, the tile checks whether the
 * object sits in the central window of the active line and the input point has pulled far enough
 * sideways toward an open side. If so, it parks the other line at its centre phase and re-inits
 * the animation on it. Init, update and finish calls go only to the active line.
 */
using System;
using UnityEngine;

public class ActionAnimatorCrossTile : ActionAnimatorBase
{
    [Serializable]
    public enum CrossPart
    {
        Horizontal,
        Vertical
    }

    [Serializable]
    public enum CrossEdge
    {
        None,
        North,
        East,
        South,
        West
    }

    /// <summary>
    /// Selects which line receives forwarded animation calls. Start overwrites it with
    /// StartingCrossPart, so a part set earlier through SetInitState is replaced there.
    /// </summary>
    public CrossPart CurrentCrossPart;

    [SerializeField]
    private ActionAnimatorTriggerMovableLinear _verticalLinear;

    [SerializeField]
    private ActionAnimatorTriggerMovableLinear _horizontalLinear;

    /// <summary>
    /// Half-length of each line: an open side puts that line's endpoint this far from the centre in
    /// local units.
    /// </summary>
    [SerializeField]
    private float _centerToSideDistance = 0.25f;

    [SerializeField]
    private bool _westOpen = true;

    [SerializeField]
    private bool _eastOpen = true;

    [SerializeField]
    private bool _northOpen = true;

    [SerializeField]
    private bool _southOpen = true;

    [SerializeField]
    private CrossPart _startingCrossPart = CrossPart.Vertical;

    /// <summary>
    /// Fraction of a line's phase range, around the tile centre, in which a switch to the other
    /// line is allowed; IsVerticalReadyToCross shows how it maps to each combination of open ends.
    /// </summary>
    [SerializeField]
    private float _centralPart01 = 0.15f;

    /// <summary>
    /// Squared world distance the input point must stray from the active line before a switch is
    /// attempted; it is compared with squared magnitudes, so no square root is taken.
    /// </summary>
    [SerializeField]
    private float _crossDistanceTresholdSquared = 0.1f;

    #region Properties

    public ActionAnimatorTriggerMovableLinear HorizontalLinear
    {
        get { return _horizontalLinear; }
        set { _horizontalLinear = value; }
    }

    public ActionAnimatorTriggerMovableLinear VerticalLinear
    {
        get { return _verticalLinear; }
        set { _verticalLinear = value; }
    }

    public float CenterToSideDistance
    {
        get { return _centerToSideDistance; }
        // Negative values become zero. Awake has already placed the endpoints, so a later change
        // does not move them.
        set { _centerToSideDistance = Mathf.Max(0.0f, value); }
    }

    public bool SouthOpen
    {
        get { return _southOpen; }
        set { _southOpen = value; }
    }

    public bool NorthOpen
    {
        get { return _northOpen; }
        set { _northOpen = value; }
    }

    public bool EastOpen
    {
        get { return _eastOpen; }
        set { _eastOpen = value; }
    }

    public bool WestOpen
    {
        get { return _westOpen; }
        set { _westOpen = value; }
    }

    public CrossPart StartingCrossPart
    {
        get { return _startingCrossPart; }
        set { _startingCrossPart = value; }
    }

    public float CentralPart01
    {
        get { return _centralPart01; }
        // Clamped to 0..1 because it is used directly as a phase fraction.
        set { _centralPart01 = Mathf.Clamp01(value); }
    }

    public float CrossDistanceTresholdSquared
    {
        get { return _crossDistanceTresholdSquared; }
        set { _crossDistanceTresholdSquared = Mathf.Max(0.0f, value); }
    }

    #endregion

    #region UnityAPI

    public override void Awake()
    {
        base.Awake();
        Init();
    }

    public override void Start()
    {
        base.Start();

        CurrentCrossPart = StartingCrossPart;
    }

    public override void AnimatorUpdate()
    {
        base.AnimatorUpdate();

        // A switch between lines is only considered while the input manager is driving this
        // animator.
        if (InInputManagerInfluence == false) return;

        TryChangeCrossPart();
    }

    #endregion

    #region Actions

    private bool TryChangeCrossPart()
    {
        switch (CurrentCrossPart)
        {
            // Vertical to horizontal: a switch needs east or west open, the vertical phase inside
            // the centre window, and the input point far enough from the vertical line.
            case CrossPart.Vertical:

                //Not any open tiles
                if ((WestOpen == false) && (EastOpen == false))
                    return false;

                if (IsVerticalReadyToCross() == false) return false;

                // Example: vertical ends at local y -0.25 and 0.25 and input at (0.3, 0.1, 0) give
                // closest point (0, 0.1, 0); the squared distance 0.09 is below the default 0.1,
                // so no switch happens.
                var vCP = ClosestPointOnLine(VerticalLinear.StartObject.transform.position,
                                                   VerticalLinear.EndObject.transform.position,
                                                   UpdatedInputPlaneHit);
                //Do not change crosspart if player is too close to centre
                if (Vector3.SqrMagnitude(vCP - UpdatedInputPlaneHit) > CrossDistanceTresholdSquared)
                {
                    // With both sides open any sideways pull switches. With one side open, the
                    // input point must lie on that side in this tile's local space, where east is
                    // positive x, because the horizontal end point is placed along local right.
                    if ((WestOpen == true) && (EastOpen == true))
                        ChangeCrossPart();
                    else
                    {
                        Vector3 localHitPoint = this.transform.transform.worldToLocalMatrix.MultiplyPoint(UpdatedInputPlaneHit);
                        if ((WestOpen == false) && (EastOpen == true))
                        {
                            if (localHitPoint.x > 0)
                                ChangeCrossPart();
                        }
                        else if ((WestOpen == true) && (EastOpen == false))
                        {
                            if (localHitPoint.x < 0)
                                ChangeCrossPart();
                        }
                    }
                }

                break;

            // Mirrors the vertical case with north and south, testing local y, where north is
            // positive y because the vertical end point is placed along local up.
            case CrossPart.Horizontal:

                //Not any open tiles
                if ((SouthOpen == false) && (NorthOpen == false))
                    return false;

                if (IsHorizontalReadyToCross() == false) return false;

                var hCP = ClosestPointOnLine(HorizontalLinear.StartObject.transform.position,
                                                   HorizontalLinear.EndObject.transform.position,
                                                   UpdatedInputPlaneHit);

                //Do not change crosspart if player is too close to centre
                if (Vector3.SqrMagnitude(hCP - UpdatedInputPlaneHit) > CrossDistanceTresholdSquared)
                {
                    if ((NorthOpen == true) && (SouthOpen == true))
                        ChangeCrossPart();
                    else
                    {
                        Vector3 localHitPoint = this.transform.transform.worldToLocalMatrix.MultiplyPoint(UpdatedInputPlaneHit);
                        if ((NorthOpen == false) && (SouthOpen == true))
                        {
                            if (localHitPoint.y < 0)
                                ChangeCrossPart();
                        }
                        else if ((NorthOpen == true) && (SouthOpen == false))
                        {
                            if (localHitPoint.y > 0)
                                ChangeCrossPart();
                        }
                    }
                }

                break;
        }

        return false;
    }

    /// <summary>
    /// Places the line being entered at the phase that matches the tile centre, so the object does
    /// not jump, then hands the animation to that line.
    /// </summary>
    private void ChangeCrossPart()
    {
        switch (CurrentCrossPart)
        {
            case CrossPart.Vertical:

                // With both sides open the centre is the midpoint. With only east open, the
                // horizontal start point sits at the centre, so phase 0; with only west open, the
                // end point does, so phase 1.
                if ((EastOpen == true) && (WestOpen == true))
                    HorizontalLinear.SetCurrentDistanceByPhase(0.5f);
                else if ((EastOpen == true) && (WestOpen == false))
                    HorizontalLinear.SetCurrentDistanceByPhase(0.0f);
                else if ((EastOpen == false) && (WestOpen == true))
                    HorizontalLinear.SetCurrentDistanceByPhase(1.0f);

                CurrentCrossPart = CrossPart.Horizontal;
                
                // Re-initialising gives the action object to the new line and clears it from the
                // old one; see InitActionAnimation.
                InitActionAnimation(UpdatedInputPlaneHit, AnimatedActionObject);
                
                break;

            case CrossPart.Horizontal:

                // South is the start end and north the end end, so with north closed the centre is
                // phase 1, and with south closed it is phase 0.
                if ((SouthOpen == true) && (NorthOpen == true))
                    VerticalLinear.SetCurrentDistanceByPhase(0.5f);
                else if ((SouthOpen == true) && (NorthOpen == false))
                    VerticalLinear.SetCurrentDistanceByPhase(1.0f);
                else if ((SouthOpen == false) && (NorthOpen == true))
                    VerticalLinear.SetCurrentDistanceByPhase(0.0f);

                CurrentCrossPart = CrossPart.Vertical;

                InitActionAnimation(UpdatedInputPlaneHit, AnimatedActionObject);

                break;
        }
    }

    /// <summary>
    /// True when the vertical phase lies in the part of the line treated as the tile centre; where
    /// that part sits depends on which ends are open.
    /// </summary>
    private bool IsVerticalReadyToCross()
    {
        if ((SouthOpen == false) && (NorthOpen == false))
            return false;

        if ((SouthOpen == true) && (NorthOpen == true))
        {
            // Both ends open: a window of width CentralPart01 centred on 0.5; for example, 0.15
            // gives 0.425 to 0.575.
            if ((VerticalLinear.CurrentPhase <= 0.5f + CentralPart01 / 2.0f) &&
                (VerticalLinear.CurrentPhase >= 0.5f - CentralPart01 / 2.0f))
            {
                return true;
            }
            return false;
        }

        // North closed: the end point is the centre, so the window is the top CentralPart01 of the
        // range; for example, phase 0.85 or more for 0.15.
        if ((SouthOpen == true) && (NorthOpen == false))
        {
            if (VerticalLinear.CurrentPhase >= 1.0f - CentralPart01)
            {
                return true;
            }
            return false;
        }

        // South closed: the start point is the centre, so the phase must be CentralPart01 or less.
        if ((SouthOpen == false) && (NorthOpen == true))
        {
            if (VerticalLinear.CurrentPhase <= CentralPart01)
            {
                return true;
            }
            return false;
        }

        return false;
    }

    /// <summary>
    /// Same test for the horizontal line, where the start point is the west end and the end point
    /// the east end.
    /// </summary>
    private bool IsHorizontalReadyToCross()
    {
        if ((EastOpen == false) && (WestOpen == false))
            return false;

        if ((EastOpen == true) && (WestOpen == true))
        {
            if ((HorizontalLinear.CurrentPhase <= 0.5f + CentralPart01 / 2.0f) &&
                (HorizontalLinear.CurrentPhase >= 0.5f - CentralPart01 / 2.0f))
            {
                return true;
            }
            return false;
        }

        if ((EastOpen == true) && (WestOpen == false))
        {
            if (HorizontalLinear.CurrentPhase <= CentralPart01)
            {
                return true;
            }
            return false;
        }

        if ((EastOpen == false) && (WestOpen == true))
        {
            if (HorizontalLinear.CurrentPhase >= 1.0f - CentralPart01)
            {
                return true;
            }
            return false;
        }


        return false;
    }

    /// <summary>
    /// Creates a start and an end child object for each line and assigns them as that line's
    /// endpoints. It runs from Awake, so changes to the open flags made afterwards do not move
    /// them.
    /// </summary>
    private void Init()
    {
        if (HorizontalLinear != null)
        {
            // Resets the line's origin to the tile origin so both lines cross at the tile centre.
            HorizontalLinear.transform.localPosition = GeneralMath.VECTOR3_ZERO;

            GameObject horizontalStart = new GameObject("HorStart");

            horizontalStart.transform.SetParent(HorizontalLinear.transform);

            // A closed west side multiplies by 0 and puts the start point at the centre; for
            // example, distance 0.25 with west open gives local x -0.25.
            horizontalStart.transform.localPosition = GeneralMath.VECTOR3_RIGHT * -CenterToSideDistance *
                                                      (WestOpen == true ? 1 : 0);

            GameObject horizontalEnd = new GameObject("HorEnd");

            horizontalEnd.transform.SetParent(HorizontalLinear.transform);

            horizontalEnd.transform.localPosition = GeneralMath.VECTOR3_RIGHT * CenterToSideDistance *
                                                    (EastOpen == true ? 1 : 0);

            HorizontalLinear.StartObject = horizontalStart.transform;
            HorizontalLinear.EndObject = horizontalEnd.transform;
        }
        else
        {
            Logging.LogError("Crosstile" + name + " has HorizontalLinear null!", 11);
        }

        if (VerticalLinear != null)
        {
            VerticalLinear.transform.localPosition = GeneralMath.VECTOR3_ZERO;

            GameObject verticalStart = new GameObject("VerStart");

            verticalStart.transform.SetParent(VerticalLinear.transform);

            // The start point is the south end and the end point the north end; each collapses to
            // the centre when its side is closed.
            verticalStart.transform.localPosition = GeneralMath.VECTOR3_UP * -CenterToSideDistance *
                                                    (SouthOpen == true ? 1 : 0);

            GameObject verticalEnd = new GameObject("VerEnd");

            verticalEnd.transform.SetParent(VerticalLinear.transform);

            verticalEnd.transform.localPosition = GeneralMath.VECTOR3_UP * CenterToSideDistance *
                                                  (NorthOpen == true ? 1 : 0);

            VerticalLinear.StartObject = verticalStart.transform;
            VerticalLinear.EndObject = verticalEnd.transform;
        }
        else
        {
            Logging.LogError("Crosstile" + name + " has VerticalLinear null!", 11);
        }
    }

    /// <summary>
    /// Closest point on line to a point.
    /// </summary>
    /// <param name="vA">Line point.</param>
    /// <param name="vB">Line point.</param>
    /// <param name="vPoint">Point to test on line.</param>
    /// <returns> Point on line, closest to vPoint </returns>
    private Vector3 ClosestPointOnLine(Vector3 vA, Vector3 vB, Vector3 vPoint)
    {
        // Projects onto the infinite line through vA and vB rather than the segment, so a point
        // beyond either end still lands on the line's extension. If vA equals vB, the normalized
        // direction is zero and vA comes back.
        var vVector1 = vPoint - vA;
        var vVector2 = (vB - vA).normalized;
        var d = Vector3.Dot(vVector2, vVector1);
        var vVector3 = vVector2 * d;
        var vClosestPoint = vA + vVector3;
        return vClosestPoint;
    }

    /// <summary>
    /// Only the active line moves the object.
    /// </summary>
    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint, from);

        switch (CurrentCrossPart)
        {
            case CrossPart.Horizontal:

                HorizontalLinear.UpdateActionAnimation(newInputPlanePoint, from);

                break;

            case CrossPart.Vertical:

                VerticalLinear.UpdateActionAnimation(newInputPlanePoint, from);

                break;

        }

    }

    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        // The object is kept here and on the active line only. The inactive line's object is set
        // to null below so it cannot move the object too.
        AnimatedActionObject = from;

        base.InitActionAnimation(firstPointOnInputPlane, from);

        switch (CurrentCrossPart)
        {
            case CrossPart.Horizontal:

                HorizontalLinear.AnimatedActionObject = from;
                VerticalLinear.AnimatedActionObject = null;

                HorizontalLinear.InitActionAnimation(firstPointOnInputPlane, from);

                break;

            case CrossPart.Vertical:

                VerticalLinear.AnimatedActionObject = from;
                HorizontalLinear.AnimatedActionObject = null;

                VerticalLinear.InitActionAnimation(firstPointOnInputPlane, from);

                break;
        }
    }

    public override void FinishingActionAnimation(ActionObject from)
    {
        // Cleared before forwarding; the active line still receives the object as the argument.
        AnimatedActionObject = null;

        base.FinishingActionAnimation(from);

        switch (CurrentCrossPart)
        {
            case CrossPart.Horizontal:

                HorizontalLinear.FinishingActionAnimation(from);

                break;

            case CrossPart.Vertical:

                VerticalLinear.FinishingActionAnimation(from);

                break;
        }
    }

    /// <summary>
    /// Reports which open end of the active line the phase is near, with sidePercent as the
    /// fraction of the phase range counted as near an end.
    /// </summary>
    public CrossEdge NearEdge(float sidePercent)
    {
        sidePercent = Mathf.Clamp01(sidePercent);

        switch (CurrentCrossPart)
        {
            case CrossPart.Vertical:

                // Both ends open: each end gets half of sidePercent; for example, 0.2 makes a
                // phase above 0.9 North and below 0.1 South.
                if ((NorthOpen == true) && (SouthOpen == true))
                {
                    if (VerticalLinear.CurrentPhase > 1.0f - sidePercent / 2.0f)
                        return CrossEdge.North;

                    if (VerticalLinear.CurrentPhase < sidePercent / 2.0f)
                        return CrossEdge.South;

                    return CrossEdge.None;
                }

                // One end open: the closed end is the tile centre, so the whole sidePercent goes
                // to the open end; for example, 0.2 with only south open makes a phase below 0.2
                // South.
                if ((NorthOpen == false) && (SouthOpen == true))
                {
                    if (VerticalLinear.CurrentPhase < sidePercent)
                        return CrossEdge.South;
                }
                else if ((NorthOpen == true) && (SouthOpen == false))
                {
                    if (VerticalLinear.CurrentPhase > 1.0f - sidePercent)
                        return CrossEdge.North;
                }
                else if ((NorthOpen == false) && (SouthOpen == false))
                {
                    return CrossEdge.None;
                }

                break;

            case CrossPart.Horizontal:

                if ((WestOpen == true) && (EastOpen == true))
                {
                    if (HorizontalLinear.CurrentPhase > 1.0f - sidePercent / 2.0f)
                        return CrossEdge.East;

                    if (HorizontalLinear.CurrentPhase < sidePercent / 2.0f)
                        return CrossEdge.West;

                    return CrossEdge.None;
                }

                if ((WestOpen == false) && (EastOpen == true))
                {
                    if (HorizontalLinear.CurrentPhase > 1.0f - sidePercent)
                        return CrossEdge.East;
                }
                else if ((WestOpen == true) && (EastOpen == false))
                {
                    if (HorizontalLinear.CurrentPhase < sidePercent)
                        return CrossEdge.West;
                }
                else if ((WestOpen == false) && (EastOpen == false))
                {
                    return CrossEdge.None;
                }

                break;
        }

        return CrossEdge.None;
    }

    /// <summary>
    /// fromEdge is the edge of the neighbouring tile being left, so entry needs the opposite side
    /// of this tile open; for example, leaving a neighbour through its East edge needs WestOpen
    /// here.
    /// </summary>
    public bool CanYouComeHereFromNeighborTileEdge(CrossEdge fromEdge)
    {
        switch (fromEdge)
        {
            case CrossEdge.East:

                if (WestOpen == true)
                    return true;

                break;

            case CrossEdge.West:

                if (EastOpen == true)
                    return true;


                break;

            case CrossEdge.North:

                if (SouthOpen == true)
                    return true;

                break;

            case CrossEdge.South:

                if (NorthOpen == true)
                    return true;


                break;

            case CrossEdge.None:

                return false;

        }

        return false;
    }

    /// <summary>
    /// Sets the active line and its phase directly without re-initialising the animation; the other
    /// line keeps its phase.
    /// </summary>
    public void SetInitState(CrossPart crossPart, float phase)
    {
        CurrentCrossPart = crossPart;

        switch (CurrentCrossPart)
        {
            case CrossPart.Horizontal:

                HorizontalLinear.SetCurrentDistanceByPhase(phase);
                break;

            case CrossPart.Vertical:

                VerticalLinear.SetCurrentDistanceByPhase(phase);
                break;
        }
    }

    #endregion
}
