/*
 * Moves an animated action object along the straight segment between a start and an end transform.
 * It stores the position as a distance clamped to [0, TotalDistance] and exposes it as a phase in
 * [0, 1]. Each AnimatorUpdate either follows the input (projecting the previous and current
 * input-plane hits onto the line), pulls the object towards a snap phase, or lets it coast while
 * inertia reduces its speed. Per-frame steps pass through CheckColisionUpdate and
 * UpdateCurrentDistance, which respect the collision blocks set by EnterCollider, place the object
 * by lerping, and fire movement, start/stop and immediate-trigger events. Ordinary triggers are
 * only checked when the action finishes, and the gizmos draw the segment, snaps and trigger
 * ranges.
 */
using UnityEngine;

public class ActionAnimatorTriggerMovableLinear : ActionAnimatorTriggerMovableSimpleBase 
{
	#region data members
    [SerializeField]
    private AnimatorMovableLinearData _animatorData_MovableLinear;
    public AnimatorMovableLinearData AnimatorData_MovableLinear
    {
        get { return _animatorData_MovableLinear; }
        set { _animatorData_MovableLinear = value; }
    }

    [SerializeField]
    private Transform _startObject;

    [SerializeField]
    private Transform _endObject;

    /// <summary>
    /// When true, AnimatorUpdate recomputes TotalDistance every frame, so moving the start or end
    /// transform at runtime changes the track length.
    /// </summary>
    [SerializeField]
    private bool _StartOrEndDynamic;
    public bool StartOrEndDynamic
    {
        get { return _StartOrEndDynamic; }
        set { _StartOrEndDynamic = value; }
    }

    public Transform StartObject
    {
        get { return _startObject; }
        set { _startObject = value; }
    }

    public Transform EndObject
    {
        get { return _endObject; }
        set { _endObject = value; }
    }

    /// <summary>
    /// Starts at 0.001 and the setter keeps it at least 0.001, so CurrentDistance / TotalDistance
    /// never divides by zero, even when start and end coincide or are missing.
    /// </summary>
    private float _totalDistance = 0.001f;
    
	private float _currentDistance;
	public float CurrentDistance
	{
		get { return _currentDistance; }
		// Keeps the distance on the track: with TotalDistance 2, setting 2.5 gives 2 and setting
		// -0.3 gives 0, so a step past an end is absorbed.
		private set { _currentDistance = Mathf.Clamp (value, 0, TotalDistance); }
	}

    private float _speedOfAcionObject;
	public float SpeedOfActionObject
	{
		get { return _speedOfAcionObject; }
		// Speed never goes negative, so the inertia subtraction in AnimatorUpdate settles at
		// exactly 0, which the coasting branch tests to detect a stop.
		set { _speedOfAcionObject = Mathf.Max (0, value); }
	}

	public float TotalDistance
	{
		get { return _totalDistance; }
		private set { _totalDistance = Mathf.Max (0.001f, value); }
	}

	public override float CurrentPhase
	{
		get 
		{ 
			// Example: CurrentDistance 0.5 on a TotalDistance of 2 gives phase 0.25.
			return Mathf.Clamp01 (CurrentDistance / TotalDistance);
		}
	}

    /// <summary>
    /// Distance along the track of the snap phase currently being approached; set when a snap range
    /// contains the current phase.
    /// </summary>
    private float _snappingDistanceTarget;
    private float SnappingDistanceTarget
    {
        get { return _snappingDistanceTarget; }
        set { _snappingDistanceTarget = value; }
    }

	/// <summary>
	/// +1 means towards EndObject and -1 towards StartObject. It is set by the input and snapping
	/// branches and reused unchanged while coasting. Its initial value is 0, so EnterCollider
	/// ignores a collision until a direction has been chosen.
	/// </summary>
	private float _directionOfMovement;
	public float DirectionOfMovement
	{
		get { return _directionOfMovement; }
		private set { _directionOfMovement = value; }
	}

	private GameObject _hitPointWatcher;
	/// <summary>
	/// Lazily created: the getter calls InitHitPointWatcher whenever the backing field compares
	/// equal to null, which in Unity includes a destroyed GameObject.
	/// </summary>
	private GameObject HitPointWatcher
	{
		get 
		{
			if (_hitPointWatcher == null)
				InitHitPointWatcher ();
			return _hitPointWatcher;
		}
		set { _hitPointWatcher = value; }
	}

    /// <summary>
    /// Set by EnterCollider for the direction the object was moving in. While either flag is set,
    /// CheckColisionUpdate lets through only moves in the opposite direction, and such a move
    /// clears both flags.
    /// </summary>
    private bool InCollisionFromStartToEnd = false;
    private bool InCollisionFromEndToStart = false;

    /// <summary>
    /// Distance recorded before each step while the matching direction is not blocked.
    /// EnterCollider rolls back to it, and snapping uses it as the reachable bound.
    /// </summary>
    private float DistanceBeforeCollisionUpdateFromStartToEnd = 0.0f;
    private float DistanceBeforeCollisionUpdateFromEndToStart = 0.0f;
	#endregion

    #region gizmos
    /// <summary>
    /// Draws the segment in white, the start in green and the end in red, and in play mode the
    /// latest input-plane hit in yellow; snaps and triggers are drawn afterwards.
    /// </summary>
    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        if (StartObject != null && EndObject != null)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawLine(StartObject.position, EndObject.position);
        }

        if (StartObject != null)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(StartObject.position, 0.003f);
        }

        if (EndObject != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(EndObject.position, 0.003f);
        }

        if(Application.isPlaying)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(UpdatedInputPlaneHit, 0.003f);
        }

        OnDrawGizmosSnaps();
        OnDrawGizmosImmediateTriggers();
        OnDrawGizmosOrdinaryTriggers();
    }

    /// <summary>
    /// Each snap gets a sphere at its phase position, plus lines out to Phase+RangePlus and
    /// Phase-RangeMinus. These phases are clamped to [0, 1] so the lines stay on the segment, e.g.
    /// Phase 0.9 with RangePlus 0.2 draws up to the end point.
    /// </summary>
    private void OnDrawGizmosSnaps()
    {
        if (StartObject == null) return;
        if (EndObject == null) return;

        Vector3 hdlStart = StartObject.position;
        Vector3 hdlEnd = EndObject.position;

        for (int i = 0; i < Snaps.Count; i++)
        {
            if (Snaps[i] == null) continue;
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(Vector3.Lerp(hdlStart, hdlEnd, Snaps[i].Phase), 0.01f);

            Gizmos.color = Color.blue;
            float plusPhase = Mathf.Clamp01(Snaps[i].Phase + Snaps[i].RangePlus);
            Gizmos.DrawLine(Vector3.Lerp(hdlStart, hdlEnd, Snaps[i].Phase), Vector3.Lerp(hdlStart, hdlEnd, plusPhase));

            float minusPhase = Mathf.Clamp01(Snaps[i].Phase - Snaps[i].RangeMinus);
            Gizmos.DrawLine(Vector3.Lerp(hdlStart, hdlEnd, Snaps[i].Phase), Vector3.Lerp(hdlStart, hdlEnd, minusPhase));
        }

    }

    private void OnDrawGizmosImmediateTriggers()
    {
        if (StartObject == null) return;
        if (EndObject == null) return;

        Vector3 hdlStart = StartObject.position;
        Vector3 hdlEnd = EndObject.transform.position;

        Vector3 hdlDirection = StartObject.position - EndObject.position;
        // Offsets the markers sideways, perpendicular to the segment and to up, by 0.01 so they do
        // not sit on the snap markers; a vertical segment gives a zero cross product and hence no
        // offset.
        Vector3 hdlDisplacementForTriggers = Vector3.Cross(hdlDirection, GeneralMath.VECTOR3_UP).normalized * 0.01f;

        for (int i = 0; i < ImmediateTriggers.Count; i++)
        {
            if (ImmediateTriggers[i] == null) continue;
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(Vector3.Lerp(hdlStart, hdlEnd, ImmediateTriggers[i].Phase) + hdlDisplacementForTriggers, 0.003f);

            Gizmos.color = Color.red;
            float plusPhase = Mathf.Clamp01(ImmediateTriggers[i].Phase + ImmediateTriggers[i].RangePlus);
            Gizmos.DrawLine(Vector3.Lerp(hdlStart, hdlEnd, ImmediateTriggers[i].Phase) + hdlDisplacementForTriggers, 
                Vector3.Lerp(hdlStart, hdlEnd, plusPhase) + hdlDisplacementForTriggers);

            float minusPhase = Mathf.Clamp01(ImmediateTriggers[i].Phase - ImmediateTriggers[i].RangeMinus);
            Gizmos.DrawLine(Vector3.Lerp(hdlStart, hdlEnd, ImmediateTriggers[i].Phase) + hdlDisplacementForTriggers, 
                Vector3.Lerp(hdlStart, hdlEnd, minusPhase) + hdlDisplacementForTriggers);
        }
    }

    private void OnDrawGizmosOrdinaryTriggers()
    {
        if (StartObject == null) return;
        if (EndObject == null) return;

        Vector3 hdlStart = StartObject.position;
        Vector3 hdlEnd = EndObject.position;

        Vector3 hdlDirection = StartObject.position - EndObject.position;
        // Ordinary triggers use a smaller 0.003 sideways offset, keeping them apart from the
        // 0.01-offset immediate triggers.
        Vector3 hdlDisplacementForTriggers = Vector3.Cross(hdlDirection, GeneralMath.VECTOR3_UP).normalized * 0.003f;

        for (int i = 0; i < OrdinaryTriggers.Count; i++)
        {
            if (OrdinaryTriggers[i] == null) continue;
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(Vector3.Lerp(hdlStart, hdlEnd, OrdinaryTriggers[i].Phase) + hdlDisplacementForTriggers, 0.003f);

            Gizmos.color = Color.yellow;
            float plusPhase = Mathf.Clamp01(OrdinaryTriggers[i].Phase + OrdinaryTriggers[i].RangePlus);
            Gizmos.DrawLine(Vector3.Lerp(hdlStart, hdlEnd, OrdinaryTriggers[i].Phase) + hdlDisplacementForTriggers,
                Vector3.Lerp(hdlStart, hdlEnd, plusPhase) + hdlDisplacementForTriggers);

            float minusPhase = Mathf.Clamp01(OrdinaryTriggers[i].Phase - OrdinaryTriggers[i].RangeMinus);
            Gizmos.DrawLine(Vector3.Lerp(hdlStart, hdlEnd, OrdinaryTriggers[i].Phase) + hdlDisplacementForTriggers,
                Vector3.Lerp(hdlStart, hdlEnd, minusPhase) + hdlDisplacementForTriggers);
        }
    }
    #endregion

	#region public methods
	/// <summary>
	/// Warns separately for each missing endpoint; UpdateTotalDistance then does nothing and
	/// TotalDistance keeps its 0.001 floor.
	/// </summary>
	public override void Start ()
	{
		base.Start ();

        if (StartObject == null) Logging.LogWarning("LinConstStart on: " + this.name + " is null!", 11);
        if (EndObject == null) Logging.LogWarning("LinConstEnd on: " + this.name + " is null!", 11);

        UpdateTotalDistance();
	}

    /// <summary>
    /// Measures the straight-line distance between the endpoints; it is skipped when either is
    /// missing, so the previous length is kept.
    /// </summary>
    public void UpdateTotalDistance()
    {
        if (EndObject == null) return;
        if (StartObject == null) return;

        TotalDistance = Vector3.Distance(StartObject.position, EndObject.position);
    }

	public override void AnimatorUpdate ()
	{
		base.AnimatorUpdate ();

        if (AnimatedActionObject == null) return;
        if (EndObject == null) return;
        if (StartObject == null) return;

        if(StartOrEndDynamic)
            UpdateTotalDistance();

        // Input-driven branch: the object follows the input point along the line.
        if(InInputManagerInfluence)
        {
            // Both hits are projected onto the start–end line, so the distance between the
            // projections is how far the input lies from the object along the track.
            Vector3 hdlActualClosestPoint = HelperFunctions.ClosestPointOnLine(StartObject.position, EndObject.position, ActualActionObjectHit);
            Vector3 hdlUpdatedClosestPoint = HelperFunctions.ClosestPointOnLine(StartObject.position, EndObject.position, UpdatedInputPlaneHit);

            float hdlShortestDistanceToPointInLine = Vector3.Distance(hdlActualClosestPoint, hdlUpdatedClosestPoint);

            // A gap below MinimalMovement (0.01 without data) counts as no movement. It stops the
            // object once, zeroing speed, checking immediate triggers and firing the stopped
            // event, and then skips moving.
            if (hdlShortestDistanceToPointInLine < (AnimatorData_MovableSimple == null ? 0.01f : AnimatorData_MovableSimple.MinimalMovement))
            {
                if(ActionObjectMoving)
                {
                    ActionObjectMoving = false;
                    SpeedOfActionObject = 0.0f;
                    CheckImmediateTriggers();

                    FireEventActionObjectStoppedMoving();
                }
                return;
            }

            // The watcher sits at the object's projected point and looks at a point far beyond
            // EndObject along the line, so its local +z axis points from start to end. A positive
            // local z for the updated point therefore means the input is ahead towards the end.
            HitPointWatcher.transform.position = hdlActualClosestPoint;
            HitPointWatcher.transform.LookAt(StartObject.position + (EndObject.position - StartObject.position) * 10.0f, AnimatedActionObject.transform.up);

            Vector3 hdlLocalTruePoint = HitPointWatcher.transform.InverseTransformPoint(hdlUpdatedClosestPoint);

            DirectionOfMovement = (hdlLocalTruePoint.z > 0.0f) ? 1 : -1;

            // Speed comes from the Speed curve evaluated at the gap, so the farther the input is
            // from the object, the faster it can move, depending on the curve.
            SpeedOfActionObject = AnimatorData_MovableSimple == null ? 0.0f : AnimatorData_MovableSimple.Speed.Evaluate(hdlShortestDistanceToPointInLine);

            float hdlDistanceToMove = Time.deltaTime *  SpeedOfActionObject * DirectionOfMovement;

            // Caps the step at the gap so the object never overshoots the input. Example: speed 3
            // and deltaTime 0.02 give 0.06, which exceeds a gap of 0.05, so it moves 0.05.
            if(Mathf.Abs(hdlDistanceToMove) > hdlShortestDistanceToPointInLine)
            {
                CheckColisionUpdate(hdlShortestDistanceToPointInLine * DirectionOfMovement);
            }
            else
            {
                CheckColisionUpdate(hdlDistanceToMove);
            }
        }
        else
        {
            // Snap search: the first snap whose range contains the current phase wins, and its
            // phase becomes the target distance.
            for (int i = 0; i < Snaps.Count; i++)
            {
                if (PhaseInfo.IsInPhaseRange(CurrentPhase, Snaps[i]))
                {
                    if (!Snapping)
                        FireAnimatorSnapStartEvent();

                    Snapping = true;
                    SnappingDistanceTarget = GetDistanceFromPhase(Snaps[i].Phase);
                    break;
                }
            }

            if(!Snapping)
            {
                // Coasting: speed falls by the Inertia curve value at ElapsedTimeFromFinishing
                // times deltaTime, and the setter stops it at 0.
                if(!InCollisionFromStartToEnd && !InCollisionFromEndToStart)
                {
                    SpeedOfActionObject -= (AnimatorData_MovableSimple == null ? 0.0f : AnimatorData_MovableSimple.Inertia.Evaluate(ElapsedTimeFromFinishing) * Time.deltaTime);

                    if (SpeedOfActionObject != 0.0f)
                    {
                        CheckColisionUpdate(Time.deltaTime * SpeedOfActionObject * DirectionOfMovement);
                    }
                    else
                    {
                        if(ActionObjectMoving)
                        {
                            ActionObjectMoving = false;
                            CheckImmediateTriggers();

                            FireEventActionObjectStoppedMoving();
                        }
                    }
                }
                else
                {
                    // While blocked by a collision, coasting is cancelled outright instead of
                    // pushing into the obstacle.
                    SpeedOfActionObject = 0.0f;

                    if (ActionObjectMoving)
                    {
                        ActionObjectMoving = false;
                        CheckImmediateTriggers();

                        FireEventActionObjectStoppedMoving();
                    }
                }
            }
            else
            {
                // Heads towards the snap target from whichever side the object is on.
                if (CurrentDistance < SnappingDistanceTarget)
                    DirectionOfMovement = 1.0f;
                else
                    DirectionOfMovement = -1.0f;

                // The target is clamped into the reachable range: a block towards the start raises
                // the lower bound, and a block towards the end lowers the upper bound, to the
                // recorded distances. Example: current 0.4, target 0.8, blocked towards the end at
                // 0.5, giving a gap of 0.1.
                float hdlShortestDistanceToPointInLine = Mathf.Abs(CurrentDistance - Mathf.Clamp(SnappingDistanceTarget,
                    InCollisionFromEndToStart ? DistanceBeforeCollisionUpdateFromEndToStart : 0.0f , 
                    InCollisionFromStartToEnd ? DistanceBeforeCollisionUpdateFromStartToEnd : TotalDistance));

                // Without data the threshold is 0, and since the gap is never negative, this
                // finish branch is never taken. The snap-end event fires only once per snap,
                // guarded by SnapEndEventCalled.
                if (hdlShortestDistanceToPointInLine < (AnimatorData_MovableSimple == null ? 0.0f : AnimatorData_MovableSimple.MinimalSnappingMovement))
                {
                    SpeedOfActionObject = 0.0f;
                    if (!SnapEndEventCalled)
                    {
                        FireAnimatorSnapEndEvent(false);

                        SnapEndEventCalled = true;
                    }

                    if (ActionObjectMoving)
                    {
                        ActionObjectMoving = false;
                        CheckImmediateTriggers();

                        FireEventActionObjectStoppedMoving();
                    }
                    return;
                }

                // Snap speed comes from the SnapSpeed curve evaluated at the remaining gap.
                SpeedOfActionObject = AnimatorData_MovableSimple == null ? 0.0f : AnimatorData_MovableSimple.SnapSpeed.Evaluate(hdlShortestDistanceToPointInLine);

                CheckColisionUpdate(Time.deltaTime * SpeedOfActionObject * DirectionOfMovement);
            }
        }
    }

    /// <summary>
    /// Decides whether a step is allowed from DirectionOfMovement, not from the sign of
    /// distanceToTravel. A move away from a blocked side is applied and clears both blocks; a move
    /// towards the blocked side is dropped.
    /// </summary>
    private void CheckColisionUpdate(float distanceToTravel)
    {
            if (InCollisionFromStartToEnd || InCollisionFromEndToStart)
            {
                if (InCollisionFromStartToEnd && DirectionOfMovement == -1.0f)
                {
                    UpdateCurrentDistance(distanceToTravel);
                    ResetCollisions();
                }
                else if (InCollisionFromEndToStart && DirectionOfMovement == 1.0f)
                {
                    UpdateCurrentDistance(distanceToTravel);
                    ResetCollisions();
                }
            }
            else
            {
                UpdateCurrentDistance(distanceToTravel);
            }
    }

    private void UpdateCurrentDistance(float deltaDistance)
    {
        // Rollback points are refreshed only for directions not currently blocked, so a blocked
        // side keeps the distance it had before the collision.
        if (!InCollisionFromStartToEnd)
            DistanceBeforeCollisionUpdateFromStartToEnd = CurrentDistance;

        if (!InCollisionFromEndToStart)
            DistanceBeforeCollisionUpdateFromEndToStart = CurrentDistance;

        // A nonzero AcceptedDirectionParam restricts motion to one direction: steps whose sign
        // differs are discarded before any event fires.
        float accpetedDirectionParam = HelperFunctions.MySign(AnimatorData_MovableSimple == null ? 0.0f : AnimatorData_MovableSimple.AcceptedDirectionParam);

        if (accpetedDirectionParam != 0.0f)
        {
            if (HelperFunctions.MySign(deltaDistance) != accpetedDirectionParam)
                return;
        }

        float tmpDistanceBeforeUpdate = CurrentDistance;

        if (Snapping)
        {
            // Detects whether this step would pass the target, e.g. current 0.7, target 0.75,
            // delta 0.1 gives 0.8, which passes it.
            bool hdlTargetReached = false;
            if (CurrentDistance < SnappingDistanceTarget)
            {
                if (CurrentDistance + deltaDistance > SnappingDistanceTarget)
                    hdlTargetReached = true;
            }
            else
            {
                if (CurrentDistance + deltaDistance < SnappingDistanceTarget)
                    hdlTargetReached = true;
            }

            if (hdlTargetReached)
            {
                if (!ActionObjectMoving)
                {
                    ActionObjectMoving = true;

                    FireEventActionObjectStartedMoving();
                }

                // Lands exactly on the target and zeroes speed. The started event (if the object
                // was idle) and the stopped event can both fire within this one step.
                CurrentDistance = SnappingDistanceTarget;
                AnimatedActionObject.transform.position = Vector3.Lerp(StartObject.position, EndObject.position, CurrentDistance / TotalDistance);
                SpeedOfActionObject = 0.0f;

                if (ActionObjectMoving)
                {
                    ActionObjectMoving = false;

                    FireEventActionObjectStoppedMoving();
                }
            }
            else
            {
                float hdlNewDistance = CurrentDistance + deltaDistance;

                // A snapping step is applied only if it brings the object closer to the target; a
                // step away is ignored.
                if (Mathf.Abs(hdlNewDistance - SnappingDistanceTarget) < Mathf.Abs(CurrentDistance - SnappingDistanceTarget))
                {
                    CurrentDistance += deltaDistance;
                    AnimatedActionObject.transform.position = Vector3.Lerp(StartObject.position, EndObject.position, CurrentDistance / TotalDistance);

                    if (!ActionObjectMoving)
                    {
                        ActionObjectMoving = true;

                        FireEventActionObjectStartedMoving();
                    }
                }
            }
        }
        else
        {
            float hdlDistanceBeforeUpdate = CurrentDistance;
            CurrentDistance += deltaDistance;
            // The distance setter may absorb the step at an end of the track; an unchanged
            // distance is treated as a stop.
            if (hdlDistanceBeforeUpdate != CurrentDistance)
            {
                AnimatedActionObject.transform.position = Vector3.Lerp(StartObject.position, EndObject.position, CurrentDistance / TotalDistance);

                if (!ActionObjectMoving)
                {
                    ActionObjectMoving = true;

                    FireEventActionObjectStartedMoving();
                }
            }
            else
            {
                if (ActionObjectMoving)
                {
                    ActionObjectMoving = false;

                    FireEventActionObjectStoppedMoving();
                }
            }
        }



        // Reports the change actually applied after clamping or snapping, which can be 0 or
        // smaller than the requested step.
        float hdlFinalDistanceDeltaForEvents = CurrentDistance - tmpDistanceBeforeUpdate;

        FireAnimatorMovementDeltaEvent(hdlFinalDistanceDeltaForEvents);

        CheckImmediateTriggers();
    }

    /// <summary>
    /// No clamping here; e.g. phase 0.25 on a track of 2 gives 0.5, and the CurrentDistance setter
    /// clamps if it is assigned.
    /// </summary>
    private float GetDistanceFromPhase(float phase)
    {
        return TotalDistance * phase;
    }

    /// <summary>
    /// Ordinary triggers are checked only at this point, when the action finishes, unlike immediate
    /// triggers.
    /// </summary>
    public override void FinishingActionAnimation(ActionObject from)
    {
        base.FinishingActionAnimation(from);

        CheckOrdinaryTriggers();
    }

    /// <summary>
    /// Returns true when the current phase lies in a snap range, checked in list order. inFinish
    /// uses the same clamped-gap test as the snapping branch of AnimatorUpdate, against
    /// MinimalSnappingMovement.
    /// </summary>
    public bool IsAboveSnappingPosition(out bool inFinish)
    {
        inFinish = false;

        for (int i = 0; i < Snaps.Count; i++)
        {
            if (PhaseInfo.IsInPhaseRange(CurrentPhase, Snaps[i]))
            {
                float targetForSnapPosition = GetDistanceFromPhase(Snaps[i].Phase);
                float hdlShortestDistanceToPointInLine = Mathf.Abs(CurrentDistance - Mathf.Clamp(targetForSnapPosition,
                    InCollisionFromEndToStart ? DistanceBeforeCollisionUpdateFromEndToStart : 0.0f,
                    InCollisionFromStartToEnd ? DistanceBeforeCollisionUpdateFromStartToEnd : TotalDistance));

                if (hdlShortestDistanceToPointInLine < (AnimatorData_MovableSimple == null ? 0.0f : AnimatorData_MovableSimple.MinimalSnappingMovement))
                {
                    inFinish = true;
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// While OrdinaryTriggerSent is false, fires one event for every ordinary trigger range
    /// containing the current phase, so overlapping ranges fire several events.
    /// </summary>
    private void CheckOrdinaryTriggers()
    {
        if (!OrdinaryTriggerSent)
        {
            for (int i = 0; i < OrdinaryTriggers.Count; i++)
            {
                if (PhaseInfo.IsInPhaseRange(CurrentPhase, OrdinaryTriggers[i]))
                {
                    FireEventOrdinaryTriggerEvent();
                }
            }
        }
    }

    /// <summary>
    /// Has no once-guard: each call fires one event per immediate trigger range containing the
    /// current phase, and it is called after every applied step and on stops.
    /// </summary>
    private void CheckImmediateTriggers()
    {
        for (int i = 0; i < ImmediateTriggers.Count; i++)
        {
            if (PhaseInfo.IsInPhaseRange(CurrentPhase, ImmediateTriggers[i]))
            {
                FireEventImmediateTriggerEvent();
            }
        }
    }

    /// <summary>
    /// TotalDistance is updated first so that InitPhase converts to a matching distance. Example:
    /// InitPhase 0.5 on a track of 2 gives 1.
    /// </summary>
    public override void TrueInitAnimator()
    {
        UpdateTotalDistance();
		
        CurrentDistance = InitPhase * TotalDistance;
        Snapping = InitSnappingValue;
        SnapEndEventCalled = InitSnapEndEventCalled;

        if (InitObjectPositionOnStartUp && AnimatedActionObject != null)
            AnimatedActionObject.transform.position = Vector3.Lerp(StartObject.transform.position, EndObject.transform.position, InitPhase);

        base.TrueInitAnimator();

    }

    /// <summary>
    /// A new interaction cancels an unfinished snap, firing the snap end with true, and clears the
    /// snap flags. Collision blocks are kept only when the same action object starts again.
    /// </summary>
    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        base.InitActionAnimation(firstPointOnInputPlane, from);

        if (Snapping && !SnapEndEventCalled)
        {
            FireAnimatorSnapEndEvent(true);
        }

        Snapping = false;
        SnapEndEventCalled = false;

        if (!from.Equals(AfterInitAnimatedActionObject))
            ResetCollisions();
    }
	#endregion


    #region utility methods
    /// <summary>
    /// Creates a child GameObject of this transform, positioned at this transform's position,
    /// reused by the input branch of AnimatorUpdate.
    /// </summary>
    private void InitHitPointWatcher()
    {
        if (_hitPointWatcher == null)
        {
            HitPointWatcher = new GameObject("SYS_HitPointWatcher");
        }

        HitPointWatcher.transform.position = this.transform.position;
        HitPointWatcher.transform.SetParent(this.transform);
    }

    /// <summary>
    /// Sets only the clamped distance: the object is not moved and no events fire until the next
    /// placement.
    /// </summary>
    public void SetCurrentDistanceByPhase(float phase)
    {
		CurrentDistance = GetDistanceFromPhase (phase);
    }
    #endregion

    #region collision function updates
    /// <summary>
    /// Acts only while moving. It marks the current direction as blocked, rolls the distance back
    /// to the value recorded before the last step, and re-places the object; with
    /// DirectionOfMovement 0 nothing changes.
    /// </summary>
    public override void EnterCollider(ActionObject fromActionObject, Collider other)
    {
        base.EnterCollider(fromActionObject, other);

        if (!ActionObjectMoving) return;

        if (DirectionOfMovement == 1.0f)
        {
            InCollisionFromStartToEnd = true;

            CurrentDistance = DistanceBeforeCollisionUpdateFromStartToEnd;
            AnimatedActionObject.transform.position = Vector3.Lerp(StartObject.position, EndObject.position, CurrentDistance / TotalDistance);
        }
        else if (DirectionOfMovement == -1.0f)
        {
            InCollisionFromEndToStart = true;

            CurrentDistance = DistanceBeforeCollisionUpdateFromEndToStart;
            AnimatedActionObject.transform.position = Vector3.Lerp(StartObject.position, EndObject.position, CurrentDistance / TotalDistance);
        }
    }

    public override void ResetCollisions()
    {
        base.ResetCollisions();

        InCollisionFromStartToEnd = false;
        InCollisionFromEndToStart = false;
    }

    public bool IsInAnyCollision()
    {
        return this.InCollisionFromStartToEnd || this.InCollisionFromEndToStart;
    }
    #endregion
}
