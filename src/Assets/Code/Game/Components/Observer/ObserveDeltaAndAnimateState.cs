/*
 * Turns movement deltas reported by a simple animator into a scrubbed position in an Animator
 * state, and sends a logic signal once enough movement has built up. Awake hashes the state name
 * once, so a later change to StateName does not change which state is played. Start resets the
 * value and subscribes the delta handler, and OnDestroy unsubscribes it. While the observer is
 * active, the Animator's own speed is held at 0, so only the handler moves the state's normalized
 * time through Play.
 */
using UnityEngine;

public class ObserveDeltaAndAnimateState : BaseObserver {

  /// <summary>
  /// Chooses which deltas add to the running value: only positive ones, only negative ones, the
  /// absolute value of every delta, or every delta with its sign.
  /// </summary>
  public enum ObserverDeltaCumulation { Positive, Negative, PositiveNegativeToPositive, Both }

  [Header( "Observer info" )]
  [SerializeField]
  ActionAnimatorTriggerMovableSimpleBase _simpleAnimator;
  [SerializeField]
  Animator _observingAnimator;
  [SerializeField]
  ObjectID _logicHandlerID;
  [SerializeField]
  string _signalValue;
  [SerializeField]
  ObserverDeltaCumulation cumulationObserver;
  [SerializeField]
  string _stateName = "anim";

  [Header( "DeltaInformation" )]
  [SerializeField]
  float _triggerValue = 0.25f;
  [SerializeField]
  bool _positiveCumulation = true;
  [SerializeField]
  float _speedAnim = 10;

  float _currentValue;

  int IDStateName;

  public ActionAnimatorTriggerMovableSimpleBase SimpleAnimator {
    get {
      return _simpleAnimator;
    }

    set {
      _simpleAnimator = value;
    }
  }

  public Animator ObservingAnimator {
    get {
      return _observingAnimator;
    }

    set {
      _observingAnimator = value;
    }
  }

  public string StateName {
    get {
      return _stateName;
    }

    set {
      // Null or empty names are ignored and the previous name is kept.
      if ( string.IsNullOrEmpty( value ) ) {
        return;
      }
      _stateName = value;
    }
  }

  public override bool ObserverActive {
    get {
      return base.ObserverActive;
    }

    set {
      // Freezing the Animator while active keeps it from advancing the state by itself, so the
      // normalized time set by the handler holds; turning the observer off restores normal
      // playback speed.
      base.ObserverActive = value;
      if ( ObservingAnimator != null ) {
        if ( value ) {
          ObservingAnimator.speed = 0;
        }
        else {
          ObservingAnimator.speed = 1;
        }
      }
    }
  }

  public float TriggerValue {
    get {
      return _triggerValue;
    }

    set {
      _triggerValue = value;
    }
  }

  public float SpeedAnim {
    get {
      return _speedAnim;
    }

    set {
      _speedAnim = value;
    }
  }

  public ObjectID LogicHandlerID {
    get {
      return _logicHandlerID;
    }

    set {
      _logicHandlerID = value;
    }
  }

  public string SignalValue {
    get {
      return _signalValue;
    }

    set {
      _signalValue = value;
    }
  }

  public ObserverDeltaCumulation CumulationObserver {
    get {
      return cumulationObserver;
    }

    set {
      cumulationObserver = value;
    }
  }

  public float CurrentValue {
    get {
      return _currentValue;
    }

    set {
      _currentValue = value;
    }
  }


  void Awake() {
    IDStateName = Animator.StringToHash( _stateName );
  }

  public override void Start() {
    base.Start();
    
    // The running value starts at zero before the subscription, so no earlier movement counts.
    CurrentValue = 0;
    if ( SimpleAnimator != null ) {
      SimpleAnimator.AnimatorMovementDelta += LinearAnimator_AnimatorMovementDelta;
    }
  }

  public void OnDestroy() {
    if ( SimpleAnimator != null ) {
      SimpleAnimator.AnimatorMovementDelta -= LinearAnimator_AnimatorMovementDelta;
    }
  }

  /// <summary>
  /// Example with SpeedAnim 10 in Positive mode: a delta of 0.02 adds 0.2, and a delta of -0.02
  /// adds nothing.
  /// </summary>
  void LinearAnimator_AnimatorMovementDelta( float movementDelta ) {
    if ( !ObserverActive ) {
      return;
    }

    if ( CumulationObserver == ObserverDeltaCumulation.Positive ) {
      if ( movementDelta > 0 ) {
        CurrentValue += movementDelta * SpeedAnim;
      }
    }
    else if ( CumulationObserver == ObserverDeltaCumulation.Negative ) {
      if ( movementDelta < 0 ) {
        CurrentValue += movementDelta * SpeedAnim;
      }
    }
    else if ( CumulationObserver == ObserverDeltaCumulation.PositiveNegativeToPositive ) {
      CurrentValue += System.Math.Abs( movementDelta * SpeedAnim );
    }
    else {
      CurrentValue += movementDelta * SpeedAnim;
    }

    // The absolute running value is used as normalized time on layer 0, so Negative mode still
    // plays the state forward; with TriggerValue 0.25, the second 0.02 delta in the example above
    // reaches 0.4 and sends the signal.
    ObservingAnimator.Play( IDStateName, 0, Mathf.Abs( CurrentValue ) );
    // The value is not reset here, so once it reaches the threshold the signal is sent again on
    // every later delta while the observer is active.
    if ( Mathf.Abs( CurrentValue ) >= TriggerValue ) {
      LogicHandler.SendSignalToLogicHandler( LogicHandlerID, SignalValue );
    }
  }
}
