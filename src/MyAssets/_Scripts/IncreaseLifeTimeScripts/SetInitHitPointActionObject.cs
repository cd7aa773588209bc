using UnityEngine;

/// <summary>
/// Class for setting actionObject.ActionHitPoint to the position of a given GameObject,
/// 
/// should be attached to GO with "ActionObject"
/// </summary>
[RequireComponent(typeof(ActionObject))]
public class SetInitHitPointActionObject : MonoBehaviour {

    ActionObject actionObject;

    public GameObject initPositionGO;

	// Use this for initialization
	void Awake () {
	    actionObject = GetComponent<ActionObject>();
	}

    void Start(){
        // initPositionGO must be assigned. If ActionObject.Start runs after this, its
        // InitActionHitPoint moves the point back.
        actionObject.SetActionHitPointPosition( initPositionGO.transform.position );
    }
}
