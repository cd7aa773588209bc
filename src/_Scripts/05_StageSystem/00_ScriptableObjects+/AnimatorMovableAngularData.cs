/*
 * Extends the simple movable data with settings for 2D movement: a movement type, an invert flag,
 * a maximum line delta and a minimal movement threshold.
 */
using UnityEngine;

public class AnimatorMovableAngularData : AnimatorMovableSimpleData {

    [SerializeField]
    private Movement2DTypeEnum _mov2D_MovementType = Movement2DTypeEnum.None;
    [SerializeField]
    private bool _mov2D_InvertMovement = false;
    [SerializeField]
    private float _mov2D_LineDeltaMax = 0.01f;
    [SerializeField]
    private float _mov2D_MinimalMovement = 0.001f;

    public Movement2DTypeEnum Mov2D_MovementType
    {
        get
        {
            return _mov2D_MovementType;
        }

        set
        {
            _mov2D_MovementType = value;
        }
    }

    public bool Mov2D_InvertMovement
    {
        get
        {
            return _mov2D_InvertMovement;
        }

        set
        {
            _mov2D_InvertMovement = value;
        }
    }

    public float Mov2D_LineDeltaMax
    {
        get
        {
            return _mov2D_LineDeltaMax;
        }

        set
        {
            // Negative values become 0.
            _mov2D_LineDeltaMax = Mathf.Max(0.0f, value);
        }
    }

    public float Mov2D_MinimalMovement
    {
        get
        {
            return _mov2D_MinimalMovement;
        }

        // Floored at 0.00001, below its 0.001 default, so any threshold down to that floor can be
        // set. Zero or negative input becomes 0.00001.
        set
        {
            _mov2D_MinimalMovement = Mathf.Max(0.00001f, value);
        }
    }
}
