/*
 * Plays a one-shot sound through the shared audio manager when the object moves or turns past a
 * threshold between frames, with a cooldown between sounds. Sampling starts two frames after the
 * stage manager reports that loading has finished, so objects placed during loading do not make
 * sounds. The subscription is removed on destroy, but only if the manager still exists.
 */
using UnityEngine;
using System.Collections;

public class AudibleObjectSingleSound : MonoBehaviour {
  [Header( "Enable components" )]
  [SerializeField]
  public bool AudioOnPositionChange = false;
  [SerializeField]
  public bool AudioOnRotationChange = false;
    
  [Header("Positioning")]
  [SerializeField]
  Transform parentPosition;

  [SerializeField]
  [Range( 0, 1 )]
  public float MinDistance = 0.0001f;
  
  [SerializeField]
  [Range( 0, 45 )]
  public float MinAngle = 1f;

  [Header("Audio clip")]
  [SerializeField]
  string itemName;

  [SerializeField]
  public bool AudibleObjectEnabled = true;

  [SerializeField]
  float delay = 1.0f;
  /// <summary>
  /// Cleared when a sound plays and set again by TimerForNextSound after delay seconds, so at most
  /// one sound plays in each delay period.
  /// </summary>
  bool readyForNextSound = true;


  Vector3 PositionBefore;
  Vector3 PositionNow;
  Quaternion RotationBefore;
  Quaternion RotationNow;
  
  

  void Awake() {
    MonoSingleton<StageManager>.Instance.LoadingFinishedEvent += Instance_LoadingFinishedEvent;
  }

  void OnDestroy() {
    if ( MonoSingleton<StageManager>.InstanceExists() ) {
      MonoSingleton<StageManager>.Instance.LoadingFinishedEvent -= Instance_LoadingFinishedEvent;
    }
  }

  bool readyToUse = false; 
  void Instance_LoadingFinishedEvent() {
    StartCoroutine( GetReady() );
  }
  IEnumerator GetReady() {
    yield return 0;
    yield return 0;
    PositionNow = transform.localPosition;
    PositionBefore = transform.localPosition;
    RotationNow = transform.localRotation;
    RotationBefore = RotationNow;
    readyToUse = true;
  }

  void Update() {
    if ( !readyToUse ) {
      return;
    }

    if ( AudibleObjectEnabled ) {
      if ( AudioOnPositionChange ) {
        PositionBefore = PositionNow;
        PositionNow = transform.localPosition;
        float distance = Vector3.Distance( PositionNow, PositionBefore );
        // Transform samples update every frame, even during the cooldown, so movement made while
        // waiting is not saved up for later.
        if ( distance > MinDistance && readyForNextSound ) {
          readyForNextSound = false;
          MonoSingleton<AudioManager>.Instance.PlayAudioSound( itemName, transform.position, parentPosition );
          StartCoroutine( TimerForNextSound() );
        }
      }

      if ( AudioOnRotationChange ) {
        RotationBefore = RotationNow;
        RotationNow = transform.localRotation;
        float angle = Quaternion.Angle(RotationBefore, RotationNow);
        // Position and rotation share one cooldown flag, so if both pass their thresholds in the
        // same frame, only the position sound plays.
        if ( angle > MinAngle && readyForNextSound ) {
          readyForNextSound = false;
          MonoSingleton<AudioManager>.Instance.PlayAudioSound( itemName, transform.position, parentPosition );
          StartCoroutine( TimerForNextSound() );
        }
      }
    }
  }

  /// <summary>
  /// Each sound creates a new wait, and delay is read at that moment, so a change to it applies
  /// from the next sound on.
  /// </summary>
  IEnumerator TimerForNextSound() {
    yield return new WaitForSeconds(delay);
    readyForNextSound = true;
  }
}
