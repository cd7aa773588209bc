/*
 * Maps 0–1 volumes for sound effects, music and ambient sound onto exposed AudioMixer parameters,
 * toggles master sound, and switches mixer snapshots as the pause menu opens or closes. Each
 * setter stores its value and then saves the profile unless LoadingAudio is set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;

public class AudioMixerManager : MonoSingleton<AudioMixerManager> {
	
	private const float DELAY_SAVE_SETTINGS = 0.2f;
	
	public enum MasterSoundEnabled {OFF, ON }
	
	public AudioMixer masterMixer;
	public AudioMixerGroup soundEffectsMixerGroup;

	/// <summary>
	/// Each setter runs its input through this curve and lerps between MinIntensityLevel and
	/// MaxIntensityLevel. With the default linear curve, an input of 0.5 gives Lerp(-80, 0, 0.5) =
	/// -40.
	/// </summary>
	public AnimationCurve SoundIntensityCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
	public float MinIntensityLevel = -80.0f;
	public float MaxIntensityLevel = 0.0f;

	private float CurrentSFXVol = 1.0f;
	private float CurrentMusicVol = 1.0f;
	private float CurrentAmbientVol = 1.0f;
	private MasterSoundEnabled masterEnabled = MasterSoundEnabled.ON;
	private bool loadingAudio = false;
	
	public AudioMixerSnapshot GameAudioSnapshot;
	public AudioMixerSnapshot GamePausedAudioSnapshot;
	public float SnapShotTransitionTime = 0.2f; 
	#region Lifecycle
	public override void Init ()
	{
		base.Init();
		// The subscription is made only when a pause menu manager exists in the scene. Without
		// one, the mixer stays on the game snapshot.
		if(PauseMenuManager.InstanceExistsInScene())
		{
			PauseMenuManager.Instance.PauseMenuChangedEvent += Instance_PauseMenuChangedEvent;
		}
		
		// A transition time of zero applies the game snapshot at once when Init runs.
		GameAudioSnapshot.TransitionTo(0.0f);
	}

	void Instance_PauseMenuChangedEvent (bool pauseMenuShowed)
	{
		if(pauseMenuShowed)
		{
			GamePausedAudioSnapshot.TransitionTo(SnapShotTransitionTime);	
		}
		else
		{
			GameAudioSnapshot.TransitionTo(SnapShotTransitionTime);
		}
	}
	
	#endregion
	
	public bool LoadingAudio
	{
		get{ return loadingAudio; }
		set{ loadingAudio = value; }
	}
	
	public void setSFXVol(float sfxVol)
	{
		CurrentSFXVol = sfxVol;
		masterMixer.SetFloat("sfxVol", Mathf.Lerp(MinIntensityLevel,MaxIntensityLevel,SoundIntensityCurve.Evaluate(sfxVol)));
		saveSoundSettings();
	}

	public void setMusicVol(float musicVol)
	{
		CurrentMusicVol = musicVol;
		masterMixer.SetFloat("musicVol", Mathf.Lerp(MinIntensityLevel,MaxIntensityLevel,SoundIntensityCurve.Evaluate(musicVol)));
		saveSoundSettings();
	}

	public void setAmbientVol(float ambientVol)
	{
		CurrentAmbientVol = ambientVol;
		masterMixer.SetFloat("ambientVol", Mathf.Lerp(MinIntensityLevel,MaxIntensityLevel,SoundIntensityCurve.Evaluate(ambientVol)));
		saveSoundSettings();
	}
	
	public void setMasterVol(MasterSoundEnabled enabled)
	{
		masterEnabled = enabled;
		// The enum is cast to the curve input, with OFF as 0 and ON as 1. With the default curve,
		// master volume therefore becomes -80 or 0.
		masterMixer.SetFloat("masterVol", Mathf.Lerp(MinIntensityLevel,MaxIntensityLevel,SoundIntensityCurve.Evaluate((float)enabled)));
		saveSoundSettings();
	}

	public float getSFXVol()
	{
		return CurrentSFXVol;
	}

	public float getMusicVol()
	{
		return CurrentMusicVol;
	}

	public float getAmbientVol()
	{
		return CurrentAmbientVol;
	}

		
	public bool getMasterVol()
	{
		bool result = false;
		
		if(masterEnabled == MasterSoundEnabled.ON)
		{
			result = true;
		}
		else if(masterEnabled == MasterSoundEnabled.OFF)
		{
			result = false;
		}
		
		return result;
	}
	
	public void saveSoundSettings()
	{
		// While LoadingAudio is true, the setters only update the mixer and the cached values, so
		// applying stored settings does not trigger a save.
		if(!LoadingAudio)
		{
			// Restarting the coroutine cancels any pending delayed save, along with any other
			// coroutine on this component, so a burst of changes leaves a single delayed save.
			StopAllCoroutines () ;
			StartCoroutine(DelayedSave(DELAY_SAVE_SETTINGS));
			ProfileManager.Instance.saveProfile();
		}
	}
	
	private IEnumerator DelayedSave(float time)
	{
		yield return new WaitForSeconds(time);
		ProfileManager.Instance.saveProfile();
	}
}
