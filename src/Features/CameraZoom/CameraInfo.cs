/*
 * Holds camera distance, offset, type and angle-per-height settings as an asset.
 * CurrentCameraDistance is chosen on first read from the resolution manager's aspect ratio and is
 * cached afterwards. Aspect ratios below 1.55 use the lower-aspect distance and the rest use the
 * normal distance.
 */
using UnityEngine;

public class CameraInfo : ScriptableObject
{
    [SerializeField] private float _cameraDistance = 1f;
    [SerializeField] private float _cameraDistanceLowerAspectRatio = 1f;
    /// <summary>
    /// A negative value means the distance has not been chosen yet; the setter's 0.001 floor means
    /// an assigned value is never treated as unchosen.
    /// </summary>
    private float _currentCameraDistance = -1f;
    [SerializeField] private float _anglePerHeight = 100f;

    [SerializeField] private CameraTypeEnum _cameraType = CameraTypeEnum.AroundTargetWorld;
    [SerializeField] private Vector3 _targetOffset = GeneralMath.VECTOR3_ZERO;
    [SerializeField] private Vector3 _sourceOffset = GeneralMath.VECTOR3_ZERO;

    public float CameraDistance
	{
        get { return _cameraDistance; }
        set { _cameraDistance = Mathf.Max(0.001f,value); }
    }
    public float CameraDistanceLowerAspectRatio
    {
        get { return _cameraDistanceLowerAspectRatio; }
        set { _cameraDistanceLowerAspectRatio = Mathf.Max(0.001f, value); }
    }
    public float CurrentCameraDistance
	{
        get
		{
            if (_currentCameraDistance < 0)
			{
                // A 4:3 screen (about 1.33) takes the lower-aspect distance and 16:9 (about 1.78)
                // takes the normal one; the aspect ratio is read only on this first access.
                if (MonoSingleton<ResolutionManager>.Instance.aspectRatio < 1.55f)
                {
                    _currentCameraDistance = _cameraDistanceLowerAspectRatio;
                }
                else
                {
                    _currentCameraDistance = _cameraDistance;
                }
            }
            return _currentCameraDistance;
		}
        set { _currentCameraDistance = Mathf.Max(0.001f, value); }
    }
    public CameraTypeEnum CameraType
	{
        get { return _cameraType; }
        set { _cameraType = value; }
    }

    public float AnglePerHeight
	{
        get { return _anglePerHeight; }
        // Kept at 1 or more when set through the property.
        set { _anglePerHeight = Mathf.Max(1f, value); }
    }
    public Vector3 SourceOffset
	{
        get { return _sourceOffset; }
        set { _sourceOffset = value; }
    }
    public Vector3 TargetOffset
	{
        get { return _targetOffset; }
        set { _targetOffset = value; }
    }
}
