/*
 * Owns the list of stages in a graph and a global camera speed data asset. The stage list can be
 * replaced only internally, so callers edit the returned list in place.
 */
using System.Collections.Generic;
using UnityEngine;

public class StagesGraph : ScriptableObject {

    [SerializeField]
    private CameraSpeedData _globalCameraSpeedData;

    [SerializeField]
    private List<Stage> _listOfStages = new List<Stage>();

    public CameraSpeedData GlobalCameraSpeedData
    {
        get
        {
            return _globalCameraSpeedData;
        }

        set
        {
            _globalCameraSpeedData = value;
        }
    }

    public List<Stage> Stages
    {
        get
        {
            return _listOfStages;
        }
        private set
        {
            _listOfStages = value;
        }
    }
}
