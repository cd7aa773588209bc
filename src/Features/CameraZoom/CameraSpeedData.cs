/*
 * Holds the camera's target and source follow-speed curves and an up-vector turn rate as an asset.
 * The curve setters ignore null, keeping the previous curve, and the up-vector speed is floored at
 * zero.
 */
using UnityEngine;

public class CameraSpeedData : ScriptableObject
{
    [SerializeField] private NormalizedXYCurve _targetFollowSpeed = new NormalizedXYCurve();
    [SerializeField] private NormalizedXYCurve _sourceFollowSpeed = new NormalizedXYCurve();
    [SerializeField] private float _vectorUpFollowSpeedDegPerSec = 90f;

    /// <summary>
    /// X - distance [0,1], Y - speed multiplier, where 1 is normal speed and 2 is double speed
    /// </summary>
    public NormalizedXYCurve SourceFollowSpeed
	{
        get { return _sourceFollowSpeed; }
        set
        {
            if (value == null)
                return;
            _sourceFollowSpeed = value;
        }
    }
    public NormalizedXYCurve TargetFollowSpeed
    {
        get { return _targetFollowSpeed; }
        set
        {
            if (value == null)
                return;
            _targetFollowSpeed = value;
        }
    }
    public float VectorUpFollowSpeed
	{
        get { return _vectorUpFollowSpeedDegPerSec; }
        // Stored in degrees per second; negative values become zero.
        set { _vectorUpFollowSpeedDegPerSec = Mathf.Max(0f,value); }
    }
}
