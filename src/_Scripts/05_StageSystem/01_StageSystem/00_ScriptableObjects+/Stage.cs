/*
 * Describes one stage of a stages graph. It holds the stage type, camera info and constraint,
 * source and target phase animation data, final camera speed and lighting. It also holds smoothing
 * and grey-out flags, a save-on-enter flag and its outgoing transitions. A stage points back to
 * its parent StagesGraph, and the setters for the parent and the name ignore null. The transition
 * list can be replaced only from inside the class, so callers add and remove transitions on the
 * returned list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stage : ScriptableObject {

    [SerializeField]
    private StagesGraph _parentGraph;

    [SerializeField]
    private StageTypeEnum _stageType;

    [SerializeField]
    private CameraInfo _cameraInfo;
    [SerializeField]
    private CameraDataConstrain _cameraConstraint;

    /// <summary>
    /// The source and target phase data are separate asset references, so they may point to the
    /// same asset or be left null.
    /// </summary>
    [SerializeField]
    private PhaseAnimationData _sourcePhaseAnimationData;
    [SerializeField]
    private PhaseAnimationData _targetPhaseAnimationData;

    [SerializeField]
    private CameraSpeedData _finalSpeedData;

    [SerializeField]
    private StageLightData _stageLightData;

    [SerializeField]
    public bool NoSmoothingSource = false;
    [SerializeField]
    public bool NoSmoothingTarget = false;

    public bool DoNotGreyOutPowers = false;
    public bool DoNotGreyOutItems = true;

    [SerializeField]
    private string _stageName = "New stage";
    [SerializeField]
    private bool _useGLobalSpeedDataAsFinal = true;

    [SerializeField]
    private List<Transition> _listOfTransitions = new List<Transition>();


    [SerializeField]
    private bool _saveStageOnEnter = true;

    public StagesGraph ParentGraph
    {
        get
        {
            return _parentGraph;
        }

        // Null is ignored, so once the parent is set it can be changed but not cleared through
        // this property.
        set
        {
            if (value == null)
            {
                return;
            }
            _parentGraph = value;
        }
    }

    public bool SaveStageOnEnter
    {
        get
        {
            return _saveStageOnEnter;
        }
        set
        {
            _saveStageOnEnter = value;
        }
    }

    public StageLightData StageLightData
    {
        get
        {
            return _stageLightData;
        }

        set
        {
            _stageLightData = value;
        }
    }

    /// <summary>
    /// A stored flag that defaults to true. Setting it does not clear or override FinalSpeedData
    /// here, so both values coexist.
    /// </summary>
    public bool UseGlobalSpeedDataAsFinal
    {
        get
        {
            return _useGLobalSpeedDataAsFinal;
        }

        set
        {
            _useGLobalSpeedDataAsFinal = value;
        }
    }

    public CameraSpeedData FinalSpeedData
    {
        get
        {
            return _finalSpeedData;
        }

        set
        {
            _finalSpeedData = value;
        }
    }

    public PhaseAnimationData TargetPhaseAnimationData
    {
        get
        {
            return _targetPhaseAnimationData;
        }

        set
        {
            _targetPhaseAnimationData = value;
        }
    }
    
    public PhaseAnimationData SourcePhaseAnimationData
    {
        get
        {
            return _sourcePhaseAnimationData;
        }

        set
        {
            _sourcePhaseAnimationData = value;
        }
    }

    public string StageName
    {
        get
        {
            return _stageName;
        }

        // Null is ignored, but an empty name is accepted.
        set
        {
            if (value == null)
            {
                return;
            }
            this._stageName = value;
        }
    }

    /// <summary>
    /// Returns the live list, not a copy. Transition is a plain serializable class, so each stage
    /// holds its transitions' data inline.
    /// </summary>
    public List<Transition> Transitions
    {
        get
        {
            return _listOfTransitions;
        }
        private set
        {
            _listOfTransitions = value;
        }
    }

    public StageTypeEnum StageType
    {
        get
        {
            return _stageType;
        }

        set
        {
            _stageType = value;
        }
    }

    public CameraInfo CameraInfo
    {
        get
        {
            return _cameraInfo;
        }

        set
        {
            _cameraInfo = value;
        }
    }

    public CameraDataConstrain CameraConstraint
    {
        get
        {
            return _cameraConstraint;
        }

        set
        {
            _cameraConstraint = value;
        }
    }

    private void Test()
    {
    }
}
