/*
 * Plays a looping clip whose volume follows how far the object moved or turned since the previous
 * frame. The volume fades toward that target, and playback stops one second after it goes silent.
 * Awake sets up the required AudioSource. A coroutine then waits two frames before taking the
 * first transform sample, so changes made during setup make no sound. After that, Update samples
 * local position and rotation every frame.
 */
using UnityEngine;
using System.Collections;

[RequireComponent( typeof( AudioSource ) )]
public class AudibleObject : MonoBehaviour {

  [SerializeField]
  AudioClip Clip;

  [SerializeField]
  public bool AudioOnPositionChange = false;
  [SerializeField]
  public bool AudioOnRotationChange = false;

  [SerializeField]
  [Range( 0, 1 )]
  public float VolumeModificator = 1.0f;

  [SerializeField]
  [Range( 0, 10 )]
  private float VolumeFallOffSpeed = 2.0f;

  [SerializeField]
  [Range( 0, 1 )]
  public float MinDistance = 0.0001f;
  [SerializeField]
  private NormalizedXYCurve _positionVolumeCurve = new NormalizedXYCurve(1, 0.1f);

  [SerializeField]
  [Range( 0, 45 )]
  public float MinAngle = 1f;
  [SerializeField]
  private NormalizedXYCurve _rotationVolumeCurve = new NormalizedXYCurve(1, 5f);


  [Header( "InitValue or SetFromOutside" )]
  [SerializeField]
  public bool AudibleObjectEnabled = true;

  AudioSource _aSource;
  public AudioSource ASource { get { return _aSource; } private set { _aSource = value; } }


  /// <summary>
  /// A single cached one-second wait used by WaitForStop, so playback stops one second after the
  /// volume reaches zero.
  /// </summary>
  WaitForSeconds WaitingObject = new WaitForSeconds( 1.0f );
  Vector3 PositionBefore;
  Vector3 PositionNow;
  Quaternion RotationBefore;
  Quaternion RotationNow;
  float VolumeTarget;
  float VolumeCurrent;
  bool WaitingToStopAudio = false;

  public NormalizedXYCurve PositionVolumeCurve {
    get { return _positionVolumeCurve; }

    set {
      if ( value == null ) {
        return;
      }
      _positionVolumeCurve = value;
    }
  }

  public NormalizedXYCurve RotationVolumeCurve {
    get { return _rotationVolumeCurve; }
    set {
      if ( value == null ) {
        return;
      }
      _rotationVolumeCurve = value;
    }
  }

  void Awake() {
    ASource = GetComponent<AudioSource>();
    _aSource.clip = Clip;
    _aSource.loop = true;
    _aSource.playOnAwake = false;
    _aSource.volume = 0;
    _aSource.outputAudioMixerGroup = MonoSingleton<AudioMixerManager>.Instance.soundEffectsMixerGroup;
  }
  bool readyToUse = false;
  void Start() {
    StartCoroutine( GetReady() );
  }
  IEnumerator GetReady() {
    yield return 0;
    yield return 0;
    PositionNow = transform.localPosition;
    PositionBefore = transform.localPosition;
    RotationNow = transform.localRotation;
    RotationBefore = RotationNow;
    VolumeTarget = 0;
    VolumeCurrent = 0;
    readyToUse = true;
  }

  void Update() {
    if ( !readyToUse ) {
      return;
    }

    if ( AudibleObjectEnabled ) {
      float positionVolume = 0;
      float rotationVolume = 0;
      if ( AudioOnPositionChange ) {
        PositionBefore = PositionNow;
        PositionNow = transform.localPosition;
        // Distance is measured in local space between consecutive frames; a move at or below
        // MinDistance leaves positionVolume at 0.
        float distance = Vector3.Distance( PositionNow, PositionBefore );
        if ( distance > MinDistance ) {
          positionVolume = _positionVolumeCurve.Evaluate(distance);
        }
      }
      

      if ( AudioOnRotationChange ) {
        RotationBefore = RotationNow;
        RotationNow = transform.localRotation;
        float angle = Quaternion.Angle(RotationBefore, RotationNow);
        if ( angle > MinAngle ) {
          rotationVolume = RotationVolumeCurve.Evaluate(angle);
        }
      }

      // The louder of the two sources is used; the two are not added together.
      VolumeTarget = Mathf.Max( positionVolume, rotationVolume );
    }
    else {
      VolumeTarget = 0;
    }
    
    // The volume moves toward its target by VolumeFallOffSpeed per second in either direction and
    // is clamped so it does not overshoot; with speed 2 at 60 frames per second, each frame
    // changes it by about 0.033, so a fade from 1 to 0 takes half a second.
    if(VolumeTarget <= VolumeCurrent)
      VolumeCurrent = Mathf.Clamp( VolumeCurrent - VolumeFallOffSpeed * Time.deltaTime, VolumeTarget, 1 );
    else
      VolumeCurrent = Mathf.Clamp( VolumeCurrent + VolumeFallOffSpeed * Time.deltaTime, 0, VolumeTarget );

    // The pause menu mutes the output without touching VolumeCurrent, so the sound comes back at
    // its faded level.
    ASource.volume = VolumeCurrent * VolumeModificator * ( MonoSingleton<PauseMenuManager>.Instance.PauseMenuShowed ? 0 : 1f );

    // Any audible volume cancels a pending stop and starts playback again if it had stopped.
    if ( ASource.volume > 0 ) {
      if ( !ASource.isPlaying || WaitingToStopAudio ) {
        StopAllCoroutines();
        WaitingToStopAudio = false;
        if ( !ASource.isPlaying )
          ASource.Play();
      }
    }
    else if ( ASource.isPlaying && !WaitingToStopAudio ) {
      StopAllCoroutines();
      WaitingToStopAudio = false;
      StartCoroutine( WaitForStop() );
    }

  }

  IEnumerator WaitForStop() {
    WaitingToStopAudio = true;
    yield return WaitingObject;
    ASource.Stop();
    WaitingToStopAudio = false;
  }
}
