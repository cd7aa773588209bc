/*
 * While the time-shift time-window phase is active, sets _Intensity, _Opacity and _Color on every
 * material in a serialized list. The values come from two curves and a gradient sampled at the
 * power manager's CurrentTimeHandlePosition. Start subscribes to PlayerPowerChanged; the handler
 * sets the phase flag only for TimeShiftTimeWindowPhase and clears it for any other power. Values
 * stay as last written once the phase ends.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class TimeShiftObjectControlerToMaterial : MonoBehaviour {

    const string PARAM_OPACITY = "_Opacity";
    const string PARAM_INTENSITY = "_Intensity";
    const string PARAM_COLOR = "_Color";

    [SerializeField]
    Gradient ColorGradient;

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
    List<Material> SharedMaterials = new List<Material>();

    public void Start()
    {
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
        SetFloatVal(IntensityCurve.Evaluate(MonoSingleton<PlayerPowersManager>.Instance.CurrentTimeHandlePosition), PARAM_INTENSITY);
        SetFloatVal(OpacityCurve.Evaluate(MonoSingleton<PlayerPowersManager>.Instance.CurrentTimeHandlePosition), PARAM_OPACITY);
        SetColorVal(ColorGradient.Evaluate(MonoSingleton<PlayerPowersManager>.Instance.CurrentTimeHandlePosition), PARAM_COLOR);
    }

    /// <summary>
    /// Writes the same value to each listed material in order, without checking that the property
    /// exists.
    /// </summary>
    void SetFloatVal(float setFloat, string propName)
    {
            for (int i = 0; i < SharedMaterials.Count; i++)
            {
                SharedMaterials[i].SetFloat(propName, setFloat);
            }
    }

    void SetColorVal(Color setColor, string propName)
    {
            for (int i = 0; i < SharedMaterials.Count; i++)
            {
                SharedMaterials[i].SetColor(propName, setColor);
            }
    }
}
