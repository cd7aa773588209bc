/*
 * Serializable transition data, held inline in a stage's transition list. It stores the
 * destination and previous stage, a copy flag, a duration, an easing curve and optional camera
 * speed data. It also stores flags for global speed data, default settings and editing. The
 * setters keep the duration non-negative and refuse a null curve.
 */
using System;
using UnityEngine;

[Serializable]
public class Transition {

    [SerializeField]
    private bool _editingTransitionData = false;

    [SerializeField]
    private CameraSpeedData _cameraSpeedData;
    [SerializeField]
    private Stage _destination;
    [SerializeField]
    private Stage _previousStage;

    [SerializeField]
    private bool _copyPreviousStage;

    [SerializeField]
    private float _transitionTime;

    /// <summary>
    /// Both flags default to true while the camera speed reference starts null, so a new transition
    /// has no speed data of its own.
    /// </summary>
    [SerializeField]
    private bool _useGlobalSpeedData = true;

    [SerializeField]
    private bool _useDefaultSettings = true;

    /// <summary>
    /// Defaults to the identity curve, which maps 0 to 0 and 1 to 1.
    /// </summary>
    [SerializeField]
    private AnimationCurve _transitionCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    public AnimationCurve TransitionCurve
    {
        get
        {
            return _transitionCurve;
        }

        set
        {
            if (value == null)
            {
                return;
            }
            _transitionCurve = value;
        }
    }

    public float TransitionTime
    {
        get
        {
            return _transitionTime;
        }

        // Negative durations become 0, so -0.5 is stored as 0; 0 itself is allowed.
        set
        {
            _transitionTime = Mathf.Max(0.0f, value);
        }
    }

    public bool UseDefaultSettings
    {
        get
        {
            return _useDefaultSettings;
        }

        set
        {
            _useDefaultSettings = value;
        }
    }

    public bool UseGlobalSpeedData
    {
        get
        {
            return _useGlobalSpeedData;
        }

        set
        {
            _useGlobalSpeedData = value;
        }
    }

    public CameraSpeedData CameraSpeedData
    {
        get
        {
            return _cameraSpeedData;
        }

        set
        {
            _cameraSpeedData = value;
        }
    }

    public Stage Destination
    {
        get
        {
            return _destination;
        }

        set
        {
            _destination = value;
        }
    }

    public Stage PreviousStage
    {
        get
        {
            return _previousStage;
        }

        set
        {
            _previousStage = value;
        }
    }

    public bool CopyPreviousStage
    {
        get
        {
            return _copyPreviousStage;
        }

        set
        {
            _copyPreviousStage = value;
        }
    }

    public bool EditingTransitionData
    {
        get
        {
            return _editingTransitionData;
        }

        set
        {
            _editingTransitionData = value;
        }
    }

    /// <summary>
    /// Returns true only when the editing flag is set and CameraSpeedData is assigned. With editing
    /// off it returns false even if speed data exists, and with editing on but no speed data it
    /// also returns false.
    /// </summary>
    public bool EditingAndCameraDataCorrect ()
    {
        if (!EditingTransitionData)
        {
            return false;
        }

        if (this.CameraSpeedData == null)
        {
            return false;
        }

        return true;
    }
}
