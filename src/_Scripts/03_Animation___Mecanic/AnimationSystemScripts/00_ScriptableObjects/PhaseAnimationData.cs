/*
 * Describes a phase animation: its duration, whether it loops, and a curve that reshapes the
 * phase, linear from (0,0) to (1,1) by default.
 */
using UnityEngine;

public class PhaseAnimationData : ScriptableObject
{

    [SerializeField]
    private bool _loop = false;

    [SerializeField]
    private float _animationTime = 1.0f;

    [SerializeField]
    private AnimationCurve _phaseModificatorCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    public float AnimationTime
    {
        get
        {
            return _animationTime;
        }

        // Floored at 0.001 so the duration stays positive; 0 or negative input becomes 0.001.
        set
        {
            _animationTime = Mathf.Max(0.001f, value);
        }
    }

    public bool Loop
    {
        get
        {
            return _loop;
        }

        set
        {
            _loop = value;
        }
    }

    public AnimationCurve PhaseModificatorCurve
    {
        get
        {
            return _phaseModificatorCurve;
        }

        // Null is ignored and the previous curve is kept.
        set
        {
            if (value == null)
            {
                return;
            }
            _phaseModificatorCurve = value;
        }
    }
}
