/*
 * Scales a serialized AnimationCurve so that its input runs over 0..Max_X and its output over
 * 0..Max_Y. The constructors assign through the properties, so the clamps apply there too, and the
 * default curve is a straight line from (0,0) to (1,1).
 */
using System;
using UnityEngine;

/// <summary>
///     A normalized curve based on an AnimationCurve.
///     <br>Maximum X and Y of the curve can be modified.</br>
/// </summary>
[Serializable]
public class NormalizedXYCurve
{
    #region Attributes

    [SerializeField]
    private AnimationCurve _curve = AnimationCurve.Linear(0, 0, 1, 1);
    [SerializeField]
    private float _maxX = 1f;
    [SerializeField]
    private float _maxY = 1f;

    #endregion

    #region Constructors

    public NormalizedXYCurve() { } // For deserialization,

    public NormalizedXYCurve(float maxX, float maxY)
    {
        Max_Y = maxY;
        Max_X = maxX;
    }

    public NormalizedXYCurve(AnimationCurve curve, float maxX, float maxY)
    {
        Curve = curve;
        Max_X = maxX;
        Max_Y = maxY;
    }

    #endregion

    public AnimationCurve Curve
    {
        get { return _curve; }
        set
        {
            // A null curve is ignored, so the previous curve stays in place.
            if (value == null) return;
            _curve = value;
        }
    }

    public float Max_Y
    {
        get { return _maxY; }
        set { _maxY = Mathf.Max(0, value); }
    }

    public float Max_X
    {
        get { return _maxX; }
        // The floor of 0.001 keeps Evaluate from dividing by zero.
        set { _maxX = Mathf.Max(0.001f, value); }
    }

    public float Evaluate(float value)
    {
        // Input is normalized by Max_X. For example, with Max_X 10, Max_Y 5 and value 4, the curve
        // is evaluated at 0.4, which gives 2 for the default line.
        return Curve.Evaluate(value / Max_X) * Max_Y;
    }
}
