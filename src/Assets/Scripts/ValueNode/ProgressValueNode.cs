using UnityEngine;
using System;
/// <summary>
/// Progress value node. Ak je checkpoint, jeho zmena sa rovno aj uloží.
/// </summary>
[Serializable]
public class ProgressValueNode : ValueNode {
		
	/// <summary>
	/// AchievementManager saves achievements on change events from nodes with this set.
	/// </summary>
	[SerializeField]
	private bool _isCheckPoint; 

	public bool IsCheckPoint {
		get {
			return _isCheckPoint;
		}
		set {
			_isCheckPoint = value;
		}
	}
	
}
