using UnityEngine;

/// <summary>
/// Class for notifying associated actionObject, when their collider was collided by input
/// </summary>
[RequireComponent( typeof( Collider ) )]
public class ActionObjectColliderReference : MonoBehaviour
{

	/// <summary>
	/// Set in the inspector or through the property; nothing here checks it for null.
	/// </summary>
	[SerializeField]
	ActionObject _actionObjectReference;

    public ActionObject ActionObjectReference{
        get{
            return _actionObjectReference;
        }
        set{
            _actionObjectReference = value;
        }
    }
}
