/*
 * While active, reads the current phase of a movable animator every frame, optionally inverts it
 * and reshapes it through a curve. The result scrubs a named state on layer 0 of an Animator to
 * that normalized time. Activating freezes the Animator at speed 0, so only this scrubbing moves
 * it, and deactivating restores speed 1.
 */
using UnityEngine;

public class ObserveAndAnimateState : BaseObserver, ObserverSimpleAnimator
{

    [SerializeField]
    ActionAnimatorTriggerMovableSimpleBase _simpleAnimator;

    [SerializeField]
    AnimationCurve _modificationCurve = AnimationCurve.Linear( 0, 0, 1, 1 );

    [SerializeField]
    bool _invertSourcePhase;

    [SerializeField]
    Animator _observingAnimator;

    [SerializeField]
    string _stateName = "anim";

    /// <summary>
    /// The hash is taken once in Awake, so later changes to StateName do not affect playback.
    /// </summary>
    int IDStateName;

    public ActionAnimatorTriggerMovableSimpleBase SimpleAnimator{
        get{
            return _simpleAnimator;
        }
        set{
            _simpleAnimator = value;
        }
    }

    public AnimationCurve ModificationCurve{
        get{
            return _modificationCurve;
        }
        set{
            _modificationCurve = value;
        }
    }

    public bool InvertShourcePhase{
        get{
            return _invertSourcePhase;
        }
        set{
            _invertSourcePhase = value;
        }
    }

    public Animator ObservingAnimator{
        get {
            return _observingAnimator;
        }
        set {
            _observingAnimator = value;
        }
    }

	public string StateName {
		get{
			return _stateName;
		}
		set{
			// Null or empty names are ignored and the previous name stays.
			if( string.IsNullOrEmpty( value ) ){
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
            base.ObserverActive = value;

            // In order not to confuse animation system
            if( ObservingAnimator != null ){
                if ( value ) {
					ObservingAnimator.speed = 0f;
                }
                else {
					ObservingAnimator.speed = 1f;
                }
            }
        }
    }

    void Awake( ){
        IDStateName = Animator.StringToHash( _stateName );
    }

    void Update(){
        if( !ObserverActive ){
            return;
        }

        if( SimpleAnimator == null )
        {
            return;
        }

        updateObjectsByPhase( SimpleAnimator.CurrentPhase );

    }


    void updateObjectsByPhase(float Phase){

        if( ObservingAnimator == null )
        {
            return;
        }

        // Example: phase 0.3 inverted gives 0.7; the default linear curve keeps it at 0.7, so the
        // state plays at 70 percent.
        float phase = InvertShourcePhase ? 1 - Phase : Phase;

        phase = ModificationCurve.Evaluate(phase);

        if( ObservingAnimator != null ){
            ObservingAnimator.Play( IDStateName, 0,  phase);
        }
    }

    /// <summary>
    /// Method for preset observer. Set up object transformation by input Phase, not from linear object
    /// </summary>
    public void setObserverByCustomPhase( float customPhase ){
        // Speed 1 lets the Animator run on from the scrubbed time; ObservingAnimator must be
        // assigned here because it is used before the null check.
        ObservingAnimator.speed = 1f;
        updateObjectsByPhase( customPhase );
    }
}
