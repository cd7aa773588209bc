/*
 * Drives two material floats on this object's renderer from the player's time-shift handle while
 * the time-window phase is active. Start subscribes to PlayerPowerChanged, which sets or clears a
 * flag. While the flag is set, Update evaluates both curves at CurrentTimeHandlePosition and
 * writes _Intensity and _Opacity. The values stay as last written after the phase ends.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class TimeShiftObjectControler : MonoBehaviour {

    const string PARAM_OPACITY = "_Opacity";
    const string PARAM_INTENSITY = "_Intensity";

    /// <summary>
    /// The default curve is flat at 0, so intensity stays 0 until a curve is assigned; the opacity
    /// default is flat at 1.
    /// </summary>
    [SerializeField]
    private AnimationCurve _intensityCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 0f);

    public AnimationCurve IntensityCurve
    {
        get { return _intensityCurve; }
        set { _intensityCurve = value; }
    }

    [SerializeField]
    private AnimationCurve _opacityCurve = AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 1f);

    public AnimationCurve OpacityCurve
    {
        get { return _opacityCurve; }
        set { _opacityCurve = value; }
    }

    bool _InTimeWindowPhase;

    [SerializeField]
    private bool _useSharedMaterial = true;

    public bool UseSharedMaterial
    {
        get { return _useSharedMaterial; }
        set { _useSharedMaterial = value; }
    }

    private Renderer _TimeShiftObjectRenderer;

    private void Awake()
    {
        _TimeShiftObjectRenderer = GetComponent<Renderer>();
    }

    public void Start()
    {
        // Because it subscribes in Start, any power change raised before this object's Start is
        // not seen.
        MonoSingleton<PlayerPowersManager>.Instance.PlayerPowerChanged += Instance_PlayerPowerChanged;
    }

    void OnDestroy()
    {
        if (MonoSingleton<PlayerPowersManager>.InstanceExists())
        {
            MonoSingleton<PlayerPowersManager>.Instance.PlayerPowerChanged -= Instance_PlayerPowerChanged;
        }
    }

    private void Instance_PlayerPowerChanged(PlayerPowersEnum newPower)
    {
        // Any power other than TimeShiftTimeWindowPhase ends the phase.
        switch (newPower)
        {
            case PlayerPowersEnum.TimeShiftTimeWindowPhase:
                {
                    EnterTimeWindowPhase();
                    return;
                }
            default:
                {
                    LeaveTimeWindowPhase();
                    break;
                }
        }
    }

    private void EnterTimeWindowPhase()
    {
        _InTimeWindowPhase = true;
    }

    private void LeaveTimeWindowPhase()
    {
        _InTimeWindowPhase = false;
    }

    void Update()
    {
        if (!_InTimeWindowPhase)
        {
            return;
        }
            SetFloatVal(IntensityCurve.Evaluate(MonoSingleton<PlayerPowersManager>.Instance.CurrentTimeHandlePosition), PARAM_INTENSITY, UseSharedMaterial);
            SetFloatVal(OpacityCurve.Evaluate(MonoSingleton<PlayerPowersManager>.Instance.CurrentTimeHandlePosition), PARAM_OPACITY, UseSharedMaterial);
    }

    /// <summary>
    /// Shared mode writes to the shared material, so every renderer using it changes. Otherwise,
    /// renderer.material gives this renderer its own copy on first access. Either way, the property
    /// is checked on the shared material and skipped if it is missing.
    /// </summary>
    void SetFloatVal (float setFloat, string propName, bool useSharedMaterial)
    {
        if (useSharedMaterial)
        {
            if(_TimeShiftObjectRenderer.sharedMaterial.HasProperty(propName))
            {
                _TimeShiftObjectRenderer.sharedMaterial.SetFloat(propName, setFloat);
            }
        }
        else
        {
            if(_TimeShiftObjectRenderer.sharedMaterial.HasProperty(propName))
            {
                _TimeShiftObjectRenderer.material.SetFloat(propName, setFloat);
            }
        }
    }
}
