/*
 * Marks the plane onto which input for an action object is projected, and owns a child hit-point
 * object that is kept at the marker's origin. ResolveInputPlaneMarkerOrientation takes a click
 * position and can move the marker to the click and turn its plane toward the primary camera.
 * SetPositionAndOrientation copies the marker's pose onto another object. When the marker is
 * selected in the editor, it draws two nested square outlines, tinted blue-green when the marker
 * faces the view.
 */
using UnityEngine;

/// <summary>
/// Script for marking proper inputPlane for actionObject
/// </summary>
public class InputPlaneMarker : MonoBehaviour
{
    [SerializeField]
    bool _parallelToView = false;

    /// <summary>
    /// Created by the getter or in Start, and kept as a child of the marker.
    /// </summary>
    GameObject _actionHitPoint;

    // Determines if input plane should follow pointer
    [SerializeField]
    bool _followClickDown = true;

    public GameObject ActionHitPoint{
        get{
            if ( _actionHitPoint == null )
            {
                InitActionHitPoint( );
            }
            return _actionHitPoint;
        }
        private set{
            _actionHitPoint = value;
        }
    }
    public bool ParallelToView{
        get{
            return _parallelToView;
        }
        set{
            _parallelToView = value;
        }
    }

    public bool FollowClickDown{
        get{
            return _followClickDown;
        }
        set{
            _followClickDown = value;
        }
    }

    /// <summary>
    /// Method to draw modified gizmos, which represent coordinate system of inputPlaneMarker
    /// </summary>
    void OnDrawGizmosSelected(){
        Gizmos.color = Color.blue;

        if( ParallelToView ){
            Gizmos.color = Color.Lerp( Color.blue, Color.green, 0.5f );
        }
        else{
            Gizmos.color = Color.blue;
        }

        for (int i = 0; i < 2; i++) {
            // Gives half-widths of ln(2)/15 ≈ 0.046 and ln(3)/15 ≈ 0.073, drawn in the plane
            // spanned by the marker's right and forward axes.
            float planeSize = Mathf.Log( i + 2 ) / 15;
            Gizmos.DrawLine(
                transform.position + ( transform.right + transform.forward ) * planeSize,
                transform.position + ( -transform.right + transform.forward ) * planeSize );

            Gizmos.DrawLine(
                transform.position + ( transform.right - transform.forward ) * planeSize,
                transform.position + ( -transform.right - transform.forward ) * planeSize );

            Gizmos.DrawLine(
                transform.position + ( transform.right - transform.forward ) * planeSize,
                transform.position + ( transform.right + transform.forward ) * planeSize );

            Gizmos.DrawLine(
                transform.position + ( -transform.right - transform.forward ) * planeSize,
                transform.position + ( -transform.right + transform.forward ) * planeSize );
        }
    }

    /// <summary>
    /// Method for initialization defined Point where input plane collides
    /// </summary>
    void Start(){
        InitActionHitPoint( );
    }
    


    void InitActionHitPoint( ){
        if( _actionHitPoint == null )
        {
            ActionHitPoint = new GameObject( name + "InputPlane2DHitPoint" );
        }

        ActionHitPoint.transform.SetParent( transform );

        // Zero local position, identity rotation and unit scale make the hit point share the
        // marker's frame, so its local position is measured along the marker's own axes.
        ActionHitPoint.transform.localPosition = GeneralMath.VECTOR3_ZERO;

        ActionHitPoint.transform.localRotation = Quaternion.identity;


        ActionHitPoint.transform.localScale = GeneralMath.VECTOR3_ONE;
    }
    
    /// <summary>
    /// Method for setting gameObject position equal to inputPlaneMarker position
    /// </summary>
    /// <param name="gameObject">Game object.</param>
    public void SetPositionAndOrientation( GameObject gameObject ){
        // A null target is ignored.
        if( gameObject == null )
            return;

        gameObject.transform.position = transform.position;

        gameObject.transform.rotation = transform.rotation;
    }

    public void ResolveInputPlaneMarkerOrientation( Vector3 clickPosition ){
        if( FollowClickDown ){
            // The move happens before the rotation, so LookAt aims from the new position.
            transform.position = clickPosition;
        }

        if( ParallelToView ){
			transform.LookAt( MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraComponent.transform );
			// LookAt points local forward at the camera; this 90 degree turn about local right
			// brings local up onto that direction, so the right-forward plane drawn by the gizmos
			// faces the camera.
			transform.Rotate( GeneralMath.VECTOR3_RIGHT, 90f, Space.Self );
        }
    }

    public void Reset2DHitPoint( ){
        // Puts the hit point back on the marker origin and leaves its rotation and scale
        // unchanged.
        ActionHitPoint.transform.localPosition =GeneralMath.VECTOR3_ZERO ;
    }
}
