/*
 * Tuning data for a movable object: speed, snap speed and inertia curves, two minimum movement
 * thresholds and an accepted direction parameter. The threshold setters enforce a floor of
 * 0.00001. The curve and direction setters store values unchecked, including null.
 */
using UnityEngine;

public class AnimatorMovableSimpleData : ScriptableObject {

    [SerializeField]
    private float _acceptedDirectionParam = 0.0f;
    [SerializeField]
    private NormalizedXYCurve _speed = new NormalizedXYCurve();
    [SerializeField]
    private NormalizedXYCurve _snapSpeed = new NormalizedXYCurve();
    /// <summary>
    /// Unlike speed and snap speed, inertia does not use the default constructor. It starts from a
    /// curve that is flat at 1 across 0..1.
    /// </summary>
    [SerializeField]
    private NormalizedXYCurve _inertia = new NormalizedXYCurve(AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 1.0f), 1.0f, 1.0f);
    [SerializeField]
    private float _minimalMovement = 0.00001f;
    [SerializeField]
    private float _minimalSnappingMovement = 0.00001f;

    public NormalizedXYCurve Inertia
    {
        get
        {
            return _inertia;
        }

        set
        {
            _inertia = value;
        }
    }

    public NormalizedXYCurve SnapSpeed
    {
        get
        {
            return _snapSpeed;
        }

        set
        {
            _snapSpeed = value;
        }
    }

    public NormalizedXYCurve Speed
    {
        get
        {
            return _speed;
        }

        set
        {
            _speed = value;
        }
    }

    public float MinimalSnappingMovement
    {
        get
        {
            return _minimalSnappingMovement;
        }

        // Uses the same floor as MinimalMovement, and that floor equals both defaults, so 0
        // becomes 0.00001.
        set
        {
            _minimalSnappingMovement = Mathf.Max(0.00001f, value);
        }
    }

    public float MinimalMovement
    {
        get
        {
            return _minimalMovement;
        }

        set
        {
            _minimalMovement = Mathf.Max(0.00001f, value);
        }
    }

    public float AcceptedDirectionParam
    {
        get
        {
            return _acceptedDirectionParam;
        }

        set
        {
            _acceptedDirectionParam = value;
        }
    }
}
