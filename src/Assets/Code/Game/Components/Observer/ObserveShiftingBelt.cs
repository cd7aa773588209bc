/*
 * Feeds movement deltas from a simple animator into a float shader property and wraps the running
 * value into the range 0 to 1. Start caches the property ID, subscribes the handler and, when
 * InitParam is set, writes the starting value. Each delta then updates the value and writes it to
 * the renderer's material.
 */
using UnityEngine;

public class ObserveShiftingBelt : BaseObserver, ObserverSimpleAnimator {
  [SerializeField]
  enum ObserverDeltaCumulation { Positive, Negative, PositiveNegativeToPositive, Both }

  public ActionAnimatorTriggerMovableSimpleBase SimpleAnimator;
  public Renderer RendererToSet;

  [SerializeField]
  ObserverDeltaCumulation cumulationObserverer = ObserverDeltaCumulation.Both;

  public string ParamName = "_TimeProp";
  public float deltaModificator = 1;
  public bool UseSharedMaterial = true;
  public bool InitParam = true;

  float currentVal;

  public float CurrentVal {
    get {
      return currentVal;
    }
    set {
      // Mathf.Repeat wraps the value, so 0.9 plus 0.3 becomes 0.2 and -0.1 becomes 0.9.
      currentVal = Mathf.Repeat( value, 1 );
    }
  }

  int CashedParam;
  public override void Start() {
    base.Start();
    CashedParam = Shader.PropertyToID( ParamName );
    SimpleAnimator.AnimatorMovementDelta += SimpleAnimator_AnimatorMovementDelta;
    if ( InitParam ) {
      Refresh( currentVal );
    }
  }


  void Refresh( float val ) {
    // With UseSharedMaterial the value goes to the shared material, so every renderer that uses it
    // sees the change; otherwise the renderer's own material instance is written.
    if ( UseSharedMaterial ) {
      RendererToSet.sharedMaterial.SetFloat( CashedParam, currentVal );
    }
    else {
      RendererToSet.material.SetFloat( CashedParam, currentVal );
    }
  }

  /// <summary>
  /// The mode chooses which deltas count, as in the enum, and deltaModificator scales each delta
  /// before the value is wrapped.
  /// </summary>
  private void SimpleAnimator_AnimatorMovementDelta( float movementDelta ) {
    if ( !ObserverActive ) {
      return;
    }

    if ( cumulationObserverer == ObserverDeltaCumulation.Positive ) {
      if ( movementDelta > 0 ) {
        CurrentVal += movementDelta * deltaModificator;
      }
    }
    else if ( cumulationObserverer == ObserverDeltaCumulation.Negative ) {
      if ( movementDelta < 0 ) {
        CurrentVal += movementDelta * deltaModificator;
      }
    }
    else if ( cumulationObserverer == ObserverDeltaCumulation.PositiveNegativeToPositive ) {
      CurrentVal += System.Math.Abs( movementDelta * deltaModificator );
    }
    else {
      CurrentVal += movementDelta * deltaModificator;
    }
    Refresh( currentVal );

  }

  #region ObserverInterface


  public void setObserverByCustomPhase( float customPhase ) {
  }

  #endregion
}
