/*
 * Base for components that turn pointer drags on an ActionObject into animation. It keeps an
 * updated and a previous point on the input plane, plus an updated and a previous position of the
 * animated object's ActionHitPoint, which subclasses read to work out movement. The expected order
 * is InitActionAnimation at drag start, UpdateActionAnimation on each input change and
 * FinishingActionAnimation at release; InInputManagerInfluence is true between the first and the
 * last. Per-frame work goes in AnimatorUpdate, which runs from Update or FixedUpdate as
 * UseFixedUpdate selects. EnterCollider registers this animator on the ActionObject it touches.
 */
using UnityEngine;

public abstract class ActionAnimatorBase : IdentifiableComponent
{
    [SerializeField]
    private ActionObject _animatedActionObject;
    [SerializeField]
    private bool _useFixedUpdate = false;

    /// <summary>
    /// Filled only by ResetCollisions, which copies AnimatedActionObject into it.
    /// </summary>
    private ActionObject _afterInitAnimatedActionObject;

    private Vector3 _lastInputPlaneHit;
    private Vector3 _lastActionObjectHit;
    private Vector3 _updatedInputPlaneHit;
    private Vector3 _updatedActionObjectHit;

    private bool _inInputManagerInfluence;

    #region INSPECTOR VALUE SAFETY UNTIL ON DISABLE
    public bool UseFixedUpdate
    {
        get { return _useFixedUpdate; }
        set { _useFixedUpdate = value; }
    }

    public ActionObject AnimatedActionObject
    {
        get { return _animatedActionObject; }
        set { _animatedActionObject = value; }
    }

    public ActionObject AfterInitAnimatedActionObject
    {
        get { return _afterInitAnimatedActionObject; }
        set { _afterInitAnimatedActionObject = value; }
    }

    #endregion

    public bool InInputManagerInfluence
    {
        get { return _inInputManagerInfluence; }
        private set { _inInputManagerInfluence = value; }
    }

    protected Vector3 UpdatedInputPlaneHit
    {
        get { return _updatedInputPlaneHit; }
        set { _updatedInputPlaneHit = value; }
    }

    protected Vector3 UpdatedActionObjectHit
    {
        get { return _updatedActionObjectHit; }
        set { _updatedActionObjectHit = value; }
    }

    protected Vector3 LastInputPlaneHit
    {
        get { return _lastInputPlaneHit; }
        set { _lastInputPlaneHit = value; }
    }

    protected Vector3 LastActionObjectHit
    {
        get { return _lastActionObjectHit; }
        set { _lastActionObjectHit = value; }
    }

    /// <summary>
    /// Reads the hit point's live position instead of the value cached at the last update, and
    /// falls back to the cached value when no object is set.
    /// </summary>
    protected Vector3 ActualActionObjectHit
    {
        get 
        {
            if (AnimatedActionObject == null) return UpdatedActionObjectHit;
            return AnimatedActionObject.ActionHitPoint.transform.position; 
        }
    }

    /// <summary>
    /// Holds the animator that most recently started a drag with an AnimatedActionObject; each such
    /// InitActionAnimation overwrites it.
    /// </summary>
    public static ActionAnimatorBase LastUsedActionAnimator_FOR_TOOLS_ONLY = null;


    public override void Start()
    {
        base.Start();
        InitActionAnimator();
    }

    public virtual void Update()
    {
        // Exactly one of Update and FixedUpdate calls AnimatorUpdate, so subclasses never run it
        // twice per frame.
        if (!UseFixedUpdate) AnimatorUpdate();
    }

    public virtual void FixedUpdate()
    {
        if (UseFixedUpdate) AnimatorUpdate();
    }

    public virtual void AnimatorUpdate() { }

    public virtual void OnDrawGizmos() { }

    public virtual void OnDrawGizmosSelected() { }

    public virtual void InitActionAnimator()
    {
        // Without an AnimatedActionObject, the points keep their default zero values.
        if (AnimatedActionObject == null) return;
        UpdatedInputPlaneHit = AnimatedActionObject.ActionHitPoint.transform.position;
        UpdatedActionObjectHit = AnimatedActionObject.ActionHitPoint.transform.position;
        LastInputPlaneHit = UpdatedInputPlaneHit;
        LastActionObjectHit = UpdatedActionObjectHit;
    }

    public virtual void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        // Without an AnimatedActionObject, this returns before anything is recorded, so
        // InInputManagerInfluence stays false for that drag.
        if (AnimatedActionObject == null) return;
        // update of input + hitPoint
        UpdatedInputPlaneHit = firstPointOnInputPlane;
        UpdatedActionObjectHit = AnimatedActionObject.ActionHitPoint.transform.position;
        // Last is set equal to Updated, so the first update measures its shift from the point
        // where the drag began.
        LastInputPlaneHit = UpdatedInputPlaneHit;
        LastActionObjectHit = UpdatedActionObjectHit;
        InInputManagerInfluence = true;
        LastUsedActionAnimator_FOR_TOOLS_ONLY = this;
    }

    public virtual void FinishingActionAnimation(ActionObject from)
    {
        // Runs even when no AnimatedActionObject is set, which ends the influence on every
        // release.
        InInputManagerInfluence = false;
    }

    public virtual void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        if (AnimatedActionObject == null) return;
        // UPDATING SHIFT CALC
        LastInputPlaneHit = UpdatedInputPlaneHit;
        LastActionObjectHit = UpdatedActionObjectHit;
        // UPDATING NEW
        UpdatedInputPlaneHit = newInputPlanePoint;
        UpdatedActionObjectHit = AnimatedActionObject.ActionHitPoint.transform.position;
    }

    public virtual void EnterCollider(ActionObject fromActionObject, Collider other)
    {
        // Looks for an ActionObject on the collider first, then through an
        // ActionObjectColliderReference. Colliders with neither are ignored.
        ActionObject ao = other.GetComponent<ActionObject>();
        if (ao == null) {
            ActionObjectColliderReference ref_ao = other.GetComponent<ActionObjectColliderReference>();
            if (ref_ao != null) ao = ref_ao.ActionObjectReference;
        }
        if (ao != null) ao.SetAnimatorForResettingCollisions(this);
    }

    public virtual void ExitCollider(ActionObject fromActionObject, Collider other)
    {

    }

    public virtual void ResetCollisions()
    {
        AfterInitAnimatedActionObject = AnimatedActionObject;
    }
}
