/*
 * Leaves a hinged Rigidbody to physics until an action object marks it as influenced. It then
 * makes the body kinematic and, on each Update, turns its local rotation toward a fixed target
 * Euler rotation by at most MaxDegreesDelta degrees. Clearing the flag hands the body back to
 * physics.
 */
using UnityEngine;

/// <summary>
/// Class for animating hingeJonitObject, which needs to be kinematic for actionObject influence
/// </summary>
[RequireComponent( typeof( HingeJoint ), typeof( Rigidbody ), typeof( Collider ) )]
public class HingedObject : MonoBehaviour {

    [SerializeField]
    Vector3 _inInfluenceLocalRotation;

    [SerializeField]
    float _maxDegreesDelta = 15f;

    /// <summary>
    /// Cached in Awake and used by the InActionObjectInfluence setter, so that setter must not run
    /// before Awake.
    /// </summary>
    Rigidbody _hingeObjRigidBody;

    bool _inActionObjectInfluence = false;
    public Vector3 InInfluenceLocalRotation{
        get{
            return _inInfluenceLocalRotation;
        }
        set{
            _inInfluenceLocalRotation = value;
        }
    }

    public float MaxDegreesDelta{
        get{
            return _maxDegreesDelta;
        }
        set{
            _maxDegreesDelta = value;
        }
    }

    public Rigidbody HingeObjRigidBody{
        get{
            return _hingeObjRigidBody;
        }
        private set{
            _hingeObjRigidBody = value;
        }
    }

    public bool InActionObjectInfluence{
        get{
            return _inActionObjectInfluence;
        }
        set{
            _inActionObjectInfluence = value;

            HingeObjRigidBody.isKinematic = value;
        }
    }

    private void Awake(){
        _hingeObjRigidBody = GetComponent< Rigidbody >();
    }

    private void Start(){
        _hingeObjRigidBody.isKinematic = false;
    }

    private void Update(){
        if ( InActionObjectInfluence ) {

            // The step is per frame and not scaled by time: 15 degrees at 60 frames per second
            // allows up to 900 degrees per second.
            transform.localRotation = Quaternion.RotateTowards( transform.localRotation, Quaternion.Euler(_inInfluenceLocalRotation.x, _inInfluenceLocalRotation.y, _inInfluenceLocalRotation.z), _maxDegreesDelta );
        }
    }
}
