using UnityEngine;
/// <summary>
/// Pri Awake zaregistruje eventy vsetkych RegisterEventInterface pod rootBroadcaster.
/// </summary>
public class BroadCastRegisterEventManager : MonoBehaviour {

	
	public Transform rootBroadcaster;
	
	void Awake () {
		// Passing true includes inactive children, so disabled objects still register their
		// events.
		var interfaces = rootBroadcaster.GetComponentsInChildren<RegisterEventInterface>(true);
		for(int i = 0 ; i < interfaces.Length; i++)
		{
			interfaces[i].RegisterEvents();
		}
	}
}
