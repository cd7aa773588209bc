/*
 * Connects a UI Slider to PlayerPowersManager. Entering the time-window phase resets the slider to
 * DefaultTimePosition. Slider changes are written to CurrentTimeHandlePosition only while that
 * phase is the current power.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeShiftWindowPhaseSlider : MonoBehaviour
{
    public RectTransform    SliderKnob;

    private Slider          Slid;

    void Awake()
    {
        Slid = GetComponent<Slider>();
        MonoSingleton<PlayerPowersManager>.Instance.PlayerPowerChanged += Instance_PlayerPowerChanged;

        if (SliderKnob != null)
        {
            // The knob is registered as a TimeShiftSlider game zone only when it is assigned.
            MonoSingleton<InputManagerAdvanced>.Instance.RegisterNewGameZone(InputManagerAdvanced.GameZoneType.TimeShiftSlider, SliderKnob);
        }
    }

    void OnDestroy()
    {
        if (MonoSingleton<PlayerPowersManager>.InstanceExists())
        {
            MonoSingleton<PlayerPowersManager>.Instance.PlayerPowerChanged -= Instance_PlayerPowerChanged;
        }
    }

    void Instance_PlayerPowerChanged(PlayerPowersEnum newPower)
    {
        if (newPower == PlayerPowersEnum.TimeShiftTimeWindowPhase)
        {
            Slid.value = MonoSingleton<PlayerPowersManager>.Instance.DefaultTimePosition;
        }
    }

    public void TimeShiftWindowsPhaseSliderChanged(float value)
    {
        // Values are dropped in any other phase, so the handle position follows the slider only
        // during the time-window phase.
        if (MonoSingleton<PlayerPowersManager>.Instance.CurrentPower != PlayerPowersEnum.TimeShiftTimeWindowPhase)
        {
            return;
        }

        MonoSingleton<PlayerPowersManager>.Instance.CurrentTimeHandlePosition = value;
    }
}
