/*
 * Rotates a pivot transform about one axis between a start and an end angle, driven by drag input,
 * snapping, inertia and collisions. Each frame AnimatorUpdate takes one of two paths. While input
 * acts on it, it turns the input hit into a step and a speed from a curve, in either a 2D line
 * mode or a 3D angle-around-pivot mode. Otherwise it steers toward a snap phase or lets the speed
 * decay. Every step goes through CheckColisionUpdate and then UpdateCurrentAngle, which writes
 * CurrentAngle, rotates the pivot relative to the rotation captured in Awake, and fires the
 * movement, start/stop and trigger events. EnterCollider rolls the angle back and blocks that
 * direction until ResetCollisions.
 */
using UnityEngine;

/// <summary>
/// ActionAnimator specifically for the rotational movement.
/// </summary>
public class ActionAnimatorTriggerMovableAngular : ActionAnimatorTriggerMovableSimpleBase
{
	[SerializeField]
	private AnimatorMovableAngularData _animatorData_MovableAngular;
	/// <summary>
	/// Lower bound of the rotation in degrees; the StartAngle setter keeps it at or below zero, but
	/// a value set in the inspector is not clamped.
	/// </summary>
	[SerializeField]
	private float _startAngle = 0.0f;
	[SerializeField]
	private float _endAngle = 30.0f;
	[SerializeField]
	private bool _looped = false;
	/// <summary>
	/// Transform that is actually rotated; AnimatorUpdate and TrueInitAnimator do nothing to it
	/// while it is null.
	/// </summary>
	[SerializeField]
	private Transform _animationPivot;
	/// <summary>
	/// Selects the rotation axis: the pivot's own axis when measuring input in 3D mode, and the
	/// matching axis constant when building the local rotation.
	/// </summary>
	[SerializeField]
	private AngularUpTypeEnum _upType;
	[SerializeField]
	private bool _enableMovement2D = false;

	/// <summary>
	/// Magnitude only; the setter floors it at zero, and the sign of each step comes from
	/// _directionOfMovement.
	/// </summary>
	private float _angularSpeedOfAcionObject = 0;
	private float _currentAngle = 0;
	private Quaternion _startingPivotLocalRotation = Quaternion.identity;
	/// <summary>
	/// Step sign, normally 1 or -1; CheckColisionUpdate and EnterCollider compare it with exactly
	/// those two values.
	/// </summary>
	private float _directionOfMovement = 0;
	private float _snappingAngleTarget = 0;
	/// <summary>
	/// Input hit projected onto the plane's horizontal or vertical line in 2D mode, kept so the
	/// gizmos can draw it.
	/// </summary>
	private Vector3 _pointOnLine;
	/// <summary>
	/// Set by EnterCollider for the direction that hit a collider and cleared by ResetCollisions;
	/// while set, only steps going the other way are let through.
	/// </summary>
	private bool InCollisionFromStartToEnd;
	private bool InCollisionFromEndToStart;
	/// <summary>
	/// Angle saved at the start of each UpdateCurrentAngle while the matching flag is clear;
	/// EnterCollider restores it, and snapping clamps its target to it.
	/// </summary>
	private float DistanceBeforeCollisionUpdateFromStartToEnd;
	private float DistanceBeforeCollisionUpdateFromEndToStart;

	#region Properties
	public AnimatorMovableAngularData AnimatorData_MovableAngular
	{
		get { return _animatorData_MovableAngular; }
		set { _animatorData_MovableAngular = value; }
	}

	public bool EnableMovement2D
	{
		get { return _enableMovement2D; }
		set { _enableMovement2D = value; }
	}

	public AngularUpTypeEnum UpType
	{
		get { return _upType; }
		set { _upType = value; }
	}

	public bool Looped
	{
		get { return _looped; }
		set { _looped = value; }
	}

	public float StartAngle
	{
		get { return _startAngle; }
		// Positive values are stored as 0, e.g. setting 15 gives a start angle of 0.
		set { _startAngle = Mathf.Min (value, 0.0f); }
	}
		
	public float EndAngle
	{
		get { return _endAngle; }
		set { _endAngle = Mathf.Max (value, 0.0f); }
	}

	public Transform AnimationPivot
	{
		get { return _animationPivot; }
		set { _animationPivot = value; }
	}

	public float CurrentAngle
	{
		get { return _currentAngle; }
		private set
		{
			float newCurrentAngle;

			// When looped, an overshoot re-enters from the opposite bound by the excess. With
			// -30..30, a value of 35 becomes -25 and -40 becomes 20. An excess larger than the
			// range is still clamped to a bound, e.g. 100 gives 30.
			if (Looped)
			{
				if (value < StartAngle)
				{
					newCurrentAngle = Mathf.Clamp (EndAngle - (StartAngle - value), StartAngle, EndAngle);
				}
				else if (value > EndAngle)
				{
					newCurrentAngle = Mathf.Clamp (StartAngle + (value - EndAngle), StartAngle, EndAngle);
				}
				else
				{
					newCurrentAngle = Mathf.Clamp (value, StartAngle, EndAngle);
				}
			}
			else
			{
				newCurrentAngle = Mathf.Clamp (value, StartAngle, EndAngle);
			}

			_currentAngle = Mathf.Clamp (newCurrentAngle, StartAngle, EndAngle);
		}
	}

	public float AngularSpeedOfActionObject
	{
		get { return _angularSpeedOfAcionObject; }
		// Negative values become 0, so subtracting inertia stops the rotation instead of reversing
		// it.
		private set { _angularSpeedOfAcionObject = Mathf.Max (0, value); }
	}

	public Quaternion StartingPivotLocalRotation
	{
		get { return _startingPivotLocalRotation; }
		private set { _startingPivotLocalRotation = value; }
	}

	public float TotalAngle
	{
		get { return (EndAngle - StartAngle); }
	}

	public override float CurrentPhase
	{
		get 
		{
			// Fraction of the range already covered, e.g. range -30..30 at angle 0 gives 30 / 60 =
			// 0.5; a zero range returns 0 to avoid dividing by zero.
			float totalAngle = TotalAngle;

			if (TotalAngle == 0)
				return 0;

			float thisTimeAngle = -StartAngle + CurrentAngle; 

			return Mathf.Clamp01 (thisTimeAngle / totalAngle);
		}
	}

	private float SnappingAngleTarget
	{
		get { return _snappingAngleTarget; }
		set { _snappingAngleTarget = value; }
	}

	private float DirectionOfMovement
	{
		get { return _directionOfMovement; }
		set { _directionOfMovement = value; }
	}

	private GameObject _hitPointWatcher;
	private GameObject HitPointWatcher
	{
		// Created on first read if it has been destroyed or not yet made.
		get 
		{
			if (_hitPointWatcher == null)
			{
				InitHitPointWatcher ();
			}
			return _hitPointWatcher;
		}
		set { _hitPointWatcher = value; }
	}
	#endregion

	public override void OnDrawGizmos ()
	{
		base.OnDrawGizmos ();

		// Markers are only drawn in play mode, where the hit points have been computed.
		if (Application.isPlaying)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere (UpdatedInputPlaneHit, 0.01f);

			if (EnableMovement2D)
			{
				Gizmos.color = Color.red;
				Gizmos.DrawWireSphere (UpdatedInputPlaneHit, 0.01f);

				Gizmos.color = Color.magenta;
				Gizmos.DrawWireSphere (_pointOnLine, 0.01f);

				Gizmos.color = Color.yellow;
				Gizmos.DrawWireSphere (AnimatedActionObject.DefinedInputPlane.ActionHitPoint.transform.position, 0.01f);
			}
			else
			{
				Gizmos.color = Color.red;
				Gizmos.DrawWireSphere (UpdatedInputPlaneHit, 0.01f);

				Gizmos.color = Color.black;			
				Gizmos.DrawWireSphere (ActualActionObjectHit, 0.01f);
			}
		}
	}

	public override void Awake ()
	{
		base.Awake ();

		// The rotation captured here is the zero-angle reference; every later rotation is this
		// rotation times an angle-axis offset of CurrentAngle.
		if (AnimationPivot != null)
		{
			StartingPivotLocalRotation = AnimationPivot.localRotation; 
		}
	}

	public override void Start ()
	{
		base.Start ();

		InitHitPointWatcher ();
	}

	public override void AnimatorUpdate ()
	{
		base.AnimatorUpdate ();

		if (AnimatedActionObject == null)
			return;
		
		if (AnimationPivot == null)
			return;
		
		// Dragging moves the object from the input; without input it snaps or coasts.
		if (InInputManagerInfluence)
		{
			#region 2D movement
			if (EnableMovement2D)
			{
				if (AnimatedActionObject == null)
					return;
				
				if (AnimatedActionObject.DefinedInputPlane == null)
					return;

				// 2D mode only runs on an input plane that is parallel to the view.
				if (!AnimatedActionObject.DefinedInputPlane.ParallelToView)
					return;

				// converting to the local space of the tilted plane
				Matrix4x4 worldToLocalMatrix = AnimatedActionObject.DefinedInputPlane.transform.worldToLocalMatrix;
				Vector3 localSpaceOriginalClickPoint = worldToLocalMatrix.MultiplyPoint (AnimatedActionObject.DefinedInputPlane.ActionHitPoint.transform.position);

				// Null data falls back to horizontal. Horizontal projects onto the plane's right
				// axis and vertical onto its forward axis.
				switch ((Movement2DTypeEnum)(AnimatorData_MovableAngular == null ? Movement2DTypeEnum.Horizontal : AnimatorData_MovableAngular.Mov2D_MovementType))
				{
				case Movement2DTypeEnum.Horizontal:
					_pointOnLine = HelperFunctions.ClosestPointOnLine (AnimatedActionObject.DefinedInputPlane.transform.position, AnimatedActionObject.DefinedInputPlane.transform.position + AnimatedActionObject.DefinedInputPlane.transform.right, UpdatedInputPlaneHit);
					break;
				case Movement2DTypeEnum.Vertical:
					_pointOnLine = HelperFunctions.ClosestPointOnLine (AnimatedActionObject.DefinedInputPlane.transform.position, AnimatedActionObject.DefinedInputPlane.transform.position + AnimatedActionObject.DefinedInputPlane.transform.forward, UpdatedInputPlaneHit);
					break;
				}

				// converting to the local space of the tilted plane
				Vector3 localSpaceProjectedPoint = worldToLocalMatrix.MultiplyPoint (_pointOnLine);

				// check the distance from the actual point
				float localDistFromActualPoint = Vector3.Distance (localSpaceOriginalClickPoint, localSpaceProjectedPoint);

				// if its smaller or the same as the specified minimum, we won't move anything
				if (localDistFromActualPoint < (AnimatorData_MovableAngular == null ? 0.1f : AnimatorData_MovableAngular.Mov2D_MinimalMovement))
				{
					// Below the threshold a moving object is stopped, its speed is zeroed and
					// immediate triggers are checked once.
					if (ActionObjectMoving)
					{
						ActionObjectMoving = false;
						AngularSpeedOfActionObject = 0;
						CheckImmediateTriggers ();

						FireEventActionObjectStoppedMoving ();
					}

					return;
				}

				// measuring the local position of the hit point in a coordinate space of the tilted plane
				// and this position is transfered into the scene space
				Matrix4x4 worldToLocalMatrix2 = AnimatedActionObject.DefinedInputPlane.ActionHitPoint.transform.worldToLocalMatrix;
				Vector3 localSpaceProjectedPoint2 = worldToLocalMatrix2.MultiplyPoint (_pointOnLine);

				// the frame is moving to one direction or to another
				switch ((Movement2DTypeEnum)(AnimatorData_MovableAngular == null ? Movement2DTypeEnum.Horizontal : AnimatorData_MovableAngular.Mov2D_MovementType))
				{
				case Movement2DTypeEnum.Horizontal:
					DirectionOfMovement = localSpaceProjectedPoint2.x > 0 ? -1 : 1;
					break;
				case Movement2DTypeEnum.Vertical:
					DirectionOfMovement = localSpaceProjectedPoint2.z > 0 ? -1 : 1;
					break;
				}

				// invert the direction if requested
				if (AnimatorData_MovableAngular != null && AnimatorData_MovableAngular.Mov2D_InvertMovement)
					DirectionOfMovement *= -1;
				
				// calculating the speed according to the existing distance - getting it from the speed curve
				AngularSpeedOfActionObject = AnimatorData_MovableSimple == null ? 0 : AnimatorData_MovableSimple.Speed.Evaluate (localDistFromActualPoint);

				// Here the speed comes from the speed curve evaluated at the plane distance, and
				// unlike the 3D path the step is not capped by that distance.
				CheckColisionUpdate (Time.deltaTime * AngularSpeedOfActionObject * DirectionOfMovement);

				// The marker chases the projected point by at most Mov2D_LineDeltaMax per frame
				// (0.1 without data), so the distance, and with it the speed, shrinks as it
				// catches up.
				AnimatedActionObject.DefinedInputPlane.ActionHitPoint.transform.position =
					Vector3.MoveTowards (AnimatedActionObject.DefinedInputPlane.ActionHitPoint.transform.position,
						_pointOnLine,
						AnimatorData_MovableAngular == null ? 0.1f : AnimatorData_MovableAngular.Mov2D_LineDeltaMax);
			}
			#endregion
			#region 3D movement
			else
			{
				// Measured with the pivot's world-space axis so the input can be projected onto
				// the rotation plane.
				Vector3 upVector = AnimationPivot.up;
				switch (UpType)
				{
				case AngularUpTypeEnum.UpIs_Y:
					upVector = AnimationPivot.up;
					break;
				case AngularUpTypeEnum.UpIs_X:
					upVector = AnimationPivot.right;
					break;
				case AngularUpTypeEnum.UpIs_Z:
					upVector = AnimationPivot.forward;
					break;
				}
				
				// transpose the vector so that the object stays on the same axis where it was originally - not allow up and down movement
				Vector3 transposedActualActionObjectHit = HelperFunctions.ProjectPointOnPlane (upVector, AnimationPivot.position, ActualActionObjectHit);
				Vector3 transposedUpdatedInputPlaneHit = HelperFunctions.ProjectPointOnPlane (upVector, AnimationPivot.position, UpdatedInputPlaneHit);
				
				// vector directions from the pivot to the respective points
				Vector3 direction_AnimationPivot_to_transposedActualActionObjectHit = transposedActualActionObjectHit - AnimationPivot.position;
				Vector3 direction_AnimationPivot_to_transposedUpdatedInputPlaneHit = transposedUpdatedInputPlaneHit - AnimationPivot.position;
				
				// angle between the hit points
				float angle_transposedActualActionObjectHit_to_transposedUpdatedInputPlaneHit = Vector3.Angle (direction_AnimationPivot_to_transposedActualActionObjectHit, direction_AnimationPivot_to_transposedUpdatedInputPlaneHit);
				
				// if its smaller or the same as the specified minimum, we won't move anything
				if (angle_transposedActualActionObjectHit_to_transposedUpdatedInputPlaneHit < (AnimatorData_MovableAngular == null ? 0.1f : AnimatorData_MovableAngular.MinimalMovement))
				{
					if (ActionObjectMoving)
					{
						ActionObjectMoving = false;
						AngularSpeedOfActionObject = 0;
						CheckImmediateTriggers ();

						FireEventActionObjectStoppedMoving ();
					}

					return;
				}
				
				// check quadrant of objectInPlaneOriginalPosition and objectInPlaneClickPosition
				HitPointWatcher.transform.position = AnimationPivot.position;
				HitPointWatcher.transform.LookAt (transposedActualActionObjectHit, upVector);
				
				Vector3 localSpace_transposedUpdatedInputPlaneHit = HitPointWatcher.transform.InverseTransformPoint (transposedUpdatedInputPlaneHit);
				
				// this handles the direction
				DirectionOfMovement = localSpace_transposedUpdatedInputPlaneHit.x > 0 ? 1 : -1;
				
				// calculating the speed according to the existing distance - getting it from the speed curve
				AngularSpeedOfActionObject = AnimatorData_MovableSimple == null ? 0 : AnimatorData_MovableSimple.Speed.Evaluate (angle_transposedActualActionObjectHit_to_transposedUpdatedInputPlaneHit);

				// calculating what's the range we travel within one frame with the given speed
				float travel =  Time.deltaTime * AngularSpeedOfActionObject * DirectionOfMovement;
				
				// if the distance traveled is above the distance to the touch point, we'll constrain the travelled distance to this value
				if (Mathf.Abs (travel) > angle_transposedActualActionObjectHit_to_transposedUpdatedInputPlaneHit)
				{
					// Caps the step at the remaining angle. For example, with a gap of 2 degrees,
					// speed 180 and deltaTime 0.02, travel is 3.6, so only 2 times the direction
					// is passed.
					CheckColisionUpdate (angle_transposedActualActionObjectHit_to_transposedUpdatedInputPlaneHit * DirectionOfMovement);
				}
				else
				{					
					CheckColisionUpdate (travel);
				}
			}
			#endregion
		}
		else
		{
			// The first snap whose phase range contains the current phase wins; its angle becomes
			// the target.
			for (int i = 0; i < Snaps.Count; i++)
			{
				if (PhaseInfo.IsInPhaseRange (CurrentPhase, Snaps[i]))
				{
					if (!Snapping)
					{
						FireAnimatorSnapStartEvent ();
					}

					Snapping = true;
					SnappingAngleTarget = GetAngleFromPhase (Snaps[i].Phase);
					break;
				}
			}

			if (!Snapping)
			{
				// Coasting: the speed drops each frame by the inertia curve at the time since
				// release. Once it reaches zero, a still-moving object fires its stop event.
				if (!InCollisionFromStartToEnd && !InCollisionFromEndToStart)
				{
					AngularSpeedOfActionObject -= AnimatorData_MovableSimple == null ? 0 : AnimatorData_MovableSimple.Inertia.Evaluate (ElapsedTimeFromFinishing) * Time.deltaTime;
					if (AngularSpeedOfActionObject != 0)
					{					
						CheckColisionUpdate (DirectionOfMovement * AngularSpeedOfActionObject * Time.deltaTime);
					}
					else if (ActionObjectMoving)
					{
						ActionObjectMoving = false;
						CheckImmediateTriggers ();

						FireEventActionObjectStoppedMoving ();
					}
				}
				else
				{
					// A pending collision kills any remaining inertia at once.
					AngularSpeedOfActionObject = 0;
					if (ActionObjectMoving)
					{
						ActionObjectMoving = false;
						CheckImmediateTriggers ();

						FireEventActionObjectStoppedMoving ();
					}
				}
			}
			else
			{
				// its directed to the right or to the left dependent on the actual distance
				if (CurrentAngle < SnappingAngleTarget)
				{
					// Steps toward the snap target, never away from it.
					DirectionOfMovement = 1;
				}
				else
				{
					DirectionOfMovement = -1;
				}

				// we have to calculate with the minimum for the update angle distance, so we don't jump off the boundaries
				float distToNextStop = Mathf.Abs (CurrentAngle - Mathf.Clamp (SnappingAngleTarget,
					
					InCollisionFromEndToStart 
					? DistanceBeforeCollisionUpdateFromEndToStart 
					: StartAngle,
					
					InCollisionFromStartToEnd 
					? DistanceBeforeCollisionUpdateFromStartToEnd 
					: EndAngle));

				// if its smaller or the same as the specified minimum, we won't move anything
				if (distToNextStop < (AnimatorData_MovableAngular == null ? 0.1f : AnimatorData_MovableAngular.MinimalSnappingMovement))
				{
					// The target is first clamped to the range, narrowed to the saved
					// pre-collision angle on a blocked side. For example, if blocked from start to
					// end at 10, a target of 20 becomes 10. Close enough counts as arrived, and
					// the snap-end event fires once until InitActionAnimation clears the flag.
					AngularSpeedOfActionObject = 0;

					if (!SnapEndEventCalled)
					{
						FireAnimatorSnapEndEvent (false);
						SnapEndEventCalled = true;
					}

					if (ActionObjectMoving)
					{
						ActionObjectMoving = false;
						CheckImmediateTriggers ();

						FireEventActionObjectStoppedMoving ();
					}

					return;
				}

				// calculating the speed according to the existing distance - getting it from the speed curve
				AngularSpeedOfActionObject = AnimatorData_MovableSimple == null ? 0 : AnimatorData_MovableSimple.SnapSpeed.Evaluate (distToNextStop);

				// The speed comes from the SnapSpeed curve at the remaining distance, so the snap
				// slows as it closes in.
				float travel = Time.deltaTime * AngularSpeedOfActionObject * DirectionOfMovement;
				CheckColisionUpdate (travel);
			}
		}
	}

	private void CheckColisionUpdate (float distanceToTravel)
	{
		// While blocked, a step is applied only if DirectionOfMovement points away from the
		// collider, and that step then clears both flags; any other step is dropped with no
		// events.
		if (InCollisionFromStartToEnd || InCollisionFromEndToStart)
		{
			if (InCollisionFromStartToEnd && DirectionOfMovement == -1)
			{
				UpdateCurrentAngle (distanceToTravel);
				ResetCollisions (); // just if this w a s triggered by snapping minimal movement
			}
			else if (InCollisionFromEndToStart && DirectionOfMovement == 1)
			{
				UpdateCurrentAngle (distanceToTravel);
				ResetCollisions (); // just if this w a s triggered by snapping minimal movement
			}
		}
		else
		{
			UpdateCurrentAngle (distanceToTravel);
		}
	}

	private void UpdateCurrentAngle (float deltaAngle)
	{
		// set the distance before the ordinary update, but only if we aren't in colision already
		if (!InCollisionFromStartToEnd)
		{
			// Saved before any filtering, so even a rejected step refreshes the rollback angle.
			DistanceBeforeCollisionUpdateFromStartToEnd = CurrentAngle;
		}

		// set the distance before the ordinary update, but only if we aren't in colision already
		if (!InCollisionFromEndToStart)
		{
			DistanceBeforeCollisionUpdateFromEndToStart = CurrentAngle;
		}

		// When MySign of AcceptedDirectionParam is nonzero, deltas of another sign are dropped
		// before any event fires.
		float sign = HelperFunctions.MySign (AnimatorData_MovableAngular == null ? 0 : AnimatorData_MovableAngular.AcceptedDirectionParam);
		if (sign != 0)
		{
			if (HelperFunctions.MySign (deltaAngle) != sign)
				return;
		}

		// Axis in the pivot's local frame, because the offset is multiplied on the right of the
		// starting local rotation.
		Vector3 upVectorReal = GeneralMath.VECTOR3_UP;
		switch (UpType)
		{
		case AngularUpTypeEnum.UpIs_Y:
			upVectorReal = GeneralMath.VECTOR3_UP;
			break;
		case AngularUpTypeEnum.UpIs_X:
			upVectorReal = GeneralMath.VECTOR3_RIGHT;
			break;
		case AngularUpTypeEnum.UpIs_Z:
			upVectorReal = GeneralMath.VECTOR3_FORWARD;
			break;
		}

		float originalAngle = CurrentAngle;
		// While snapping, a step that would cross the target lands exactly on it. For example, at
		// 10 with target 12 and delta 3 it lands on 12, then fires start and stop with the speed
		// zeroed. A step that would not bring the angle closer is ignored.
		if (Snapping)
		{
			bool limited = false;
			if (CurrentAngle < SnappingAngleTarget)
			{
				if (CurrentAngle + deltaAngle > SnappingAngleTarget)
				{
					limited = true;
				}
			}
			else
			{
				if (CurrentAngle + deltaAngle < SnappingAngleTarget)
				{
					limited = true;
				}
			}

			if (limited)
			{
				if (!ActionObjectMoving)
				{
					ActionObjectMoving = true;
					FireEventActionObjectStartedMoving ();
				}
				
				CurrentAngle = SnappingAngleTarget;
				AnimationPivot.localRotation = StartingPivotLocalRotation * Quaternion.AngleAxis (CurrentAngle, upVectorReal);
				AngularSpeedOfActionObject = 0;
				
				if (ActionObjectMoving)
				{
					ActionObjectMoving = false;
					FireEventActionObjectStoppedMoving ();
				}
			}
			else
			{
				float potentialAngle = CurrentAngle + deltaAngle;
				if (Mathf.Abs (potentialAngle - SnappingAngleTarget) < Mathf.Abs (CurrentAngle - SnappingAngleTarget))
				{
					CurrentAngle += deltaAngle;
					AnimationPivot.localRotation = StartingPivotLocalRotation * Quaternion.AngleAxis (CurrentAngle, upVectorReal);
					if (!ActionObjectMoving)
					{
						ActionObjectMoving = true;
						FireEventActionObjectStartedMoving ();
					}
				}
			}
		}
		else
		{
			// Without snapping, a step that the clamp swallows (at a bound, not looped) counts as
			// standing still and stops the object.
			float originalAngle2 = CurrentAngle;
			CurrentAngle += deltaAngle;

			if (originalAngle2 != CurrentAngle)
			{
				AnimationPivot.localRotation = StartingPivotLocalRotation * Quaternion.AngleAxis (CurrentAngle, upVectorReal);
				if (!ActionObjectMoving)
				{
					ActionObjectMoving = true;
					FireEventActionObjectStartedMoving ();
				}
			}
			else if (ActionObjectMoving)
			{
				ActionObjectMoving = false;
				FireEventActionObjectStoppedMoving ();
			}
		}

		float updatedAngle = CurrentAngle;

		// The wrap of a looped angle can make the change point against the requested delta. Adding
		// or subtracting the full range undoes that jump before the delta event is fired.
		float totalMovement = updatedAngle - originalAngle;

		// we have to account for some specific borderline cases
		if (deltaAngle > 0 && totalMovement < 0)
		{
			totalMovement += EndAngle + -StartAngle;
		}
		else if (deltaAngle < 0 && totalMovement > 0)
		{
			totalMovement -= EndAngle + -StartAngle;
		}

		FireAnimatorMovementDeltaEvent (totalMovement);

		// Immediate triggers are checked after every update that passed the filters.
		CheckImmediateTriggers ();
	}

	public float GetAngleFromPhase (float phase)
	{
		// Linear map of a phase onto the range, e.g. phase 0.5 on -30..30 gives 0; the inverse of
		// CurrentPhase inside the range.
		return (EndAngle - StartAngle) * phase + StartAngle;		
	}

	private void InitHitPointWatcher ()
	{
		// Reuses one child object placed at this transform; it only serves as a measuring frame in
		// 3D mode.
		if (_hitPointWatcher == null)
			HitPointWatcher = new GameObject ("SYS_HitPointWatcher");

		HitPointWatcher.transform.position = transform.position;
		HitPointWatcher.transform.SetParent (transform);
	}
	#region Override functions
	public override void TrueInitAnimator ()
	{
		if (AnimationPivot != null)
		{
			// start angle is determined by the init phase
			CurrentAngle = Mathf.Lerp (StartAngle, EndAngle, InitPhase);
			// The angle comes from InitPhase; the pivot is only rotated to match when
			// InitObjectPositionOnStartUp is set, and base initialisation runs afterwards.
			Snapping = InitSnappingValue;
			SnapEndEventCalled = InitSnapEndEventCalled;

			if (InitObjectPositionOnStartUp)
			{
				Vector3 upVectorReal = GeneralMath.VECTOR3_UP;
				switch (UpType)
				{
				case AngularUpTypeEnum.UpIs_Y:
					upVectorReal = GeneralMath.VECTOR3_UP;
					break;
				case AngularUpTypeEnum.UpIs_X:
					upVectorReal = GeneralMath.VECTOR3_RIGHT;
					break;
				case AngularUpTypeEnum.UpIs_Z:
					upVectorReal = GeneralMath.VECTOR3_FORWARD;
					break;
				}

				AnimationPivot.localRotation = StartingPivotLocalRotation * Quaternion.AngleAxis (CurrentAngle, upVectorReal);
			}
		}

		base.TrueInitAnimator ();
	}

	public override void InitActionAnimation (Vector3 firstPointOnInputPlane, ActionObject from)
	{
		base.InitActionAnimation (firstPointOnInputPlane, from);

		// A snap cut short by a new drag still gets its end event, flagged with true.
		if (Snapping && !SnapEndEventCalled)
		{
			FireAnimatorSnapEndEvent (true);
		}

		// reset this if we aren't dragging anymore
		Snapping = false;
		SnapEndEventCalled = false;

		// we'll reset colisions only wheneve a new action object enters - that we can detect just using the simple comparison of the reference
		if (!from.Equals (AfterInitAnimatedActionObject))
		{
			// Collisions are cleared only when a different action object takes over; from is
			// dereferenced, so it must not be null.
			ResetCollisions ();
		}

		if (AnimatedActionObject != null && AnimatedActionObject.DefinedInputPlane != null)
		{
			AnimatedActionObject.DefinedInputPlane.Reset2DHitPoint ();
		}
	}

	public override void FinishingActionAnimation (ActionObject from)
	{
		base.FinishingActionAnimation (from);

		// Ordinary triggers are evaluated once, when the drag is released.
		CheckOrdinaryTriggers ();
	}

	public bool IsAboveSnappingPosition (out bool inFinish)
	{
		inFinish = false;

		for (int i = 0; i < Snaps.Count; i++)
		{
			if (PhaseInfo.IsInPhaseRange (CurrentPhase, Snaps[i]))
			{
				float angleAtSnap = GetAngleFromPhase (Snaps[i].Phase);
				// Uses the same collision-narrowed clamp as snapping. It returns true for the
				// first snap range holding the current phase. With null data the threshold is 0,
				// so inFinish stays false.
				float distToNextStop = Mathf.Abs (CurrentAngle - Mathf.Clamp (angleAtSnap,

					// we have to calculate with the minimum for the update angle distance, so we don't jump off the boundaries
					InCollisionFromEndToStart 
					? DistanceBeforeCollisionUpdateFromEndToStart 
					: StartAngle,
					
					InCollisionFromStartToEnd 
					? DistanceBeforeCollisionUpdateFromStartToEnd 
					: EndAngle));

				// if its smaller or the same as the specified minimum, we won't move anything
				if (distToNextStop < (AnimatorData_MovableAngular == null ? 0 : AnimatorData_MovableAngular.MinimalSnappingMovement))
				{
					inFinish = true;
				}

				return true;
			}
		}

		return false;
	}

	private void CheckOrdinaryTriggers ()
	{
		// Skipped once OrdinaryTriggerSent is set; every matching range fires, so overlapping
		// ranges fire more than once.
		if (!OrdinaryTriggerSent)
		{
			for (int i = 0; i < OrdinaryTriggers.Count; i++)
			{
				if (PhaseInfo.IsInPhaseRange (CurrentPhase, OrdinaryTriggers[i]))
				{
					FireEventOrdinaryTriggerEvent ();
				}
			}
		}
	}

	private void CheckImmediateTriggers ()
	{
		// Every immediate trigger range containing the current phase fires its event, with no
		// once-only guard.
		for (int i = 0; i < ImmediateTriggers.Count; i++)
		{
			if (PhaseInfo.IsInPhaseRange (CurrentPhase, ImmediateTriggers[i]))
			{
				FireEventImmediateTriggerEvent ();
			}
		}
	}

	public override void EnterCollider (ActionObject fromActionObject, Collider other)
	{
		base.EnterCollider (fromActionObject, other);

		// Only a moving object reacts; the angle reverts to the value saved before the last update
		// and that direction is blocked.
		if (!ActionObjectMoving)
			return;

		Vector3 upVectorReal = GeneralMath.VECTOR3_UP;
		switch (UpType)
		{
		case AngularUpTypeEnum.UpIs_Y:
			upVectorReal = GeneralMath.VECTOR3_UP;
			break;
		case AngularUpTypeEnum.UpIs_X:
			upVectorReal = GeneralMath.VECTOR3_RIGHT;
			break;
		case AngularUpTypeEnum.UpIs_Z:
			upVectorReal = GeneralMath.VECTOR3_FORWARD;
			break;
		}

		// Collider will be entered from the right
		if (DirectionOfMovement == 1)
		{
			// A direction of neither 1 nor -1 sets no flag and leaves the angle untouched.
			InCollisionFromStartToEnd = true;
			CurrentAngle = DistanceBeforeCollisionUpdateFromStartToEnd;
			AnimationPivot.localRotation = StartingPivotLocalRotation * Quaternion.AngleAxis (CurrentAngle, upVectorReal);
		}
		// Collider will be entered from the left
		else if (DirectionOfMovement == -1)
		{
			InCollisionFromEndToStart = true;
			CurrentAngle = DistanceBeforeCollisionUpdateFromEndToStart;
			AnimationPivot.localRotation = StartingPivotLocalRotation * Quaternion.AngleAxis (CurrentAngle, upVectorReal);
		}
	}

	public override void ResetCollisions ()
	{
		base.ResetCollisions ();

		InCollisionFromStartToEnd = false;
		InCollisionFromEndToStart = false;
	}
	#endregion

	#region Event handlers
	public void SetSpeedAndDirection (float speed, float direction)
	{
		// The speed is floored at zero by its setter, and only the sign of direction is kept.
		AngularSpeedOfActionObject = speed;
		DirectionOfMovement = HelperFunctions.MySign (direction);
	}

	public void SetCurrentAngleByPhase (float phase)
	{
		// Only sets the angle: the pivot is not rotated and no events fire until the next update.
		CurrentAngle = GetAngleFromPhase (phase);
	}

	public void SetUpdateCurrentAngleByPhase (float phase)
	{
		// The argument goes straight to UpdateCurrentAngle as a delta in degrees, with all its
		// filtering and events.
		UpdateCurrentAngle (phase);
	}

	public void AddAngleToCurrentDeltaEvent (float angle)
	{
		// add the angle
		Vector3 upVectorReal = GeneralMath.VECTOR3_UP;
		switch (UpType)
		{
		case AngularUpTypeEnum.UpIs_Y:
			upVectorReal = GeneralMath.VECTOR3_UP;
			break;
		case AngularUpTypeEnum.UpIs_X:
			upVectorReal = GeneralMath.VECTOR3_RIGHT;
			break;
		case AngularUpTypeEnum.UpIs_Z:
			upVectorReal = GeneralMath.VECTOR3_FORWARD;
			break;
		}

		// Bypasses the collision, direction and snapping checks, though the CurrentAngle setter
		// still clamps or wraps. The event reports the requested angle, not the clamped change.
		CurrentAngle = CurrentAngle + angle;
		AnimationPivot.localRotation = StartingPivotLocalRotation * Quaternion.AngleAxis (CurrentAngle, upVectorReal);
		FireAnimatorMovementDeltaEvent (angle);
	}
	#endregion
}
