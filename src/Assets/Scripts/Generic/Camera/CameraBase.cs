using UnityEngine;

/// <summary>
/// Requires the object to have a Camera component
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraBase : MonoBehaviour {

	private Camera _cameraComponent = null;

	/// <summary>
	/// The Cached Camera component of this object
	/// </summary>
	public Camera CameraComponent
	{
		get { return _cameraComponent; }
		protected set { _cameraComponent = value; }
	}

	virtual public void Start(){}

	virtual public void Awake()
	{
		// Cached once here so the on/off helpers need no lookup; Awake runs before any Start, so
		// other scripts can use CameraComponent from their Start.
		CameraComponent = GetComponent<Camera>();
	}
	virtual public void Update(){}
	virtual public void LateUpdate(){}

	/// <summary>
	/// Method to turn the camera component of this object on.
	/// </summary>
	public void TurnCameraComponentOn()
	{
		CameraComponent.enabled = true;
	}

	/// <summary>
	/// Method to turn the camera component of this object off.
	/// </summary>
	public void TurnCameraComponentOff()
	{
		CameraComponent.enabled = false;
	}
}
