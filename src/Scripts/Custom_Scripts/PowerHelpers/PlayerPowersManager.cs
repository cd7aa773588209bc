using UnityEngine;

/// <summary>
/// Drzi aktualnu silu hraca (echo waves, time shift a jeho fazy) a jej dostupnost. Zmenu sily oznamuje eventom PlayerPowerChanged
/// a (ak sa ma) aj logike aktualnej stage ako PlayerPowerEventData, na ktory caka PlayerPowerChangedVerifier.
/// </summary>
public class PlayerPowersManager : MonoSingleton<PlayerPowersManager>
{
    #region Callbacks

    public delegate void PlayerPowerDelegate(PlayerPowersEnum newPower);
    public delegate void PowerEnabledDelegate(bool enabled);
    public delegate void TimeHandleDelegate(int newTimeWindow, float timeHandlePosition);

    /// <summary>
    /// Vola sa po kazdej zmene aktualnej sily.
    /// </summary>
    public event PlayerPowerDelegate PlayerPowerChanged;

    /// <summary>
    /// Vola sa pri posune time handle (v time window faze), s aktualnym time window a poziciou handle (0..1).
    /// </summary>
    public event TimeHandleDelegate TimeHandleChanged;

    /// <summary>
    /// Dostupnost jednotlivych sil (nastavuje AvailablePowersLogicNode).
    /// </summary>
    public event PowerEnabledDelegate echoPowerChanged;
    public event PowerEnabledDelegate timeShiftPowerChanged;
    public event PowerEnabledDelegate armGlovePowerChanged;

    /// <summary>
    /// Ci ma hrac vobec nejake sily (panel so silami sa ukaze/skryje).
    /// </summary>
    public event PowerEnabledDelegate specialPowersEnabled;

    #endregion

    #region DefinedData

    [SerializeField]
    private bool _canUseEchoWaves = false;
    [SerializeField]
    private bool _canUseTimeShift = false;
    [SerializeField]
    private bool _canUseArmGlove = false;
    [SerializeField]
    private bool _echoWavesPowerButtonActive = true;
    [SerializeField]
    private bool _timeShiftPowerButtonActive = true;
    [SerializeField]
    private float _powerArrowUpDelay = 2.0f;
    [SerializeField]
    private float _powerArrowDownDelay = 2.0f;
    [SerializeField]
    private float _echoGlobalShowSpeed = 1.0f;
    [SerializeField]
    private float _echoGlobalHideSpeed = 1.0f;
    [SerializeField]
    private float _closingEnergyStreamsAfterCorrectSymbol = 1.0f;

    public bool CanUseEchoWaves
    {
        get { return _canUseEchoWaves; }
        set
        {
            _canUseEchoWaves = value;
            if (echoPowerChanged != null)
            {
                echoPowerChanged(value);
            }
        }
    }

    public bool CanUseTimeShift
    {
        get { return _canUseTimeShift; }
        set
        {
            _canUseTimeShift = value;
            if (timeShiftPowerChanged != null)
            {
                timeShiftPowerChanged(value);
            }
        }
    }

    public bool CanUseArmGlove
    {
        get { return _canUseArmGlove; }
        set
        {
            _canUseArmGlove = value;
            if (armGlovePowerChanged != null)
            {
                armGlovePowerChanged(value);
            }
        }
    }

    /// <summary>
    /// Ci reaguje tlacidlo echo waves (vypina ho logika, ked hrac nema mat kontrolu nad hrou).
    /// </summary>
    public bool EchoWavesPowerButtonActive
    {
        get { return _echoWavesPowerButtonActive; }
        set { _echoWavesPowerButtonActive = value; }
    }

    /// <summary>
    /// Ci reaguje tlacidlo time shift (vypina ho logika, ked hrac nema mat kontrolu nad hrou).
    /// </summary>
    public bool TimeShiftPowerButtonActive
    {
        get { return _timeShiftPowerButtonActive; }
        set { _timeShiftPowerButtonActive = value; }
    }

    /// <summary>
    /// Oneskorenie vysunutia power arrow (v sekundach).
    /// </summary>
    public float PowerArrowUpDelay
    {
        get { return _powerArrowUpDelay; }
        set { _powerArrowUpDelay = Mathf.Max(0f, value); }
    }

    public float PowerArrowDownDelay
    {
        get { return _powerArrowDownDelay; }
        set { _powerArrowDownDelay = Mathf.Max(0f, value); }
    }

    /// <summary>
    /// Globalna rychlost zobrazenia/skrytia special objektov pri echo waves.
    /// </summary>
    public float EchoGlobalShowSpeed
    {
        get { return _echoGlobalShowSpeed; }
        set { _echoGlobalShowSpeed = Mathf.Max(0f, value); }
    }

    public float EchoGlobalHideSpeed
    {
        get { return _echoGlobalHideSpeed; }
        set { _echoGlobalHideSpeed = Mathf.Max(0f, value); }
    }

    /// <summary>
    /// Za kolko sekund sa zatvoria energy streams po spravnom symbole (pri prechode do time window fazy).
    /// </summary>
    public float ClosingEnergyStreamsAfterCorrectSymbol
    {
        get { return _closingEnergyStreamsAfterCorrectSymbol; }
        set { _closingEnergyStreamsAfterCorrectSymbol = Mathf.Max(0f, value); }
    }

    #endregion

    #region RunningValues

    private PlayerPowersEnum _currentPower = PlayerPowersEnum.NoneActivated;
    public PlayerPowersEnum CurrentPower
    {
        get { return _currentPower; }
    }

    // pocet time windows a default pozicia handle aktualnej anomalie (nastavuje StartEnterTimeShiftSpherePhase)
    private int NumberOfTimeWindows = 1;
    private float _defaultTimePosition = 0.5f;
    public float DefaultTimePosition
    {
        get { return _defaultTimePosition; }
    }

    private float _currentTimeHandlePosition = 0.5f;
    /// <summary>
    /// Pozicia time handle 0..1 (nastavuje slider v time window faze). Kazde nastavenie vola TimeHandleChanged.
    /// </summary>
    public float CurrentTimeHandlePosition
    {
        get { return _currentTimeHandlePosition; }
        set
        {
            _currentTimeHandlePosition = Mathf.Clamp01(value);
            if (TimeHandleChanged != null)
            {
                TimeHandleChanged(CurrentTimeWindow, _currentTimeHandlePosition);
            }
        }
    }

    /// <summary>
    /// Index time window (0 .. pocet-1), v ktorom je time handle.
    /// </summary>
    public int CurrentTimeWindow
    {
        get { return Mathf.Min(NumberOfTimeWindows - 1, Mathf.FloorToInt(CurrentTimeHandlePosition * NumberOfTimeWindows)); }
    }

    private PlayerPowerEventData _powerEventData = new PlayerPowerEventData();

    // zmena sily vyvolana pocas oznamovania inej zmeny (z handlera eventu) sa vykona az po nej, aby vsetci dostali zmeny v poradi
    private bool PowerChangeInProgress;
    private bool HasPendingPower;
    private PlayerPowersEnum PendingPower;
    private bool PendingSendEventToLogic;

    #endregion

    #region Powers

    /// <summary>
    /// Zmeni aktualnu silu hraca.
    /// </summary>
    /// <param name="newPower">nova sila</param>
    /// <param name="sendEventToLogic">TRUE ak sa ma zmena poslat aj logike aktualnej stage (PlayerPowerEventData); logicke nody
    /// menia silu s FALSE, aby sa logika nevolala sama sebou</param>
    public void ChangePower(PlayerPowersEnum newPower, bool sendEventToLogic)
    {
        if (PowerChangeInProgress)
        {
            HasPendingPower = true;
            PendingPower = newPower;
            PendingSendEventToLogic = sendEventToLogic;
            return;
        }

        PowerChangeInProgress = true;
        try
        {
            ApplyPower(newPower, sendEventToLogic);
            while (HasPendingPower)
            {
                HasPendingPower = false;
                ApplyPower(PendingPower, PendingSendEventToLogic);
            }
        }
        finally
        {
            PowerChangeInProgress = false;
            HasPendingPower = false;
        }
    }

    /// <summary>
    /// Anomalia v aktualnej stage spusta sphere fazu time shiftu: nastavi pocet time windows a default poziciu time handle.
    /// </summary>
    public void StartEnterTimeShiftSpherePhase(int numberOfTimeWindows, float defaultTimePosition)
    {
        NumberOfTimeWindows = Mathf.Max(1, numberOfTimeWindows);
        _defaultTimePosition = Mathf.Clamp01(defaultTimePosition);
        _currentTimeHandlePosition = _defaultTimePosition;

        ChangePower(PlayerPowersEnum.TimeShiftSpheresPhase, true);
    }

    public void callEventspecialPowersEnabled(bool enabled)
    {
        if (specialPowersEnabled != null)
        {
            specialPowersEnabled(enabled);
        }
    }

    /// <summary>
    /// Vycisti 4x4 datovu texturu (pre shader svetla okolo bodu), Apply() vola ten, kto ju potom plni.
    /// </summary>
    public void ClearDataTexture4x4(Texture2D dataTexture)
    {
        if (dataTexture == null)
        {
            return;
        }

        for (int x = 0; x < 4; x++)
        {
            for (int y = 0; y < 4; y++)
            {
                dataTexture.SetPixel(x, y, Color.clear);
            }
        }
    }

    private void ApplyPower(PlayerPowersEnum newPower, bool sendEventToLogic)
    {
        if (newPower == _currentPower)
        {
            return;
        }

        _currentPower = newPower;

        // sekundarne kamery: special objekty vidno len pri echo waves, time shifted objekty len pri time shifte (vo vsetkych jeho fazach)
        if (MonoSingleton<CameraManager>.InstanceExists() && MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
        {
            CameraPrimary primaryCamera = MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera;
            if (newPower == PlayerPowersEnum.EchoWaves) primaryCamera.TurnCameraForSpecialObjectsOn(); else primaryCamera.TurnCameraForSpecialObjectsOff();
            if (newPower == PlayerPowersEnum.NoneActivated || newPower == PlayerPowersEnum.EchoWaves) primaryCamera.TurnCameraForTimeShiftedObjectsOff(); else primaryCamera.TurnCameraForTimeShiftedObjectsOn();
        }

        // time window faza zacina s handle na default pozicii
        if (newPower == PlayerPowersEnum.TimeShiftTimeWindowPhase)
        {
            CurrentTimeHandlePosition = DefaultTimePosition;
        }

        if (PlayerPowerChanged != null)
        {
            PlayerPowerChanged(newPower);
        }

        if (sendEventToLogic)
        {
            SendPowerEventToCurrentStage(newPower);
        }
    }

    private void SendPowerEventToCurrentStage(PlayerPowersEnum power)
    {
        if (!MonoSingleton<StageManager>.InstanceExists())
        {
            return;
        }

        StageControl currentStageControl = MonoSingleton<StageManager>.Instance.CurrentStageControl;
        if (currentStageControl == null || currentStageControl.LogicHandler == null)
        {
            return;
        }

        _powerEventData.playerPower = power;
        currentStageControl.LogicHandler.NewEvent(_powerEventData);
    }

    #endregion
}
