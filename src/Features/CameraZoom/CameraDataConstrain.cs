/*
 * Stores angular limits, default angles and an inertia curve for a camera as a ScriptableObject
 * asset. Each axis has a min and a max kept within 0 to 359.9999 degrees, a looped flag and an
 * Outside flag. When Outside is set, the allowed range is the arc outside min..max, passing
 * through 360. The span getters and default setters interpret the limits according to that flag,
 * while the looped flags are only stored.
 */
using UnityEngine;

public class CameraDataConstrain : ScriptableObject
{
    [SerializeField] private float _angleHorizontalMin = 0f;
    [SerializeField] private float _angleHorizontalMax = 50f;
    [SerializeField] private bool _angleHorizontalLooped = false;
    [SerializeField] private bool _angleHorizontalOutside = false;

    [SerializeField] private float _angleVerticalMin = 0f;
    [SerializeField] private float _angleVerticalMax = 50f;
    [SerializeField] private bool _angleVerticalLooped = false;
    [SerializeField] private bool _angleVerticalOutside = false;

    [SerializeField] private float _horizontalDefault = 0f;
    [SerializeField] private float _verticalDefault = 0f;
    [SerializeField] private NormalizedXYCurve _cameraMovementInertia = new NormalizedXYCurve();
    /// <summary>
    /// X - player handle input mod [0,1], Y - curve
    /// </summary>
    public NormalizedXYCurve CameraMovementInertia
    {
        get { return _cameraMovementInertia; }
        set
        {
            // A null assignment is ignored, keeping the previous curve.
            if (value == null)
                return;
            _cameraMovementInertia = value;
        }
    }
    public float AngleHorizontalMin
	{
        get { return _angleHorizontalMin; }
        // The new value is capped at the current max before the range clamp, so raising both
        // bounds above the old max needs Max set first; with max 50, setting 70 stores 50.
        set { _angleHorizontalMin = Mathf.Clamp(Mathf.Min(value,AngleHorizontalMax),0f,359.9999f); }
    }

    public float AngleHorizontalMax
    {
        get { return _angleHorizontalMax; }
        // The new value is raised to at least the current min, mirroring the Min setter.
        set { _angleHorizontalMax = Mathf.Clamp(Mathf.Max(value, AngleHorizontalMin), 0f, 359.9999f); }
    }
    public bool AngleHorizontalLooped
	{
        get { return _angleHorizontalLooped; }
        set { _angleHorizontalLooped = value; }
    }
    public bool AngleHorizontalOutside
	{
        get { return _angleHorizontalOutside; }
        set { _angleHorizontalOutside = value; }
    }

    public float HorizontalSpan
	{
        get
		{
            if (AngleHorizontalOutside)
			{
                // Example: with min 30, max 300 and Outside set, the span is 30 + 360 - 300 = 90,
                // the arc running from 300 through 0 to 30.
                return AngleHorizontalMin + 360f - AngleHorizontalMax;
            }
            return AngleHorizontalMax - AngleHorizontalMin;
		}
    }

    public float AngleVerticalMin
    {
        get { return _angleVerticalMin; }
        set { _angleVerticalMin = Mathf.Clamp(Mathf.Min(value, AngleVerticalMax), 0f, 359.9999f); }
    }

    public float AngleVerticalMax
    {
        get { return _angleVerticalMax; }
        set { _angleVerticalMax = Mathf.Clamp(Mathf.Max(value, AngleVerticalMin), 0f, 359.9999f); }
    }
    public bool AngleVerticalLooped
    {
        get { return _angleVerticalLooped; }
        set { _angleVerticalLooped = value; }
    }
    public bool AngleVerticalOutside
    {
        get { return _angleVerticalOutside; }
        set { _angleVerticalOutside = value; }
    }

    public float VerticalSpan
    {
        get
        {
            if (AngleVerticalOutside)
            {
                return AngleVerticalMin + 360f - AngleVerticalMax;
            }
            return AngleVerticalMax - AngleVerticalMin;
        }
    }

    public float HorizontalDefault
    {
        get { return _horizontalDefault; }
        set
        {
            if (AngleHorizontalOutside)
            {
                // Values at or below min are shifted up by 360 so they can be clamped into [max,
                // min + 360]. With min 30 and max 300, a value of 10 becomes 370 and stays
                // unclamped, while 100 is clamped up to 300. The result is then normalised by the
                // helper.
                float checkedVal = value <= AngleHorizontalMin ? (value + 360f) : value;
                _horizontalDefault = HelperFunctions.SimpleAngleNormalizationDEG(Mathf.Clamp(checkedVal, AngleHorizontalMax, AngleHorizontalMin + 360f));
            }
            else
            {
                // Without Outside, the default is clamped directly into [min, max].
                _horizontalDefault = Mathf.Clamp(value, AngleHorizontalMin, AngleHorizontalMax);
            }
        }
    }
    public float VerticalDefault
    {
        get { return _verticalDefault; }
        set
        {
            if (AngleVerticalOutside)
            {
                float checkedVal = value <= AngleVerticalMin ? (value + 360f) : value;
                // Vertical default follows the same Outside logic as the horizontal one.
                _verticalDefault = HelperFunctions.SimpleAngleNormalizationDEG(Mathf.Clamp(checkedVal, AngleVerticalMax, AngleVerticalMin + 360f));
            }
            else
            {
                _verticalDefault = Mathf.Clamp(value, AngleVerticalMin, AngleVerticalMax);
            }
        }
    }
}
