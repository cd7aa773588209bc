/*
 * Sets or clears one flag on the current profile when the node finishes, then saves the profile
 * through ProfileManager. A Flag of None skips both the change and the save. The node always
 * leaves through S1.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetProfileFlagLogicNode : BaseGUILogicNode
{
	#region Properties

	#region Input

	public override bool SlotIn1 { get { return true; } }

	#endregion

	#region Output
	[SerializeField]
	List<LogicTransition> _slotOut1 = new List<LogicTransition>();
	public override List<LogicTransition> SlotOut1 { get { return this._slotOut1; } }

	/// <summary>
	/// The flag to change. None turns the node into a plain pass-through.
	/// </summary>
	[SerializeField]
	ProfileData.ProfileDataFlagsEnum _flag;
	public ProfileData.ProfileDataFlagsEnum Flag {
		get {
			return _flag;
		}

		set {
			_flag = value;
		}
	}

	/// <summary>
	/// True sets the flag's bit and false clears it, through SetBitOnProfileDataFlag.
	/// </summary>
	[SerializeField]
	bool _value;
	public bool Value {
		get {
			return _value;
		}

		set {
			_value = value;
		}
	}
	#endregion

	#endregion

	#region Initialization

	#endregion

	#region Public methods    
	public override string GetHelpString()
	{
		return "Description: Nastavi particny flag na profile a ulozi." +
				"\n\nParams: Flag." +
			"\n\nIn: Iba I1" +
			"\n\nOut: O1 uspech inak O2" +
			"\n\nDuration: 0" +
			"\n\n";
	}
	public override NodeSlotEnum NodeExecutionFinish()
	{
		base.NodeExecutionFinish();

		// The bit is changed before saveProfile, so the save includes the new value; with None, no
		// save call is made.
		if (Flag != ProfileData.ProfileDataFlagsEnum.None)
		{
			ProfileManager.Instance.CurrentProfile.SetBitOnProfileDataFlag(_flag, _value);
			ProfileManager.Instance.saveProfile();
		}
		
		return NodeSlotEnum.S1;
	}
	/// <summary>
	/// Copies the flag, the value and the shared transition list.
	/// </summary>
	public override BaseLogicNode MakeCopyOfLogicNode()
	{
		SetProfileFlagLogicNode newInstance = SetProfileFlagLogicNode.CreateInstance<SetProfileFlagLogicNode>();
		newInstance._slotOut1 = SlotOut1;
		newInstance._flag = Flag;
		newInstance._value = Value;
        newInstance.GameControllingFlags = GameControllingFlags;
        return newInstance;
	}
	#endregion
}
