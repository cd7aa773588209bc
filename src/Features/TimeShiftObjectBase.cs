/*
 * Shows the anomaly renderers and signals the logic handler only when three conditions hold: the
 * player is in the time-window phase, the linked anomaly's progress is open, and the current time
 * window falls in a configured interval. Awake subscribes to the power manager's time-handle and
 * power changes, and both run RendererRefresh. Subclasses override the handlers and call the base
 * to add animation on top. In every other case the renderers are disabled and no signal is sent.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class TimeShiftObjectBase : IdentifiableComponent
{
    /// <summary>
    /// When left null, the progress check passes.
    /// </summary>
    [SerializeField] public TimeAnomalyObject _timeAnomalyObject;
    [SerializeField] private List<Renderer> _anomalyRenderers = new List<Renderer>();
    [SerializeField] private List<TimeWindowInterval> _timeWindows = new List<TimeWindowInterval>();

    /// <summary>
    /// A single event-data object is reused for every signal, with its CustomSignal overwritten
    /// before each send.
    /// </summary>
    CustomSignalEventData SignalData = new CustomSignalEventData();

    public List<Renderer> AnomalyRenderers
	{
        get { return _anomalyRenderers; }
        set { _anomalyRenderers = value; }
    }
    public List<TimeWindowInterval> TimeWindows
	{
        get { return _timeWindows; }
        private set
        {
            if (value == null)
                return;

            _timeWindows = value;
        }
    }

    public override void Awake()
    {
        base.Awake();

        MonoSingleton<PlayerPowersManager>.Instance.TimeHandleChanged += Instance_TimeHandleChanged;
        MonoSingleton<PlayerPowersManager>.Instance.PlayerPowerChanged += Instance_PlayerPowerChanged;

        // Sets the initial visibility, which needs the power manager singleton to exist during
        // Awake.
        RendererRefresh();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        if (MonoSingleton<PlayerPowersManager>.InstanceExists())
        {
            MonoSingleton<PlayerPowersManager>.Instance.TimeHandleChanged -= Instance_TimeHandleChanged;
            MonoSingleton<PlayerPowersManager>.Instance.PlayerPowerChanged -= Instance_PlayerPowerChanged;
        }
    }

    private TimeWindowInterval In_CorrectTimeWindow()
    /// <summary>
    /// Finds time window for current time window
    /// </summary>
    /// <returns>Is null if there is no time window contained in current time window</returns>
    {
        // Null entries are skipped and the first interval containing the current window wins.
        for (int i = 0; i < TimeWindows.Count; i++)
        {
            if (TimeWindows[i] == null)
                continue;
            if (TimeWindows[i].IsInInterval(MonoSingleton<PlayerPowersManager>.Instance.CurrentTimeWindow))
            {
                return TimeWindows[i];
            }
        }
        return null;
    }

    protected virtual void Instance_PlayerPowerChanged(PlayerPowersEnum newPower)
    {
        RendererRefresh();
    }
    protected virtual void Instance_TimeHandleChanged(int newTimeWindow, float timeHandlePosition)
    {
        RendererRefresh();
    }
    bool InCorrectProgress()
	{
        if (_timeAnomalyObject == null)
            return true;
        return _timeAnomalyObject.InCorrectProgress();
    }

    private void RendererRefresh()
    {
        // Leaving the time-window phase or closing the anomaly's progress hides every anomaly
        // renderer.
        if (MonoSingleton<PlayerPowersManager>.Instance.CurrentPower != PlayerPowersEnum.TimeShiftTimeWindowPhase || !InCorrectProgress())
        {
            if (AnomalyRenderers != null)
            {
                for (int i = 0; i < AnomalyRenderers.Count; i++)
                {
                    AnomalyRenderers[i].enabled = false;
                }
            }
            return;
        }
        TimeWindowInterval checkedWindow = In_CorrectTimeWindow();
        // A window outside every interval also hides them.
        if (checkedWindow == null)
        {
            if (AnomalyRenderers != null)
            {
                for (int i = 0; i < AnomalyRenderers.Count; i++)
                {
                    AnomalyRenderers[i].enabled = false;
                }
            }
            return;
        }
        if (AnomalyRenderers != null)
        {
            for (int i = 0; i < AnomalyRenderers.Count; i++)
            {
                AnomalyRenderers[i].enabled = true;
            }
        }
        // The signal is sent on every refresh that passes, which means on each handle change
        // inside a window, not only when the window is entered.
        SendSignal(checkedWindow.WindowSignal, checkedWindow.SinalLogicReciever);
    }

    private void SendSignal(string singal, ObjectID logicReciever)
    {
        SignalData.CustomSignal = singal;
        LogicHandler.SendSignalToLogicHandler(logicReciever, SignalData);
    }
}
