/*
 * Plays a named Animator state from its beginning when the node starts. It reports the length of
 * an optional AnimationClip as its duration. NodeExecutionStart resolves the object through
 * ComponentsManager, takes its Animator and calls Play. NodeExecutionFinish only runs the base
 * finish and returns S1. The clip is used only for timing and is never handed to the Animator.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnityAnimatorPlayStateLogicNode : BaseGUILogicNode
{
	#region Properties
	/// <summary>
	/// With no clip the duration is 0. With a clip of 1.5 seconds the node reports 1.5. This only
	/// works if the clip matches the state that is played.
	/// </summary>
	public override float NodeDuration
	{
		get
		{
			return AnimClip == null ? 0 : AnimClip.length;
		}
	}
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
    /// <summary>
    /// Used only to derive NodeDuration; the state that is played is chosen by StateName.
    /// </summary>
    [SerializeField]
    AnimationClip _animClip;
    public AnimationClip AnimClip
    {
        get
        {
            return _animClip;
        }

        set
        {
            _animClip = value;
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
    #region Anim clip name
    [SerializeField]
    string _stateName = string.Empty;
    public string StateName
    {
        get
        {
            return _stateName;
        }

        // A null assignment is ignored, so the state name keeps its previous value, starting from
        // the empty string.
        set
        {
            if (value == null)
                return;

            _stateName = value;
        }
    }
    #endregion
    #endregion
    #endregion

    #region Initialization

    #endregion

    #region Public methods
    public override string GetHelpString()
    {
        return "Description: Spusti Animator State Play." +
               "\n\nParams: AnimClip(Vlozenie zmeni duration)  Nazov state. " +
            "\n\nIn: Iba I1" +
            "\n\nOut: Vzdy O1" +
            "\n\nDuration: 0 ak neni vlozeny anim clip, inak AnimClip.length" +
            "\n\n";
    }

    /// <summary>
    /// Playing happens at start rather than finish, so the animation runs during the node's
    /// duration.
    /// </summary>
    public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic)
    {
        base.NodeExecutionStart(timeStart, signalINFlags, logic);

        IdentifiableComponent o = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(UnityAnimatorObjectID);
        if (o == null)
            return;

        Animator anim = o.GetComponent<Animator>();
        if (anim == null)
            return;

        // Layer 0 and normalized time 0 restart the state from its first frame on the base layer,
        // even if it is already playing.
        anim.Play(StateName, 0, 0f);
    }

    /// <summary>
    /// Nothing is done at finish; it only passes the signal on through S1.
    /// </summary>
    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        return NodeSlotEnum.S1;
    }
    /// <summary>
    /// Copies the ID, the state name and the clip reference; the transition list is shared by
    /// reference.
    /// </summary>
    public override BaseLogicNode MakeCopyOfLogicNode()
	{
		UnityAnimatorPlayStateLogicNode newInstance = UnityAnimatorPlayStateLogicNode.CreateInstance<UnityAnimatorPlayStateLogicNode>();
		newInstance._slotOut1 = SlotOut1;
		newInstance._unityAnimatorObjectID = UnityAnimatorObjectID;
        newInstance._stateName = StateName;
        newInstance._animClip = AnimClip;
		newInstance.GameControllingFlags = GameControllingFlags;
		return newInstance;
	}
	#endregion
}
