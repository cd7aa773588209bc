/*
 * Keeps two helper objects, a target point and a source point, in place and hands their transforms
 * to the registered primary camera. Each UpdateCameraManager call first places the target and
 * source from a Bezier curve sampled at its animator's phase, or else from a followed Transform
 * plus an offset. It then advances both animators and runs the update for the mode in
 * CameraData.CameraType. The orbit modes turn screen drags into angle changes, with drift that
 * fades after release. The SetNewView_* methods swap the mode, angles, followed objects, curves
 * and animation data together.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[AddComponentMenu("drabeVik/Managers/CameraManager")]
public class CameraManager : MonoSingleton<CameraManager>
{

	#region Variables

	/// <summary>
	/// Set only through RegisterPrimaryCamera; while it is null, UpdateCameraManager returns
	/// without moving anything.
	/// </summary>
	[SerializeField]
	CameraPrimary		_currentPrimaryCamera				= null;				// the current camera in charge
	/// <summary>
	/// Created on first need by InitialiseTargetAndSource as a child of this manager; its transform
	/// becomes the primary camera's CurrentTarget.
	/// </summary>
	GameObject			_cameraManTarget					= null;				// the target of the primary camera
	/// <summary>
	/// Counterpart of the target helper; its transform becomes the primary camera's CurrentSource,
	/// and the orbit-around-target modes write its position each update.
	/// </summary>
	GameObject			_cameraManSource					= null;
	/// <summary>
	/// Followed only when no target curve is set, because the curve branch in UpdateCameraManager
	/// is checked first.
	/// </summary>
	[SerializeField]
	Transform			_currentManTarget					= null;				// currently following vehicle
	[SerializeField]
	Transform			_currentManSource					= null;				// currently following vehicle
	/// <summary>
	/// Followed only when no source curve is set; the curve takes precedence in
	/// UpdateCameraManager.
	/// </summary>
	[SerializeField]
	BezierCurve			_currentManTargetBezzier			= null;
	/// <summary>
	/// When non-null, this curve takes the place of the followed target transform, and the position
	/// comes from the curve at the target animator's phase.
	/// </summary>
	[SerializeField]
	BezierCurve			_currentManSourceBezzier			= null;
	[SerializeField]
	CameraData			_cameraData							= new CameraData();
	/// <summary>
	/// Stored in screen-delta units. Each release frame moves it toward zero by the constraint's
	/// inertia curve, and it is cleared on stage entry.
	/// </summary>
	Vector3				_cameraMovementTrend				= Vector3.zero;			// when the player stop rotating the camera, i want the the movement to come to a stop at a more natural way, like moving the mouse upward then freeze, holding it still to let the camera flick for a bit
	/// <summary>
	/// Null for every source-to-target view. While null, the orbit updates skip the
	/// drift-after-release step.
	/// </summary>
	[SerializeField]
	CameraDataConstrain _currentCameraDataConstraint		= null;
	/// <summary>
	/// The phase of this animator picks the point on the target curve. With AnimationData null, the
	/// curve position is not sampled.
	/// </summary>
	PhaseAnimationAnimator _targetPhaseAnimationAnimator		= new PhaseAnimationAnimator();
	PhaseAnimationAnimator _sourcePhaseAnimationAnimator		= new PhaseAnimationAnimator();

	#endregion

	#region Functions

	#region Getter/Setter

	/// <summary>
	/// Public setter lets other code inject or clear the drift that the orbit modes apply after a
	/// drag ends.
	/// </summary>
	public Vector3 CameraMovementTrend
	{
		get
		{
			return _cameraMovementTrend;
		}
		set
		{
			_cameraMovementTrend = value;
		}
	}
	public PhaseAnimationAnimator SourcePhaseAnimationAnimator
	{
		get
		{
			return _sourcePhaseAnimationAnimator;
		}
		private set
		{
			_sourcePhaseAnimationAnimator = value;
		}
	}
	public PhaseAnimationAnimator TargetPhaseAnimationAnimator
	{
		get
		{
			return _targetPhaseAnimationAnimator;
		}
		private set
		{
			_targetPhaseAnimationAnimator = value;
		}
	}
	public CameraPrimary CurrentPrimaryCamera
	{
		get
		{
			return _currentPrimaryCamera;
		}
		private set
		{
			_currentPrimaryCamera = value;
		}
	}
	/// <summary>
	/// The getter builds the helper objects if they are missing, so reading it before Init still
	/// returns a usable object.
	/// </summary>
	public GameObject CameraManSource
	{
		get
		{
			if (_cameraManSource == null)
				InitialiseTargetAndSource();
			return _cameraManSource;
		}
		private set
		{
			_cameraManSource = value;
		}
	}
	/// <summary>
	/// Lazy like CameraManSource; both helpers are built together by one InitialiseTargetAndSource
	/// call.
	/// </summary>
	public GameObject CameraManTarget
	{
		get
		{
			if (_cameraManTarget == null)
				InitialiseTargetAndSource();
			return _cameraManTarget;
		}
		private set
		{
			_cameraManTarget = value;
		}
	}
	public Transform CurrentManTarget
	{
		get
		{
			return _currentManTarget;
		}
		set
		{
			_currentManTarget = value;
		}
	}
	public Transform CurrentManSource
	{
		get
		{
			return _currentManSource;
		}
		set
		{
			_currentManSource = value;
		}
	}
	public BezierCurve CurrentManSourceBezzier
	{
		get
		{
			return _currentManSourceBezzier;
		}
		set
		{
			_currentManSourceBezzier = value;
		}

	}
	public BezierCurve CurrentManTargetBezzier
	{
		get
		{
			return _currentManTargetBezzier;
		}
		set
		{
			_currentManTargetBezzier = value;
		}
	}
	public CameraData CameraData
	{
		get
		{
			return _cameraData;
		}
		private set
		{
			if (_cameraData == null)
				return;
			_cameraData = value;
		}
	}
	public CameraDataConstrain CurrentCameraDataConstraint
	{
		get
		{
			return _currentCameraDataConstraint;
		}
		set
		{
			_currentCameraDataConstraint = value;
		}
	}
	#endregion

	/// <summary>
	/// Describes whether the old and new modes measure angles relative to a followed transform
	/// (Local) or in world space (World). CreateTransitioningHorizontalVerticalAngle uses it to
	/// convert the current look.
	/// </summary>
	private enum TransitionType
	{
		LocalToLocal,
		LocalToWorld,
		WorldToLocal,
		WorldToWorld,
	}



	#region Monobehaviours
	/// <summary>
	/// Builds the helpers before anything can read them, then subscribes to stage changes on the
	/// StageManager singleton so drift is reset per stage.
	/// </summary>
	public override void			Init						()
	{ 
		base.Init();
		InitialiseTargetAndSource();
        MonoSingleton<StageManager>.Instance.NewStageEnter += Instance_NewStageEnter;
	}
	public override void Start()
	{
		base.Start();
	}
	/// <summary>
	/// Order matters: the helpers are placed from curves or followed transforms, then the animators
	/// step, then the mode update runs. The mode update may overwrite one helper's position, so the
	/// orbit modes win over the follow step for the side they compute.
	/// </summary>
	public virtual void UpdateCameraManager()
	{
		if (CurrentPrimaryCamera == null)
			return;

		// update target
		if (CurrentManTargetBezzier != null)
		{
			if (TargetPhaseAnimationAnimator.AnimationData != null)
			{
				Vector3 dontcare;
				Quaternion dontcare2;
				// Only the position return value and the rotation out value are used; the other
				// out value is discarded.
				var targetPosition = CurrentManTargetBezzier.EvaluatePositionOnCurve(TargetPhaseAnimationAnimator.AnimationPhase, out dontcare, out dontcare2);

				CameraManTarget.transform.position = targetPosition;
				// The helper takes the curve's rotation, which the Local orbit modes then use as
				// the frame for the orbit direction.
				CameraManTarget.transform.rotation = dontcare2;
			}
		}
		else if (CurrentManTarget != null)
		{
			// TransformVector applies the followed object's rotation and scale to the offset. For
			// example, an offset of (0,1,0) on an object scaled 2 sits 2 units along that object's
			// up axis.
			CameraManTarget.transform.position = CurrentManTarget.position + CurrentManTarget.TransformVector(CameraData.TargetOffset);
			CameraManTarget.transform.rotation = CurrentManTarget.rotation;
		}
		// update source
		if (CurrentManSourceBezzier != null)
		{
			if (SourcePhaseAnimationAnimator.AnimationData != null)
			{
				Vector3 dontcare;
				Quaternion dontcare2;
				var sourcePosition = CurrentManSourceBezzier.EvaluatePositionOnCurve(SourcePhaseAnimationAnimator.AnimationPhase, out dontcare, out dontcare2);

				CameraManSource.transform.position = sourcePosition;
				CameraManSource.transform.rotation = dontcare2;
			}
		}
		else if (CurrentManSource != null)
		{
			CameraManSource.transform.position = CurrentManSource.position + CurrentManSource.TransformVector(CameraData.SourceOffset);
			CameraManSource.transform.rotation = CurrentManSource.rotation;
		}

		// animators update
		TargetPhaseAnimationAnimator.UpdateThis(Time.deltaTime);
		SourcePhaseAnimationAnimator.UpdateThis(Time.deltaTime);
		// Any other mode runs no mode update; the helpers still follow their curves or transforms.
		switch (CameraData.CameraType)
		{
		case CameraTypeEnum.AroundTargetLocal:
			UpdateFreeRotationAroundTarget(true);
			break;
		case CameraTypeEnum.AroundTargetWorld:
			UpdateFreeRotationAroundTarget(false);
			break;
		case CameraTypeEnum.FromSourceToTargetWorld:
			UpdateFromSourceToTarget(false);
			break;
		case CameraTypeEnum.FromSourceToTargetLocal:
			UpdateFromSourceToTarget(true);
			break;
		case CameraTypeEnum.AroundSourceLocal:
			UpdateFreeRotationAroundSource(true);
			break;
		case CameraTypeEnum.AroundSourceWorld:
			UpdateFreeRotationAroundSource(false);
			break;
		default:
			break;
		}
			
	}
	#endregion
		/// <summary>
		/// Clearing the trend keeps drift left from the previous stage from turning the camera in
		/// the new one.
		/// </summary>
		void Instance_NewStageEnter(Stage oldStage, Stage newStage)
        {
            CameraMovementTrend = Vector3.zero;
        }


	#region Primary Camera

	/// <summary>
	/// A null argument is ignored and the previous camera stays. The camera gets the helper
	/// transforms, not the followed objects, so later SetNewView_* calls need no re-registration.
	/// </summary>
	public void				RegisterPrimaryCamera		(CameraPrimary cameraPrimary)
	{
		if (cameraPrimary == null)
			return;
		CurrentPrimaryCamera = cameraPrimary;
		CurrentPrimaryCamera.CurrentTarget = CameraManTarget.transform;
		CurrentPrimaryCamera.CurrentSource = CameraManSource.transform;
	}

	#endregion
	#region Private Functions
	/// <summary>
	/// Tests the backing fields rather than the properties, because the property getters call this
	/// method and reading them here would recurse. Each helper is only created when missing, so
	/// repeated calls add no duplicates.
	/// </summary>
	void InitialiseTargetAndSource()
	{
		if (_cameraManTarget == null)
		{
			GameObject g = new GameObject("CameraManTarget");
			g.transform.parent = this.transform;
			CameraManTarget = g;
		}

		if (_cameraManSource == null)
		{
			GameObject g = new GameObject("CameraManSource");
			g.transform.parent = this.transform;
			CameraManSource = g;
		}
	}

	/// <summary>
	/// While rotating, the drag becomes angle changes of AnglePerHeight times the delta divided by
	/// ScreenHeightSpecial. For example, AnglePerHeight 180, a 100 drag and a height of 1000 give
	/// 18 as the first argument. Y is negated for the second argument. After release, the trend
	/// shrinks by Inertia.Evaluate(length)·deltaTime without passing zero, and it is applied the
	/// same way. For example, a length of 50, a curve value of 200 and a deltaTime of 0.02 give a
	/// step of 4, leaving 46.
	/// </summary>
	void UpdateFreeRotationAroundTarget(bool UpVectorFromTarget)
	{
		if (CurrentPrimaryCamera == null)
			return;

		// ROTATING
		if (MonoSingleton<InputActionManager>.Instance.RotatingCamera)
		{
			// using position data this frame to update camera data { incorporate deltatime for accuracy }
			CameraData.UpdateWithConstraint(
				CameraData.AnglePerHeight		 * MonoSingleton<InputManagerAdvanced>.Instance.DeltaScreenPosition.x / MonoSingleton<ResolutionManager>.Instance.ScreenHeightSpecial,
				-CameraData.AnglePerHeight		 * MonoSingleton<InputManagerAdvanced>.Instance.DeltaScreenPosition.y / MonoSingleton<ResolutionManager>.Instance.ScreenHeightSpecial
			, CurrentCameraDataConstraint);
			// set the normal vector of as the player's movement
			CameraMovementTrend = MonoSingleton<InputManagerAdvanced>.Instance.DeltaScreenPosition;
		}
		else if (CurrentCameraDataConstraint != null)	// STOP ROTATING
		{
			// getting the magnitude of the trends
			float magnitude = CameraMovementTrend.magnitude;
			// apply the trend smoothing
			if (magnitude > 0f)
			{
				// moving towards zero based on the input curve
				CameraMovementTrend = Vector3.MoveTowards(CameraMovementTrend, GeneralMath.VECTOR3_ZERO, CurrentCameraDataConstraint.CameraMovementInertia.Evaluate(magnitude) * Time.deltaTime);
				// using the new trend as movement registration
				CameraData.UpdateWithConstraint(
					CameraData.AnglePerHeight		 * CameraMovementTrend.x / MonoSingleton<ResolutionManager>.Instance.ScreenHeightSpecial,
					-CameraData.AnglePerHeight		 * CameraMovementTrend.y / MonoSingleton<ResolutionManager>.Instance.ScreenHeightSpecial
				, CurrentCameraDataConstraint);
			}
		}

		// POSITION ADJUSTMENT
		if (UpVectorFromTarget)
		{
			// The source sits behind the target by Distance along the direction, rotated into the
			// target's frame. For example, with an unrotated target at the origin, a direction of
			// (0,0,1) and a distance of 5, the source lands at (0,0,-5).
			CameraManSource.transform.position = CameraManTarget.transform.position - 
														CameraManTarget.transform.rotation * 
														CameraData.GetDirection() * CameraData.Distance;
			// The up vector follows the target helper, so the camera rolls with it.
			CurrentPrimaryCamera.VectorUpTarget = CameraManTarget.transform.up;
		}
		else
		{
			// World mode ignores the target's rotation, so the direction is taken as a world-space
			// vector.
			CameraManSource.transform.position = CameraManTarget.transform.position - 
														CameraData.GetDirection() * CameraData.Distance;
			// A fixed world up keeps the camera level whatever the target's orientation.
			CurrentPrimaryCamera.VectorUpTarget = GeneralMath.VECTOR3_UP;
		}
	}

	/// <summary>
	/// Mirrors the target orbit with both drag axes negated, and stores the negated delta as the
	/// trend. The drift step then applies that trend unchanged, so the motion after release keeps
	/// the sign used during the drag.
	/// </summary>
	void UpdateFreeRotationAroundSource(bool UpVectorFromSource)
	{
		if (CurrentPrimaryCamera == null)
			return;

		// ROTATING
		if (MonoSingleton<InputActionManager>.Instance.RotatingCamera)
		{
			// using position data this frame to update camera data { incorporate deltatime for accuracy }
			CameraData.UpdateWithConstraint(
				CameraData.AnglePerHeight		 * -MonoSingleton<InputManagerAdvanced>.Instance.DeltaScreenPosition.x / MonoSingleton<ResolutionManager>.Instance.ScreenHeightSpecial,
				-CameraData.AnglePerHeight		 * -MonoSingleton<InputManagerAdvanced>.Instance.DeltaScreenPosition.y / MonoSingleton<ResolutionManager>.Instance.ScreenHeightSpecial
			, CurrentCameraDataConstraint);
			// set the normal vector of as the player's movement
			CameraMovementTrend = -MonoSingleton<InputManagerAdvanced>.Instance.DeltaScreenPosition;

		}
		else if (CurrentCameraDataConstraint != null)	// STOP ROTATING
		{
			// getting the magnitude of the trends
			float magnitude = CameraMovementTrend.magnitude;
			// apply the trend smoothing
			if (magnitude > 0f)
			{
				// moving towards zero based on the input curve
				CameraMovementTrend = Vector3.MoveTowards(CameraMovementTrend, GeneralMath.VECTOR3_ZERO, CurrentCameraDataConstraint.CameraMovementInertia.Evaluate(magnitude) * Time.deltaTime);
				// using the new trend as movement registration
				CameraData.UpdateWithConstraint(
					CameraData.AnglePerHeight		 * CameraMovementTrend.x / MonoSingleton<ResolutionManager>.Instance.ScreenHeightSpecial,
					-CameraData.AnglePerHeight		 * CameraMovementTrend.y / MonoSingleton<ResolutionManager>.Instance.ScreenHeightSpecial
				, CurrentCameraDataConstraint);
			}
		}

		// POSITION ADJUSTMENT
		if (UpVectorFromSource)
		{
			// The target is placed ahead of the source by Distance, which is the reverse of the
			// target orbit where the source is placed behind.
			CameraManTarget.transform.position = CameraManSource.transform.position + 
														CameraManSource.transform.rotation * 
														CameraData.GetDirection() * CameraData.Distance;
			// The up vector comes from the source helper, which the follow step oriented from the
			// source transform or curve.
			CurrentPrimaryCamera.VectorUpTarget = CameraManSource.transform.up;
		}
		else
		{
			CameraManTarget.transform.position = CameraManSource.transform.position + 
														CameraData.GetDirection() * CameraData.Distance;
			CurrentPrimaryCamera.VectorUpTarget = GeneralMath.VECTOR3_UP;
		}
	}

	/// <summary>
	/// The source and target positions come only from the follow step in UpdateCameraManager. This
	/// mode only chooses the up vector.
	/// </summary>
	void UpdateFromSourceToTarget(bool UpVectorFromSource)
	{
		if (CurrentPrimaryCamera == null)
			return;

		if (UpVectorFromSource)
		{
			CurrentPrimaryCamera.VectorUpTarget = CameraManSource.transform.up;
		}
		else
		{
			CurrentPrimaryCamera.VectorUpTarget = GeneralMath.VECTOR3_UP;
		}
	}

	/// <summary>
	/// Finds the angles for the new mode that keep the current look direction. The defaults come
	/// back when newDestination is null, when the previous mode has no followed transform, or when
	/// the previous mode is unknown. It reads CurrentManTarget or CurrentManSource, so callers must
	/// run it before they replace those.
	/// </summary>
	void CreateTransitioningHorizontalVerticalAngle(out float newHorizontalAngle, out float newVerticalAngle, float deafultHorizontal, float defaultVertical, CameraTypeEnum from, CameraTypeEnum to, Transform newDestination)
	{
		newHorizontalAngle = deafultHorizontal;
		newVerticalAngle = defaultVertical;

		if (newDestination == null)
			return;

		// Filled from the previous mode: the followed target for the target orbits, and the
		// followed source for every other listed mode.
		Transform oldDestination = null;	// IMPORTANT
		Transform newOrientation = newDestination; // DON'T NEED THIS ONE, but for safety
		TransitionType finalType = TransitionType.WorldToWorld;

		// After a curve-based view the followed transforms are null, so this lookup yields null
		// and the defaults are kept.
		switch (from)
		{
		case CameraTypeEnum.AroundTargetLocal:
			oldDestination = CurrentManTarget;
			break;
		case CameraTypeEnum.AroundTargetWorld:
			oldDestination = CurrentManTarget;
			break;
		case CameraTypeEnum.AroundSourceLocal:
			oldDestination = CurrentManSource;
			break;
		case CameraTypeEnum.AroundSourceWorld:
			oldDestination = CurrentManSource;
			break;
		case CameraTypeEnum.FromSourceToTargetLocal:
			oldDestination = CurrentManSource;
			break;
		case CameraTypeEnum.FromSourceToTargetWorld:
			oldDestination = CurrentManSource;
			break;
		default:
			break;
		}

		// LOCAL
		if (from == CameraTypeEnum.AroundTargetLocal || from == CameraTypeEnum.AroundSourceLocal || from == CameraTypeEnum.FromSourceToTargetLocal)
		{
			// If from is in neither group, finalType keeps its WorldToWorld start value, but the
			// null check below returns defaults first.
			if (to == CameraTypeEnum.AroundTargetLocal || to == CameraTypeEnum.AroundSourceLocal || to == CameraTypeEnum.FromSourceToTargetLocal)
				finalType = TransitionType.LocalToLocal;
			if (to == CameraTypeEnum.AroundTargetWorld || to == CameraTypeEnum.AroundSourceWorld || to == CameraTypeEnum.FromSourceToTargetWorld)
				finalType = TransitionType.LocalToWorld;
		}

		// WORLD
		if (from == CameraTypeEnum.AroundTargetWorld || from == CameraTypeEnum.AroundSourceWorld || from == CameraTypeEnum.FromSourceToTargetWorld)
		{
			if (to == CameraTypeEnum.AroundTargetLocal || to == CameraTypeEnum.AroundSourceLocal || to == CameraTypeEnum.FromSourceToTargetLocal)
				finalType = TransitionType.WorldToLocal;
			if (to == CameraTypeEnum.AroundTargetWorld || to == CameraTypeEnum.AroundSourceWorld || to == CameraTypeEnum.FromSourceToTargetWorld)
				finalType = TransitionType.WorldToWorld;
		}

		// Got early exit?
		if (oldDestination == null || newOrientation == null)
			return;

		// calculate new angle for the new type of rotation
		float horizontalReal = 0f;
		float verticalReal = 0f;
		switch (finalType)
		{
		// For example, an old yaw of 90 with a horizontal angle of 30 gives 120 in world. A new
		// object yaw of 45 leaves 75 as the new local angle. The vertical angle uses the euler x
		// component the same way.
		case TransitionType.LocalToLocal:		// transform A to B, keep rotation. If new is A local then sum it with A
			// 1. make your current look into a world value
			horizontalReal = oldDestination.rotation.eulerAngles.y + CameraData.HorizontalAngle;
			// 2. transform it inside the new value local
			newHorizontalAngle = horizontalReal - newOrientation.rotation.eulerAngles.y;
			// Same for vertical
			verticalReal = oldDestination.rotation.eulerAngles.x + CameraData.VerticalAngle;
			newVerticalAngle = verticalReal - newOrientation.rotation.eulerAngles.x;
			break;
		// For example, an old yaw of 90 plus a local 30 gives a world horizontal angle of 120,
		// used as is.
		case TransitionType.LocalToWorld:		// transform A to world, world = A local + its rotation
			// 1. make your current look into a world value
			horizontalReal = oldDestination.rotation.eulerAngles.y + CameraData.HorizontalAngle;
			// 2. transform it inside the new value world
			newHorizontalAngle = horizontalReal;
			// Same for vertical
			verticalReal = oldDestination.rotation.eulerAngles.x + CameraData.VerticalAngle;
			newVerticalAngle = verticalReal;
			break;
		// For example, a world angle of 120 minus a new object yaw of 45 gives a local angle of
		// 75.
		case TransitionType.WorldToLocal:		// transform world to A local, A local = world - A's rotation
			// 1. make your current look into a world value
			horizontalReal = CameraData.HorizontalAngle;
			// 2. transform it inside the new value local
			newHorizontalAngle = horizontalReal - newOrientation.rotation.eulerAngles.y;
			// Same for vertical
			verticalReal = CameraData.VerticalAngle;
			newVerticalAngle = verticalReal - newOrientation.rotation.eulerAngles.x;
			break;
		// Both modes are world-based, so the stored angles carry over unchanged.
		case TransitionType.WorldToWorld:		// transform world to world, direct copy
			newHorizontalAngle = CameraData.HorizontalAngle;
			newVerticalAngle = CameraData.VerticalAngle;
			break;
		default:
			break;
		}

		// Normalize to 180 - 180
		newHorizontalAngle = HelperFunctions.SimpleAngleNormalizationDEG(newHorizontalAngle);
		newVerticalAngle = HelperFunctions.SimpleAngleNormalizationDEG(newVerticalAngle);
	}

	#endregion

	#region Function Order

	/// <summary>
	/// A failed check logs a warning and returns before any state changes. The old mode is captured
	/// before CameraType is overwritten so that the transition converts from it. The curves and
	/// animation data are cleared so the update follows only newTarget.
	/// </summary>
	public void		SetNewView_AroundTarget							(bool targetLocal, Transform newTarget, CameraDataConstrain constraint, bool setToDefalt, float cameraDistance, float anglePerHeight, Vector3 targetOffset, Vector3 sourceOffset)
	{
		if (newTarget == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_AroundTarget: Target is Null!", ELoggingType.ELT_CAMERA);
			return;
		}
		if (constraint == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_AroundTarget: Constraint is Null!", ELoggingType.ELT_CAMERA);
			return;
		}

		CameraData.AnglePerHeight = anglePerHeight;
		CameraData.Distance = cameraDistance;
		CameraData.TargetOffset = targetOffset;
		CameraData.SourceOffset = sourceOffset;
		// Read before the next line replaces it; the transition needs the mode being left.
		CameraTypeEnum previousCameraType = CameraData.CameraType;
		CameraData.CameraType = targetLocal ? CameraTypeEnum.AroundTargetLocal : CameraTypeEnum.AroundTargetWorld;

		// if its default no need to re polate the angle difference
		if (setToDefalt)
		{
			// The defaults are assigned directly, with no SetConsistentWithConstraint call.
			CameraData.HorizontalAngle = constraint.HorizontalDefault;
			CameraData.VerticalAngle = constraint.VerticalDefault;
		}
		else
		{
			float horiAngle = 0;
			float vertAngle = 0;
			CreateTransitioningHorizontalVerticalAngle(out horiAngle, out vertAngle, constraint.HorizontalDefault, constraint.VerticalDefault, previousCameraType, CameraData.CameraType, newTarget);
			CameraData.HorizontalAngle = horiAngle;
			CameraData.VerticalAngle = vertAngle;
			// Clamps the carried-over angles, which may lie outside the range of the new
			// constraint.
			CameraData.SetConsistentWithConstraint(constraint);
		}
			
		// Assigned only after the transition, because that computation reads the old
		// CurrentManTarget or CurrentManSource.
		CurrentManTarget = newTarget;
		CurrentManSource = null;
		CurrentCameraDataConstraint = constraint;
		CurrentManSourceBezzier = null;
		CurrentManTargetBezzier = null;
		TargetPhaseAnimationAnimator.AnimationData = null;
		SourcePhaseAnimationAnimator.AnimationData = null;

	}

	/// <summary>
	/// setToDefalt is not read here; the angles always start at the constraint defaults and are
	/// clamped to it. The followed transforms are cleared, so the next transition from this view
	/// returns defaults.
	/// </summary>
	public void		SetNewView_AroundTarget							(bool targetLocal, BezierCurve newTarget, PhaseAnimationData targetAnimData, CameraDataConstrain constraint, bool setToDefalt, float cameraDistance, float anglePerHeight, Vector3 targetOffset, Vector3 sourceOffset)
	{
		if (newTarget == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_AroundTarget: BezierTarget is Null!", ELoggingType.ELT_CAMERA);
			return;
		}
		if (constraint == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_AroundTarget: Constraint is Null!", ELoggingType.ELT_CAMERA);
			return;
		}
		if (targetAnimData == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_AroundTarget: TargetAnimationData is Null!", ELoggingType.ELT_CAMERA);
			return;
		}

		CameraData.AnglePerHeight = anglePerHeight;
		CameraData.Distance = cameraDistance;
		CameraData.TargetOffset = targetOffset;
		CameraData.SourceOffset = sourceOffset;
		CameraData.CameraType = targetLocal ? CameraTypeEnum.AroundTargetLocal : CameraTypeEnum.AroundTargetWorld;
		CameraData.HorizontalAngle = constraint.HorizontalDefault;
		CameraData.VerticalAngle = constraint.VerticalDefault;
		CameraData.SetConsistentWithConstraint(constraint);

		CurrentManTarget = null;
		CurrentManSource = null;
		CurrentCameraDataConstraint = constraint;
		CurrentManSourceBezzier = null;
		CurrentManTargetBezzier = newTarget;
		// Gives the target animator its data, which enables sampling of the target curve in
		// UpdateCameraManager.
		TargetPhaseAnimationAnimator.AnimationData = targetAnimData;
		SourcePhaseAnimationAnimator.AnimationData = null;
	}

	/// <summary>
	/// Same flow as the transform overload of SetNewView_AroundTarget, but it follows newSource and
	/// clears the followed target.
	/// </summary>
	public void		SetNewView_AroundSource							(bool sourceLocal, Transform newSource, CameraDataConstrain constraint, bool setToDefalt, float cameraDistance, float anglePerHeight, Vector3 targetOffset, Vector3 sourceOffset)
	{
		if (newSource == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_AroundSource: Source is Null!", ELoggingType.ELT_CAMERA);
			return;
		}
		if (constraint == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_AroundSource: Constraint is Null!", ELoggingType.ELT_CAMERA);
			return;
		}


		CameraData.AnglePerHeight = anglePerHeight;
		CameraData.Distance = cameraDistance;
		CameraData.TargetOffset = targetOffset;
		CameraData.SourceOffset = sourceOffset;
		CameraTypeEnum previousCameraType = CameraData.CameraType;
		CameraData.CameraType = sourceLocal ? CameraTypeEnum.AroundSourceLocal : CameraTypeEnum.AroundSourceWorld;

		// if its default no need to re polate the angle difference
		if (setToDefalt)
		{
			CameraData.HorizontalAngle = constraint.HorizontalDefault;
			CameraData.VerticalAngle = constraint.VerticalDefault;
		}
		else
		{
			float horiAngle = 0;
			float vertAngle = 0;
			// Reads CurrentManSource or CurrentManTarget from the previous view, so it must run
			// before they are reassigned below.
			CreateTransitioningHorizontalVerticalAngle(out horiAngle, out vertAngle, constraint.HorizontalDefault, constraint.VerticalDefault, previousCameraType, CameraData.CameraType, newSource);
			CameraData.HorizontalAngle = horiAngle;
			CameraData.VerticalAngle = vertAngle;
			CameraData.SetConsistentWithConstraint(constraint);
		}

		CurrentManTarget = null;
		CurrentManSource = newSource;
		CurrentCameraDataConstraint = constraint;
		CurrentManSourceBezzier = null;
		CurrentManTargetBezzier = null;
		TargetPhaseAnimationAnimator.AnimationData = null;
		SourcePhaseAnimationAnimator.AnimationData = null;
	}

	/// <summary>
	/// setToDefalt is not read; the angles always start at the constraint defaults. Only the source
	/// animator gets data.
	/// </summary>
	public void		SetNewView_AroundSource							(bool sourceLocal, BezierCurve newSource, PhaseAnimationData sourceAnimData, CameraDataConstrain constraint, bool setToDefalt, float cameraDistance, float anglePerHeight, Vector3 targetOffset, Vector3 sourceOffset)
	{
		
		if (newSource == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_AroundSource: BezierSource is Null!", ELoggingType.ELT_CAMERA);
			return;
		}
		if (constraint == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_AroundSource: Constraint is Null!", ELoggingType.ELT_CAMERA);
			return;
		}
		if (sourceAnimData == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_AroundSource: SourceAnimationData is Null!", ELoggingType.ELT_CAMERA);
			return;
		}

		CameraData.AnglePerHeight = anglePerHeight;
		CameraData.Distance = cameraDistance;
		CameraData.TargetOffset = targetOffset;
		CameraData.SourceOffset = sourceOffset;
		CameraData.CameraType = sourceLocal ? CameraTypeEnum.AroundSourceLocal : CameraTypeEnum.AroundSourceWorld;
		CameraData.HorizontalAngle = constraint.HorizontalDefault;
		CameraData.VerticalAngle = constraint.VerticalDefault;
		CameraData.SetConsistentWithConstraint(constraint);

		CurrentManTarget = null;
		CurrentManSource = null;
		CurrentCameraDataConstraint = constraint;
		CurrentManSourceBezzier = newSource;
		CurrentManTargetBezzier = null;
		TargetPhaseAnimationAnimator.AnimationData = null;
		SourcePhaseAnimationAnimator.AnimationData = sourceAnimData;
	}

	/// <summary>
	/// Uses fixed values: a unit distance and drag sensitivity, zero offsets and zero angles.
	/// sourceLocal selects between the Local and World variants, whatever the method name says.
	/// </summary>
	public void		SetNewView_FromSourceToTargetLocal				(bool sourceLocal, Transform newSource, Transform newTarget)
	{
		if (newSource == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_FromSourceToTargetLocal: Source is Null!", ELoggingType.ELT_CAMERA);
			return;
		}
		if (newTarget == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_FromSourceToTargetLocal: Target is Null!", ELoggingType.ELT_CAMERA);
			return;
		}


		CameraData.AnglePerHeight = 1f;
		CameraData.Distance = 1f;
		CameraData.TargetOffset = GeneralMath.VECTOR3_ZERO;
		CameraData.SourceOffset = GeneralMath.VECTOR3_ZERO;
		CameraData.CameraType = sourceLocal ? CameraTypeEnum.FromSourceToTargetLocal : CameraTypeEnum.FromSourceToTargetWorld;
		CameraData.HorizontalAngle = 0f;
		CameraData.VerticalAngle = 0f;


		CurrentManTarget = newTarget;
		CurrentManSource = newSource;
		// A null constraint turns off the orbit drift step if the mode is later switched without a
		// new constraint.
		CurrentCameraDataConstraint = null;
		CurrentManSourceBezzier = null;
		CurrentManTargetBezzier = null;
		TargetPhaseAnimationAnimator.AnimationData = null;
		SourcePhaseAnimationAnimator.AnimationData = null;
	}

	/// <summary>
	/// The source moves along newSource at the source animator's phase, and the target follows a
	/// transform.
	/// </summary>
	public void		SetNewView_FromSourceToTargetLocal				(bool sourceLocal, BezierCurve newSource, Transform newTarget, PhaseAnimationData sourceAnimationData)
	{
		if (newSource == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_FromSourceToTargetLocal: BezierSource is Null!", ELoggingType.ELT_CAMERA);
			return;
		}
		if (newTarget == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_FromSourceToTargetLocal: Target is Null!", ELoggingType.ELT_CAMERA);
			return;
		}
		if (sourceAnimationData == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_FromSourceToTargetLocal: SourceAnimationData is Null!", ELoggingType.ELT_CAMERA);
			return;
		}

		CameraData.AnglePerHeight = 1f;
		CameraData.Distance = 1f;
		CameraData.TargetOffset = GeneralMath.VECTOR3_ZERO;
		CameraData.SourceOffset = GeneralMath.VECTOR3_ZERO;
		CameraData.CameraType = sourceLocal ? CameraTypeEnum.FromSourceToTargetLocal : CameraTypeEnum.FromSourceToTargetWorld;
		CameraData.HorizontalAngle = 0f;
		CameraData.VerticalAngle = 0f;


		CurrentManTarget = newTarget;
		CurrentManSource = null;
		CurrentCameraDataConstraint = null;
		CurrentManSourceBezzier = newSource;
		CurrentManTargetBezzier = null;
		TargetPhaseAnimationAnimator.AnimationData = null;
		SourcePhaseAnimationAnimator.AnimationData = sourceAnimationData;
	}

	/// <summary>
	/// Both sides move along curves, each driven by its own animator and animation data.
	/// </summary>
	public void		SetNewView_FromSourceToTargetLocal				(bool sourceLocal, BezierCurve newSource, BezierCurve newTarget, PhaseAnimationData sourceAnimationDada, PhaseAnimationData targetAnimationData)
	{
		if (newSource == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_FromSourceToTargetLocal: BezierSource is Null!", ELoggingType.ELT_CAMERA);
			return;
		}
		if (newTarget == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_FromSourceToTargetLocal: BezierTarget is Null!", ELoggingType.ELT_CAMERA);
			return;
		}
		if (sourceAnimationDada == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_FromSourceToTargetLocal: SourceAnimationData is Null!", ELoggingType.ELT_CAMERA);
			return;
		}
		if (targetAnimationData == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_FromSourceToTargetLocal: TargetAnimationData is Null!", ELoggingType.ELT_CAMERA);
			return;
		}


		CameraData.AnglePerHeight = 1f;
		CameraData.Distance = 1f;
		CameraData.TargetOffset = GeneralMath.VECTOR3_ZERO;
		CameraData.SourceOffset = GeneralMath.VECTOR3_ZERO;
		CameraData.CameraType = sourceLocal ? CameraTypeEnum.FromSourceToTargetLocal : CameraTypeEnum.FromSourceToTargetWorld;
		CameraData.HorizontalAngle = 0f;
		CameraData.VerticalAngle = 0f;


		CurrentManTarget = null;
		CurrentManSource = null;
		CurrentCameraDataConstraint = null;
		CurrentManSourceBezzier = newSource;
		CurrentManTargetBezzier = newTarget;
		TargetPhaseAnimationAnimator.AnimationData = targetAnimationData;
		SourcePhaseAnimationAnimator.AnimationData = sourceAnimationDada;
	}

	/// <summary>
	/// The source follows a transform, and the target moves along newTarget at the target
	/// animator's phase.
	/// </summary>
	public void		SetNewView_FromSourceToTargetLocal				(bool sourceLocal, Transform newSource, BezierCurve newTarget, PhaseAnimationData targetAnimationData)
	{
		if (newSource == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_FromSourceToTargetLocal: Source is Null!", ELoggingType.ELT_CAMERA);
			return;
		}
		if (newTarget == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_FromSourceToTargetLocal: BezierTarget is Null!", ELoggingType.ELT_CAMERA);
			return;
		}
		if (targetAnimationData == null)
		{
			Logging.LogWarning("CameraManager: SetNewView_FromSourceToTargetLocal: TargetAnimationData is Null!", ELoggingType.ELT_CAMERA);
			return;
		}


		CameraData.AnglePerHeight = 1f;
		CameraData.Distance = 1f;
		CameraData.TargetOffset = GeneralMath.VECTOR3_ZERO;
		CameraData.SourceOffset = GeneralMath.VECTOR3_ZERO;
		CameraData.CameraType = sourceLocal ? CameraTypeEnum.FromSourceToTargetLocal : CameraTypeEnum.FromSourceToTargetWorld;
		CameraData.HorizontalAngle = 0f;
		CameraData.VerticalAngle = 0f;


		CurrentManTarget = null;
		CurrentManSource = newSource;
		CurrentCameraDataConstraint = null;
		CurrentManSourceBezzier = null;
		CurrentManTargetBezzier = newTarget;
		TargetPhaseAnimationAnimator.AnimationData = targetAnimationData;
		SourcePhaseAnimationAnimator.AnimationData = null;
	}
	#endregion

	#endregion
}
