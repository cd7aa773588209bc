/*
 * Plays one clip on the AudioSource of its own game object and manages that playback's volume,
 * fades and end of life. AudioManager instantiates it and calls StartAudio once; the effective
 * volume is item volume times sub-item volume times a fade factor, clamped to 0..1. Both end
 * methods run the EndWithFadeOut coroutine, which ramps the fade factor to zero and then sets
 * AudioFinished; the manager polls that flag to destroy the objects it tracks, while
 * EndAudioAndDestroy makes the object destroy itself. Coroutines are started by name so that
 * StopCoroutine("FadeIn") can cancel a running fade-in.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class AudioObject : MonoBehaviour
{
    public bool UseUnscaledTime;

    public bool Is3DAmbientSound;

    #region PublicProperties

    public string AudioItemName { get { return _audioItemName; } }

    public bool AudioFinished { get { return _audioFinished; } }

    public float FadeInTime { get { return _FadeInTime; } }

    public float FadeOutOnStopTime { get { return _FadeOutOnStopTime; } }

    public AudioSource ObjectAudioSource
    {
        get
        {
            if (_objectAudioSource == null)
            {
                _objectAudioSource = GetComponent<AudioSource>();
            }
            return _objectAudioSource;
        }
    }
    #endregion

    #region PrivateProperties
    private string _audioItemName = string.Empty;

    private bool _audioFinished;

    private float _FadeInTime;
    private float _FadeOutOnStopTime;
    private float _ItemVolume = 1.0F;
    private float _SubItemVolume = 1.0F;

    private float _fadeVolModificator = 1.0F;

    private AudioSource _objectAudioSource;

    #endregion

    public void StartAudio(AudioClip audioClip, string audioItemName, float itemVolume, float subItemVolume, bool loop, bool stopWhenSceneLoads, float fadeInTime, float fadeOutOnStopTime)
    {
        // A null clip is treated as an immediate stop, so the object still goes through the
        // fade-out and reports AudioFinished.
        if (audioClip == null)
        {
            EndAudio();
            return;
        }

        _FadeInTime = fadeInTime;
        _FadeOutOnStopTime = fadeOutOnStopTime;

        _ItemVolume = itemVolume;
        _SubItemVolume = subItemVolume;

        ObjectAudioSource.loop = loop;

        _audioItemName = audioItemName;

        ObjectAudioSource.clip = audioClip;
        RefreshAudioSourceVolume();
        ObjectAudioSource.Play();

        // One-shot clips schedule their own end after the clip length; looping clips play until
        // something stops them.
        if (!loop)
            StartCoroutine("DeathTimer", audioClip.length);

        // Keeps the object alive across scene loads; otherwise it goes away with the scene.
        if (!stopWhenSceneLoads)
            DontDestroyOnLoad(gameObject);

        if (_FadeInTime != 0f)
        {
            StartCoroutine("FadeIn");
        }
    }

    /// <summary>
    /// Example: item 0.8, sub-item 0.5 and fade 1 give 0.4; item 2 with sub-item 1 would give 2,
    /// clamped to 1.
    /// </summary>
    private float GetCurrentVolume()
    {
        return Mathf.Clamp01(_ItemVolume * _SubItemVolume * _fadeVolModificator);
    }

    private void RefreshAudioSourceVolume()
    {
        ObjectAudioSource.volume = GetCurrentVolume();
    }

    private IEnumerator FadeIn()
    {
        float fadeInElapsedTime = 0f;
        while (fadeInElapsedTime < _FadeInTime)
        {
            // Phase is taken before adding the frame time, so the first frame plays at volume 0;
            // with a 2 s fade and 0.5 s frames the factor steps 0, 0.25, 0.5, 0.75 and is then set
            // to 1 after the loop.
            float phase = fadeInElapsedTime / _FadeInTime;
            fadeInElapsedTime += UseUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;

            _fadeVolModificator = Mathf.Lerp(0f, 1f, phase);
            RefreshAudioSourceVolume();
            yield return 0;
        }
        _fadeVolModificator = 1.0F;
        RefreshAudioSourceVolume();
    }

    private IEnumerator EndWithFadeOut(bool destroyOnEnd)
    {
        if (_FadeOutOnStopTime != 0f)
        {
            float fadeOutOnStopElapsedTime = 0f;

            // Fades from the current factor, so stopping during a fade-in fades down from the
            // partial volume instead of jumping to full.
            float startingFadeVolMod = _fadeVolModificator;
            while (fadeOutOnStopElapsedTime < _FadeOutOnStopTime)
            {
                float phase = fadeOutOnStopElapsedTime / _FadeOutOnStopTime;
                fadeOutOnStopElapsedTime += UseUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;

                _fadeVolModificator = Mathf.Lerp(startingFadeVolMod, 0f, phase);
                RefreshAudioSourceVolume();
                yield return 0;
            }
            _fadeVolModificator = 0F;
            RefreshAudioSourceVolume();
        }

        // Also reached directly when the fade-out time is zero, which ends the sound at once.
        _fadeVolModificator = 0F;
        _audioFinished = true;
        RefreshAudioSourceVolume();

        if (destroyOnEnd)
            Destroy(gameObject);
    }

    public void Pause()
    {
        ObjectAudioSource.Pause();
    }

    public void UnPause()
    {
        ObjectAudioSource.UnPause();
    }

    private IEnumerator DeathTimer(float clipLength)
    {
        // WaitForSeconds runs in scaled time regardless of UseUnscaledTime, so a zero time scale
        // holds this timer.
        yield return new WaitForSeconds(clipLength);
        EndAudio();
    }

    public void EndAudio()
    {
        // Cancels a running fade-in so that it cannot push the fade factor back up while the
        // fade-out lowers it.
        StopCoroutine("FadeIn");
        StartCoroutine("EndWithFadeOut", false);
    }

    public void EndAudioAndDestroy()
    {
        StopCoroutine("FadeIn");
        StartCoroutine("EndWithFadeOut", true);
    }
}
