/*
 * Starts the time-shift sphere phase when the player is in one of this object's stages during the
 * anomaly phase and its progress nodes allow it. Power changes and stage entries both run
 * CheckStartingSyncingPhase. That check marks this object as the last starter, in a static field
 * shared by all instances, and asks the power manager to enter the sphere phase with this object's
 * window count and default time position. Entering a stage outside the list while this object's
 * sphere phase is active switches the power back to the anomaly phase.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeAnomalyObject : IdentifiableComponent
{
    [SerializeField] private ValueNode _anomalyStartNode;
    [SerializeField] private ValueNode _anomalyEndNode;
    [SerializeField] private int _numberOfTimeWindows = 1;
    [SerializeField] private float _defaultTimePosition = 0.5f;

    [SerializeField] private List<Stage> _anomalyStages = new List<Stage>();

    /// <summary>
    /// Only one instance is marked at a time; the mark decides which object reverts the sphere
    /// phase when the player leaves its stages.
    /// </summary>
    private static TimeAnomalyObject LastStartedTimeAnomalyObject = null;
    public float DefaultTimePosition
	{
        get { return _defaultTimePosition; }
        set { _defaultTimePosition = Mathf.Clamp01(value); }
    }
    public int NumberOfTimeWindows
	{
        get { return _numberOfTimeWindows; }
        set { _numberOfTimeWindows = Mathf.Max(1,value); }
    }

    public ValueNode AnomalyEndNode
	{
        get { return _anomalyEndNode; }
        set { _anomalyEndNode = value; }
    }
    public ValueNode AnomalyStartNode
	{
        get { return _anomalyStartNode; }
        set { _anomalyStartNode = value; }
    }

    public List<Stage> AnomalyStages
	{
        get { return _anomalyStages; }
        set { _anomalyStages = value; }
    }
    public override void Awake()
    {
        base.Awake();
        // Both singletons must exist when Awake runs, since the subscriptions happen here.
        MonoSingleton<PlayerPowersManager>.Instance.PlayerPowerChanged += Instance_PlayerPowerChanged;
        MonoSingleton<StageManager>.Instance.NewStageEnter += Instance_NewStageEnter;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        if (MonoSingleton<PlayerPowersManager>.InstanceExists())
        {
            MonoSingleton<PlayerPowersManager>.Instance.PlayerPowerChanged -= Instance_PlayerPowerChanged;
        }
        if (MonoSingleton<StageManager>.InstanceExists())
        {
            MonoSingleton<StageManager>.Instance.NewStageEnter -= Instance_NewStageEnter;
        }
    }

    public override void Start()
    {
        base.Start();
    }

    private void Instance_NewStageEnter(Stage oldStage, Stage stage)
    {
        CheckStartingSyncingPhase();
        RefreshAnomaly(MonoSingleton<PlayerPowersManager>.Instance.CurrentPower);

        // The start check runs first, so a stage change can start this anomaly before the revert
        // test. The revert applies only when this object started the current sphere phase and the
        // new stage is not in its list.
        if (this == LastStartedTimeAnomalyObject
            && MonoSingleton<PlayerPowersManager>.Instance.CurrentPower == PlayerPowersEnum.TimeShiftSpheresPhase
            && !IsStageInMyList(MonoSingleton<StageManager>.Instance.CurrentStageControl.ControledStage))
        {
            LastStartedTimeAnomalyObject = null;
            MonoSingleton<PlayerPowersManager>.Instance.ChangePower(PlayerPowersEnum.TimeShiftAnomalyPhase, true);
        }
    }

    private void Instance_PlayerPowerChanged(PlayerPowersEnum newPower)
    {
        // The mark is cleared once the power leaves the sphere phase, so a later stage change
        // cannot revert through this object; the check reads CurrentPower, not the newPower
        // argument.
        if (this == LastStartedTimeAnomalyObject
            && MonoSingleton<PlayerPowersManager>.Instance.CurrentPower != PlayerPowersEnum.TimeShiftSpheresPhase)
        {
            LastStartedTimeAnomalyObject = null;
        }
        CheckStartingSyncingPhase();
    }

    private void CheckStartingSyncingPhase()
    {
        // Without a current stage control or controlled stage, nothing can be matched, so the
        // check stops.
        if (MonoSingleton<StageManager>.Instance.CurrentStageControl == null)
            return;
        if (MonoSingleton<StageManager>.Instance.CurrentStageControl.ControledStage == null)
            return;

        if (MonoSingleton<PlayerPowersManager>.Instance.CurrentPower != PlayerPowersEnum.TimeShiftAnomalyPhase)
            return;

        if (IsStageInMyList(MonoSingleton<StageManager>.Instance.CurrentStageControl.ControledStage)
            && InCorrectProgress())
        {
            LastStartedTimeAnomalyObject = this;
            MonoSingleton<PlayerPowersManager>.Instance.StartEnterTimeShiftSpherePhase(NumberOfTimeWindows, DefaultTimePosition);
        }
    }

    public bool InCorrectProgress()
	{
        // Missing nodes leave the anomaly unrestricted. Otherwise the window is open after the
        // start node turns true and until the end node turns true; start true with end false
        // returns true, and both true returns false.
        if (AnomalyStartNode == null || AnomalyEndNode == null)
            return true;

        return AnomalyStartNode.GetValueAsBool && !AnomalyEndNode.GetValueAsBool;
    }

    private bool IsStageInMyList(Stage checkedStage)
    {
        if (checkedStage == null)
            return false;
        // Null entries are skipped and stages are matched by reference.
        for (int i = 0; i < AnomalyStages.Count;i++)
        {
            if (AnomalyStages[i] == null)
                continue;
            if (AnomalyStages[i] == checkedStage)
                return true;
        }
        return false;
    }

    private void RefreshAnomaly(PlayerPowersEnum currentPower)
    {
    }
}
