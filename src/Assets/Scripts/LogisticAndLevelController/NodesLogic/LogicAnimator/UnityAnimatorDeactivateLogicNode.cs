/*
 * Turns the Animator component on a scene object, found by ID, on or off when the node finishes.
 * Lookup goes through ComponentsManager, and a missing object or Animator is skipped. The node
 * always returns S1.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnityAnimatorDeactivateLogicNode : BaseGUILogicNode
{
	#region Properties

	#region Input

	public override bool SlotIn1
	{
		get
		{
			return true;
		}
	}

	#endregion

	#region Output
	[SerializeField]
	List<LogicTransition> _slotOut1 = new List<LogicTransition>();
	public override List<LogicTransition> SlotOut1
	{
		get
		{
			return _slotOut1;
		}
	}
    [SerializeField]
    ObjectID _unityAnimatorObjectID;
    public ObjectID UnityAnimatorObjectID
    {
        get
        {
            return _unityAnimatorObjectID;
        }

        set
        {
            _unityAnimatorObjectID = value;
        }
    }
    /// <summary>
    /// The enabled state given to the Animator: false disables it and true enables it. It defaults
    /// to false.
    /// </summary>
    [SerializeField]
    bool _isEnabled = false;
    public bool IsEnabled {
        get
        {
            return _isEnabled;
        }

        set
        {
            _isEnabled = value;
        }
    }
    #endregion
    #endregion

    #region Initialization

    #endregion

    #region Public methods
    public override string GetHelpString()
	{
		return "Description: Nastavi bool parameter na Unity Animatore." +
				"\n\nParams: Nazov parametru, Hodnota Parametru." +
			"\n\nIn: Iba I1" +
			"\n\nOut: Vzdy O1" +
			"\n\nDuration: 0" +
			"\n\n";
	}
	/// <summary>
	/// Works only at finish, after the base finish, and there is no start override.
	/// </summary>
	public override NodeSlotEnum NodeExecutionFinish()
	{
		base.NodeExecutionFinish();

        IdentifiableComponent o = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(UnityAnimatorObjectID);
        if (o == null)
            return NodeSlotEnum.S1;

        Animator anim = o.GetComponent<Animator>();
        if (anim == null)
            return NodeSlotEnum.S1;

        // Setting Animator.enabled stops or resumes its updates; the same value is written on
        // every run.
        anim.enabled = _isEnabled;

		return NodeSlotEnum.S1;
	}
	/// <summary>
	/// Copies the target ID and the enabled flag; the transition list is shared by reference.
	/// </summary>
	public override BaseLogicNode MakeCopyOfLogicNode()
	{
		UnityAnimatorDeactivateLogicNode newInstance = UnityAnimatorDeactivateLogicNode.CreateInstance<UnityAnimatorDeactivateLogicNode>();
		newInstance._slotOut1 = SlotOut1;
		newInstance._unityAnimatorObjectID = UnityAnimatorObjectID;
		newInstance._isEnabled = _isEnabled;
		newInstance.GameControllingFlags = GameControllingFlags;
		return newInstance;
	}
	#endregion
}
