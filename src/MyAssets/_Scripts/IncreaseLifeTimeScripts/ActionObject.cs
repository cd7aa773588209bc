/*
 * Relays one input interaction to every receiver animator in the list. InitActionAnimation stores
 * the ID of the controlling input, turns the paired sound on, makes the hinged object kinematic
 * and lets each animator start. UpdateActionAnimation then forwards each new point on the input
 * plane, and FinishActionAnimation undoes those flags and lets the animators finish. Trigger enter
 * and exit events go to the same animators, but only when collider reaction is on and the other
 * collider is in the reaction list. A child hit-point GameObject is created on demand, and
 * animators that move this object can queue a collision reset for the next init.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Script represents any object which can be influenced by Clicks. The objets which has this script should communicate with (Action)Animators to make defined animations for specified actions
/// </summary>
[RequireComponent( typeof( Collider ) )]
public class ActionObject : MonoBehaviour
{
    // ===========================================================================
    // ============================= SERIALIZED FIELDS ===========================
    // ===========================================================================
    [SerializeField]
    InputPlaneMarker _definedInputPlane;

    /// <summary>
    /// Optional hinge whose kinematic state follows InitActionAnimation and FinishActionAnimation.
    /// </summary>
    [SerializeField]
    HingedObject _hingedObj;

    /// <summary>
    /// Animators told about every action and trigger event; null entries are skipped in each loop,
    /// so empty inspector slots are tolerated.
    /// </summary>
    [SerializeField]
    List< ActionAnimatorBase > _recieverAnimators = new List< ActionAnimatorBase >( );

    /// <summary>
    /// Master switch for trigger forwarding; when false, both trigger handlers return before the
    /// reaction list is checked.
    /// </summary>
    [SerializeField]
    bool _reactToColliders = false;

    [SerializeField]
    bool _multiFingerControl = false;

    /// <summary>
    /// Only trigger contacts with colliders in this list reach the animators.
    /// </summary>
    [SerializeField]
    List< Collider > _reactionColliders = new List< Collider >( );

    [SerializeField]
    public AudibleObject PairedAudibleObject;

    /// <summary>
    /// When set, Awake replaces any assigned PairedAudibleObject with the AudibleObject on this
    /// GameObject, which may be null.
    /// </summary>
    [SerializeField]
    public bool TryToFindAudibleOnMyself;
    // ===========================================================================
    // ============================== PRIVATE FIELDS =============================
    // ===========================================================================
    bool _inInputManagerInfluence = false;
	/// <summary>
	/// Cached in Awake from the collider that RequireComponent guarantees.
	/// </summary>
	Collider _actionObjectCollider;
    /// <summary>
    /// Child object marking where the input plane hits; created on first read of ActionHitPoint or
    /// in Start.
    /// </summary>
    GameObject _actionHitPoint;

    // What input controls us
    int _controlledByInput = InputInfoAdvanced.DefaultIDNotUsed;

    /// <summary>
    /// Filled by SetAnimatorForResettingCollisions and drained at the next InitActionAnimation, so
    /// each queued entry is reset once per queueing.
    /// </summary>
    List< ActionAnimatorBase > animatorForResettingCollisions = new List< ActionAnimatorBase >( );
    // ===========================================================================
    // =============================== PROPERTIES ================================
    // ===========================================================================

    #region PROPERTIES

    public bool MultiFingerControl { get{ return _multiFingerControl; } set{ _multiFingerControl = value;} }


    /// <summary>
    /// Holds the driving input's ID between Init and Finish, and InputInfoAdvanced.DefaultIDNotUsed
    /// otherwise; CancelAction hands this value to the input action manager.
    /// </summary>
    public int ControlledByInput {
        get{
            return _controlledByInput;
        }
        private set{
            _controlledByInput = value;
        }
    }

    public HingedObject HingedObj {
        get{
            return _hingedObj;
        }
        set{
            _hingedObj = value;
        }
    }

    public InputPlaneMarker DefinedInputPlane {
        get{
            return _definedInputPlane;
        }
        set{
            _definedInputPlane = value;
        }
    }

    public Collider ActionObjectCollider {
        get {
            return _actionObjectCollider;
        }
        private set {
            _actionObjectCollider = value;
        }
    }

    /// <summary>
    /// Reading this creates the hit point when it does not exist yet, so callers running before
    /// Start still get an object.
    /// </summary>
    public GameObject ActionHitPoint {
        get{
            if( _actionHitPoint == null ){
                InitActionHitPoint();
            }
            return _actionHitPoint;
        }
        private set{
            _actionHitPoint = value;
        }
    }

	public List<ActionAnimatorBase> RecieverAnimators{
        get{
            return _recieverAnimators;
        }
        private set{
            _recieverAnimators = value;
        }
    }


	/// <summary>
	/// True from the end of InitActionAnimation until FinishActionAnimation; it is set after the
	/// animators are initialised, so an animator reading it during its own init still sees false.
	/// </summary>
	public bool InInputManagerInfluence {
		get{
			return _inInputManagerInfluence;
		}
		private set{
			_inInputManagerInfluence = value;
		}
	}

    public List<Collider> ReactionColliders{
        get{
            return _reactionColliders;
        }
        set{
            _reactionColliders = value;
        }
    }

    public bool ReactToColliders{
        get{
            return _reactToColliders;
        }
        set{
            _reactToColliders = value;
        }
    }

    #endregion
    // ===========================================================================
    // ================================= METHODS =================================
    // ===========================================================================

    #region OVERRIDED_METHODS
    public void Awake () {
		ActionObjectCollider = GetComponent< Collider >();

        // Runs before the null check below, so an AudibleObject found on this GameObject is also
        // silenced until an action starts.
        if( TryToFindAudibleOnMyself )
        {
            PairedAudibleObject = GetComponent< AudibleObject >( );
        }
       
        if( PairedAudibleObject != null )
        {
            PairedAudibleObject.AudibleObjectEnabled = false;
        }
	}

	public void Start () {
		// Called even if the ActionHitPoint getter already built the point, so Start puts it back
		// at this object's position and under this transform.
		InitActionHitPoint();

        // Only a warning; the object keeps working without an input plane.
        if( DefinedInputPlane == null ){
            Logging.LogWarning( "ActionObject "+ name + " has not defined inputPlane!", Logging.LoggingType.ActionObject );
        }
	}
    #endregion

    #region PRIVATE_METHODS

    void OnTriggerExit( Collider other ){
        if( !ReactToColliders) {
            return; 
        }

        if( !ReactionColliders.Contains( other ) )
            return;

        for (int i = 0; i < RecieverAnimators.Count; i++) {
            if (RecieverAnimators [i] != null) {
				RecieverAnimators [i].ExitCollider( this, other );
            }
        }
    }

    void OnTriggerEnter( Collider other ){
        if( !ReactToColliders) {
            return; 
        }

        if( !ReactionColliders.Contains( other ) )
            return;

        

        for (int i = 0; i < RecieverAnimators.Count; i++) {
            if (RecieverAnimators [i] != null) {
				RecieverAnimators [i].EnterCollider( this, other );
            }
        }
    }

    /// <summary>
    /// Animators can change possition of actionObject. In this case actionObject should set its actionHitPoin
    /// </summary>
    /// <param name="animator">Animator.</param>
    public void SetAnimatorForResettingCollisions( ActionAnimatorBase animator ){
        // Duplicates are not filtered, so an animator added twice gets ResetCollisions twice at
        // the next init.
        animatorForResettingCollisions.Add( animator );
    }

    /// <summary>
    /// Method for initialization defined Point where input plane collides
    /// </summary>
    void InitActionHitPoint(){
        // Stops a second hit point from being created when the getter already made one.
        if( _actionHitPoint == null )
        {
            ActionHitPoint = new GameObject( name + "ActionHitPoint" );
        }

        // Set in world space before parenting; SetParent keeps world position by default, so the
        // point ends at this object's origin.
        SetActionHitPointPosition( transform.position );

        ActionHitPoint.transform.SetParent( transform );

        // Applied after parenting, because keeping world values under a scaled parent would
        // otherwise leave a compensating local scale.
        ActionHitPoint.transform.localScale = new Vector3( 1, 1, 1 );
    }

    public void SetActionHitPointPosition( Vector3 pos){
		ActionHitPoint.transform.position = pos;
    }
    #endregion

    #region PUBLIC_METHODS
    /// <summary>
    /// Method which should update action animations which are communicating with this actionObject
    /// </summary>
    /// <param name="pointOnInputPlane">Point on input plane.</param>
    public void UpdateActionAnimation( Vector3 pointOnInputPlane ){
		for( int i = 0; i < RecieverAnimators.Count; i++){
			if( RecieverAnimators[ i ] != null ){
                
                // Called repeatedly while the input is held; each animator gets the same plane
                // point and this object as the source.
                RecieverAnimators[ i ].UpdateActionAnimation( pointOnInputPlane, this );

			}
		}
	}
    /// <summary>
    /// Calling this method ActionObject notify all associated Animator that they should prepare for updating animations
    /// </summary>
    /// <param name="pointOnInputPlane">Point where input plane collides</param>
    /// <param name="inputID"> Controlled by input with this inputID</param>
    public void InitActionAnimation( Vector3 pointOnInputPlane, int inputID ){
        if( PairedAudibleObject != null )
        {
            PairedAudibleObject.AudibleObjectEnabled = true;
        }

        // Stored before the animators run, so they can read ControlledByInput during their own
        // init.
        ControlledByInput = inputID;

        // Should tell animators to reset their collisions if we are coming from animation.
        if( animatorForResettingCollisions.Count > 0 ){
            for( int i = 0; i < animatorForResettingCollisions.Count; i++ ){
                animatorForResettingCollisions[ i ].ResetCollisions();
            }
            animatorForResettingCollisions.Clear( );
        }

        for( int i = 0; i < RecieverAnimators.Count; i++){
			if( RecieverAnimators[ i ] != null ){
                RecieverAnimators[ i ].InitActionAnimation( pointOnInputPlane, this );
            }
        }
        
		InInputManagerInfluence = true;

        // The hinge's setter also makes its Rigidbody kinematic, so physics stops moving it while
        // input drives this object.
        if( HingedObj != null )
            HingedObj.InActionObjectInfluence = true;
	}

    /// <summary>
    /// Calling this method ActionObject notify all associated Animator that they should finish their action
    /// </summary>
    public void FinishActionAnimation(){
        if( PairedAudibleObject != null )
        {
            PairedAudibleObject.AudibleObjectEnabled = false;
        }

        // Cleared before the animators finish, so they see no controlling input.
        ControlledByInput = InputInfoAdvanced.DefaultIDNotUsed;

        for ( int i = 0; i < RecieverAnimators.Count; i++) {
            if (RecieverAnimators [i] != null) {
                RecieverAnimators [i].FinishingActionAnimation( this );
            }
        }

		InInputManagerInfluence = false;

        if( HingedObj != null )
            HingedObj.InActionObjectInfluence = false;

    }

    public void CancelAction( ){
        // Passes the stored ID; after FinishActionAnimation this is DefaultIDNotUsed.
        MonoSingleton<InputActionManager>.Instance.CancelCurrent( _controlledByInput );
    }
    #endregion
}
