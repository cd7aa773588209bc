/*
 * Fills the ambient, music and effects sliders from AudioMixerManager when the panel starts, and
 * drives master sound on or off from a two-entry switcher. LoadingAudio is raised around the
 * slider assignments. The switcher is then set to 1 when master volume is enabled, or 0 otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISwitchersSoundHandler : MonoBehaviour
{
    public UISwitcher switcherSoundEnable;
    public Slider sliderAmbient;
    public Slider sliderMusic;
    public Slider sliderSFX;

    void Start()
    {
        switcherSoundEnable.DelegateChangeSwitcherValue += changeValue;

        // this avoids unnecessary calls when we load sliders value
        MonoSingleton<AudioMixerManager>.Instance.LoadingAudio = true;

        sliderMusic.value = MonoSingleton<AudioMixerManager>.Instance.getMusicVol();
        sliderSFX.value = MonoSingleton<AudioMixerManager>.Instance.getSFXVol();
        sliderAmbient.value = MonoSingleton<AudioMixerManager>.Instance.getAmbientVol();

        MonoSingleton<AudioMixerManager>.Instance.LoadingAudio = false;

        int index = 0;
        if (MonoSingleton<AudioMixerManager>.Instance.getMasterVol())
        {
            index = 1;
        }
        else
        {
            index = 0;
        }

        switcherSoundEnable.initIndex(index);
    }

    /// <summary>
    /// Index 0 turns master sound off and 1 turns it on, matching the index chosen in Start; any
    /// other value changes nothing.
    /// </summary>
    void changeValue(int value)
    {
        if (value == 0)
        {
            MonoSingleton<AudioMixerManager>.Instance.setMasterVol(AudioMixerManager.MasterSoundEnabled.OFF);
        }
        else if (value == 1)
        {
            MonoSingleton<AudioMixerManager>.Instance.setMasterVol(AudioMixerManager.MasterSoundEnabled.ON);
        }
    }
}
