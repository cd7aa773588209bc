/*
 * Moves an object along the path between two transforms as the user drags. Input-manager click
 * events set a holding flag, ignoring clicks in UI zones. While holding and active, each
 * LateUpdate adds the pointer's vertical screen movement, scaled to phase, to a clamped internal
 * phase. That phase lerps the object's position, rotation or both from start to end.
 * setObserverByCustomPhase applies a given phase directly and does not store it.
 */
using UnityEngine;

public class ScrollingListObserver : BaseObserver
{
    [SerializeField]
    Transform _objectToSet;

    [SerializeField]
    Transform _start;

    [SerializeField]
    Transform _end;

    [SerializeField]
    bool _position = true;

    [SerializeField]
    bool _angle = false;

    [SerializeField]
    bool _invertSourcePhase;

    /// <summary>
    /// Kept within 0 to 1 by the InternalPhase setter.
    /// </summary>
    float _internalPhase;

    [SerializeField]
    float _startingPhase = 0.5f;

    /// <summary>
    /// Phase gained by dragging across the full screen height.
    /// </summary>
    [SerializeField]
    float _heightEqualsThisMuchPhase = 0.3f;
    /// <summary>
    /// Set by a click down outside UI zones and cleared by any click up.
    /// </summary>
    bool holding = false;

    public float StartingPhase {
        get{
            return _startingPhase;
        }
        set{
            _startingPhase = value;
        }
    }

    public float HeightEqualsThisMuchPhase {
        get{
            return _heightEqualsThisMuchPhase;
        }
        set{
            _heightEqualsThisMuchPhase = value;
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

    public Transform ObjectToSet{
        get{
            return _objectToSet;
        }
        set{
            _objectToSet = value;
        }
    }

    public Transform EndTransform{
        get{
            return _end;
        }
        set{
            _end = value;
        }
    }

    public Transform StartTransform{
        get{
            return _start;
        }
        set{
            _start = value;
        }
    }

    public bool Angle{
        get{
            return _angle;
        }
        set{
            _angle = value;
        }
    }

    public bool Position{
        get{
            return _position;
        }
        set{
            _position = value;
        }
    }


    public float InternalPhase{
        get{
            return _internalPhase;
        }
        set{
            _internalPhase = Mathf.Clamp01( value );
        }
    }

    void Awake(){
        InternalPhase = StartingPhase;
        // Subscribed in Awake, so the input manager singleton must exist at that point.
        MonoSingleton<InputManagerAdvanced>.Instance.ClickedDown += Instance_ClickedDown;
        MonoSingleton<InputManagerAdvanced>.Instance.ClickedUp += Instance_ClickedUp;
    }

    void Instance_ClickedUp( InputInfoAdvanced info ){
        holding = false;
    }

    void Instance_ClickedDown( InputInfoAdvanced info ){
        if( !info.ZoneFlags.ContainsUIZone( ) )
        {
            holding = true;
        }
    }


    // Update is called once per frame
    void LateUpdate () {

        if( !ObserverActive ){
            return;
        }

        if( !holding ){
            return;
        }


        // Example: with a screen height of 1000, a 100 pixel upward drag and a factor of 0.3 add
        // 0.03, so 0.5 becomes 0.53; the setter clamps the result to 0 to 1.
        InternalPhase += MonoSingleton<InputManagerAdvanced>.Instance.DeltaScreenPosition.y * HeightEqualsThisMuchPhase / Screen.height;

        updateObjectsByPhase( InternalPhase );
    }

    
    void updateObjectsByPhase( float Phase ){
        // If any of the three transforms is missing, the update is skipped.
        if( ObjectToSet == null ) {
            return;
        }

        if( StartTransform == null ) {
            return;
        }

        if( EndTransform == null ) {
            return;
        }

        float phase = Phase;

        if( Position ){
            // Inversion swaps the ends: phase 0.2 places the object 80 percent of the way toward
            // End.
            ObjectToSet.transform.position = Vector3.Lerp( StartTransform.transform.position, EndTransform.transform.position, InvertShourcePhase ? 1 - phase : phase );
        }

        if( Angle ){
            ObjectToSet.transform.rotation = Quaternion.Lerp( StartTransform.transform.rotation, EndTransform.transform.rotation, InvertShourcePhase ? 1 - phase : phase );
        }
    }
    /// <summary>
    /// Method for preset observer. Set up object transformation by input Phase, not from linear object
    /// </summary>
    public void setObserverByCustomPhase( float customPhase ){
        // The custom phase is neither clamped nor stored, so the next drag continues from
        // InternalPhase.
        updateObjectsByPhase( customPhase );
    }
}
