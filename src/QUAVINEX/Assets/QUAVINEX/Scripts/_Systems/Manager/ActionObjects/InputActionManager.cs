/*
 * Routes pointer input either to dragging action objects or to a camera-rotation flag. On press, a
 * raycast against the action-object layers picks an object; if it has a defined input plane, it
 * takes a pooled holder stored under the input ID and starts the object's action animation. Each
 * hold re-places that holder's flat plane, activates it just long enough to raycast against it,
 * and passes the hit point to the object. Release clears rotation and returns the holder to the
 * pool. Init must run first, because it creates the pool and subscribes every handler.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

[System.Serializable]
public class CurrentActionObjectInfo
{
	[SerializeField]
	private ActionObject _currentActionObject;

	[SerializeField]
	private GameObject _actionObjectInputPlane;
	
	public GameObject ActionObjectInputPlane
	{
		get
		{
			return _actionObjectInputPlane;
		}
		set
		{
			_actionObjectInputPlane = value;
		}
	}

	public ActionObject CurrentActionObject
	{
		get
		{
			return _currentActionObject;
		}
		set
		{
			_currentActionObject = value;
		}
	}
}

public class InputActionManager : MonoSingleton<InputActionManager>
{

	#region Static public Variables
	public static string InputPlaneLayerName = "InputPlane";

	/// <summary>
	/// Used as the X and Z scale of each plane's box collider, with a Y scale of zero, so every
	/// plane is a flat 50 by 50 surface.
	/// </summary>
	public static float InputPlaneSize = 50;
	
	public static float RaycastDistance = 50f;
	#endregion
	
	#region Private variables
	private bool _rotatingCamera = false;
	
	private InputPlanePool _actObjInfoPool;

	private bool _canManipulateActionObject = true;

	private bool _canManipulateCamera = true;

	/// <summary>
	/// Maps each input ID to the holder it is dragging, so one input controls at most one object.
	/// </summary>
	private Dictionary<int,CurrentActionObjectInfo> _currentActionObjects = new Dictionary<int, CurrentActionObjectInfo>();

	private List<ActionObject> ListFinishedActionObjects = new List<ActionObject>();
	#endregion

	#region Properties
	private InputPlanePool ActObjInfoPool
	{
		get { return _actObjInfoPool; }
		set { _actObjInfoPool = value; }
	}

	private Dictionary<int,CurrentActionObjectInfo> CurrentActionObjects
	{
		get
		{
			return _currentActionObjects;
		}
		set
		{
			_currentActionObjects = value;
		}
	}

	public bool CanManipulateActionObject
	{
		get { return _canManipulateActionObject; }
		set 
		{ 
			_canManipulateActionObject = value; 
			// Turning manipulation off finishes and releases every active drag at once.
			if (!_canManipulateActionObject)
			{
				CancelCurrentAll();
			}
		}
	}

	public bool CanManipulteCamera
	{
		get { return _canManipulateCamera; }
		set
		{
			_canManipulateCamera = value;
			// Turning camera control off also clears any rotation already in progress.
			if (value == false)
			{
				StopRotatingCamera();
			}
		}
	}

	public bool RotatingCamera
	{
		get
		{
			return _rotatingCamera;
		}
		private set
		{
			_rotatingCamera = value;
		}
	}

	public int CurrentActionObjectsCount
	{
		get { return CurrentActionObjects.Count; }
	}

	public bool InActionObjectManipulation
	{
		get { return _currentActionObjects.Count > 0; }
	}
	#endregion

	#region Init() && Update()

	public override void Init()
	{
		base.Init();

		// Stops the invisible input planes from colliding physically with objects on the Default
		// layer.
		Physics.IgnoreLayerCollision( LayerMask.NameToLayer( InputPlaneLayerName ),
			LayerMask.NameToLayer( "Default" ),
		    true );

		ActObjInfoPool = new InputPlanePool( 2 );
 
		//Subscribe to events
		MonoSingleton<InputManagerAdvanced>.Instance.ClickedDown += Input_ClickedDown;
		MonoSingleton<InputManagerAdvanced>.Instance.ClickedUp += Input_ClickedUp;
		MonoSingleton<InputManagerAdvanced>.Instance.ClickedHold += Input_ClickedHold;
		MonoSingleton<InputManagerAdvanced>.Instance.RightClicked += Instance_RightClicked;
		MonoSingleton<InputManagerAdvanced>.Instance.StartedDoubleTouching += Instance_StartedDoubleTouching;
	}
	#endregion

	#region Base

	private void ShowInputPlane( CurrentActionObjectInfo newInfo, InputPlaneMarker definedInputPlane )
	{
		if( definedInputPlane == null || newInfo == null )
		{
			return;
		}
		definedInputPlane.SetPositionAndOrientation( newInfo.ActionObjectInputPlane );
	}


	#endregion

	#region Input

	private void Input_ClickedDown( InputInfoAdvanced info )
	{
		// Presses on UI zones are dropped entirely and do not start camera rotation either.
		if (info.ZoneFlags.ContainsUIZone())
		{
			return;
		}

        if (MonoSingleton<PlayerPowersManager>.Instance.CurrentPower == PlayerPowersEnum.TimeShiftSpheresPhase)
        {
            return;
        }
		
		if (CanManipulateActionObject == false)
		{
			// With manipulation disabled, a press can only rotate the camera.
			StartRotatingCamera(info.InputID);
			return;
		}

        //  Is this Input already in use?
		if (CurrentActionObjects.ContainsKey(info.InputID))
        {
            return;
        }

		var ray = Camera.main.ScreenPointToRay(info.CurrentScreenPosition);

		

		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, RaycastDistance,
			1 << LayerMask.NameToLayer( "ActionObjects"         ) 
            | 1 << LayerMask.NameToLayer( "BlockingColliders"    )
            | 1 << LayerMask.NameToLayer( "InventoryActionObjects" )
			| 1 << LayerMask.NameToLayer( "InventoryBlockingColliders" )
			| 1 << LayerMask.NameToLayer( "SpecialObject" )
			| 1 << LayerMask.NameToLayer( "SpecialInventoryObjects") 
			))

		{
			var actionObj = hit.collider.GetComponent<ActionObject>();

			if (actionObj == null)
			{
				// Colliders that do not carry an ActionObject themselves may point to one through
				// a reference component.
				var actionObjectRef = hit.collider.GetComponent<ActionObjectColliderReference>();
				if (actionObjectRef != null)
				{
					actionObj = actionObjectRef.ActionObjectReference;
				}
			}

			if ( actionObj != null )
			{
                // A single-finger object cannot be grabbed while anything else is held, and that
                // press also does not rotate the camera.
                if (actionObj.MultiFingerControl == false && CurrentActionObjectsCount >= 1)
                {
                    return;
                }

                // An object that another input already controls is ignored.
                if (actionObj.ControlledByInput != InputInfoAdvanced.DefaultIDNotUsed )
                {
                    return;
                }

				// A hit object without a defined input plane is neither dragged nor allowed to
				// start rotation.
				if (actionObj.DefinedInputPlane != null)
				{
					CurrentActionObjectInfo newInfo = ActObjInfoPool.GetObject();

					// When the pool yields no holder, for example because the input-plane layer is
					// missing, the press is dropped.
					if( newInfo == null )
						return;

					// The marker orientation is resolved from the hit point before ShowInputPlane
					// copies the marker's pose onto the holder's plane.
					actionObj.DefinedInputPlane.ResolveInputPlaneMarkerOrientation(hit.point);
					newInfo.CurrentActionObject = actionObj;
					CurrentActionObjects.Add(info.InputID, newInfo);
					ShowInputPlane( newInfo, actionObj.DefinedInputPlane );
					actionObj.SetActionHitPointPosition( hit.point );
					actionObj.InitActionAnimation(hit.point,info.InputID);
					
				}
			}
			else
			{
				StartRotatingCamera(info.InputID);
			}
		}
		else
		{
			StartRotatingCamera(info.InputID);
		}
	}

	private void StartRotatingCamera( int id )
	{
		// A second touch suppresses the start of rotation.
		if( MonoSingleton<InputManagerAdvanced>.Instance.TouchCount > 1 )
			return;

		if (CanManipulteCamera == false)
		{
			return;
		}

		// Rotation starts only when no object is being manipulated.
		if (CurrentActionObjects.Count == 0)
		{
			RotatingCamera = true;
		}
	}

	private void Input_ClickedHold( InputInfoAdvanced info )
	{
		if (CanManipulateActionObject == false)
		{
			return;
		}

		CurrentActionObjectInfo curObjInfo;
		if (CurrentActionObjects.TryGetValue(info.InputID, out curObjInfo))
		{
			// The plane is re-placed on every hold, so it follows the marker if the object moves.
			curObjInfo.CurrentActionObject.DefinedInputPlane.SetPositionAndOrientation(curObjInfo.ActionObjectInputPlane);	//in NON-UPDATE() can cause an error if actionobject becomes destroyed (but seemingly will never happen)
			// Planes stay inactive except around this raycast, so the input-plane layer mask can
			// only hit this holder's plane and never another one.
			curObjInfo.ActionObjectInputPlane.SetActive( true );
			Ray ray = Camera.main.ScreenPointToRay(info.CurrentScreenPosition);

			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, RaycastDistance, 1 << LayerMask.NameToLayer(InputPlaneLayerName)))
			{
				// When the ray misses the plane, either past its edges or beyond RaycastDistance,
				// the object is not updated on that frame.
				curObjInfo.CurrentActionObject.UpdateActionAnimation(hit.point);
			}
			curObjInfo.ActionObjectInputPlane.SetActive(false);
		}
	}

	private void Input_ClickedUp( InputInfoAdvanced info )
	{
		// Any release clears rotation, even one from an input that was not rotating.
		StopRotatingCamera();
		CancelCurrent(info.InputID);
	}

	public void StopRotatingCamera()
	{
		RotatingCamera = false;
	}

	private void Instance_RightClicked( InputManagerAdvanced.ZoneFlagsWrap zoneFlags )
	{
		StopRotatingCamera();
	}

	private void Instance_StartedDoubleTouching()
	{
		StopRotatingCamera();
	}

	#endregion
	#region Public functions


	/// <param name="id">Id</param>
	/// <returns>True, if it removed current ActionObject</returns>
	public bool CancelCurrent( int id )
	{
		bool ret = false;

		CurrentActionObjectInfo objInfo;

		if (CurrentActionObjects.TryGetValue(id, out objInfo ))
		{
			// The object is read before the holder goes back to the pool, because CleanUp nulls
			// CurrentActionObject.
			var actObj = objInfo.CurrentActionObject;

			ActObjInfoPool.ReleaseObject( objInfo );
			CurrentActionObjects.Remove( id );
			actObj.FinishActionAnimation();
			ret = true;
		}

		return ret;
	}

	public void CancelCurrentAll()
	{	
		for (int i = 0; i < CurrentActionObjects.Count; i++)
		{
			// The dictionary is read by position. Each successful cancel shrinks Count, so the
			// index is stepped back to revisit the same position. For example, with two entries
			// both are removed at index 0.
			var pair = CurrentActionObjects.ElementAt(i);
			if (CancelCurrent(pair.Key))
			{
				i--; //since we have removed one element
			}
		}

	}

	/// <summary>
	/// Returns true when any object currently held allows multi-finger control.
	/// </summary>
	public bool ExistsActionObjectWithMultiFingerControl()
	{
		for (int i = 0; i < CurrentActionObjects.Count; i++)
		{
			var pair = CurrentActionObjects.ElementAt(i);
			var curActObj = pair.Value;

			if (curActObj.CurrentActionObject.MultiFingerControl)
			{
				return true;
			}
		}

		return false;
	}
	#endregion
}

/// <summary>
/// Pool for ActionObject GameObject holders - indicates holders with actual ActionObject
/// </summary>
public class InputPlanePool : ObjectPool<CurrentActionObjectInfo>
{
    public InputPlanePool( int numberOfLimitedResources = 0 ) : base( numberOfLimitedResources ) { }

    /// <summary>
    /// Clears the holder so that a reused holder starts with no object and a hidden plane.
    /// </summary>
    protected override void CleanUp( CurrentActionObjectInfo po )
    {
        po.CurrentActionObject = null;
        po.ActionObjectInputPlane.SetActive( false );
    }

    protected override CurrentActionObjectInfo CreateNewPoolObject()
    {
        // NameToLayer returns -1 for an undefined layer. In that case no holder is built, and the
        // caller drops the press.
        if( LayerMask.NameToLayer( InputActionManager.InputPlaneLayerName ) == -1 )
        {
			Logging.LogWarning( "InputPlaneLayer Is Not Defined!!!" );
            return null;
        }

        CurrentActionObjectInfo curObjInfo = new CurrentActionObjectInfo();
        curObjInfo.CurrentActionObject = null;
        // A default BoxCollider has unit size, so the scale set below alone determines the plane's
        // extent.
        curObjInfo.ActionObjectInputPlane = new GameObject( "InputAction_InputPlane", typeof( BoxCollider ) );
        curObjInfo.ActionObjectInputPlane.transform.localScale = new Vector3( InputActionManager.InputPlaneSize, 0, InputActionManager.InputPlaneSize );
        // The plane is placed on the input-plane layer so that the hold raycast's mask can find
        // it. It is also created inactive, so it stays hidden until a hold activates it.
        curObjInfo.ActionObjectInputPlane.layer = LayerMask.NameToLayer( InputActionManager.InputPlaneLayerName );
        curObjInfo.ActionObjectInputPlane.SetActive( false );

        return curObjInfo;
    }
}
