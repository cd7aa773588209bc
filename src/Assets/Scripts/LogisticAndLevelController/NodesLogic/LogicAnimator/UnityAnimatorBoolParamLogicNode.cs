/*
 * Sets a bool parameter, or fires a trigger, on an Animator that is found by object ID; it does
 * this only when the node finishes. NodeExecutionFinish runs the base finish, looks up the
 * IdentifiableComponent through ComponentsManager and takes its Animator. It then calls SetTrigger
 * or SetBool with the configured name and value. A missing object or Animator is skipped without
 * error, and the node always leaves through S1.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnityAnimatorBoolParamLogicNode : BaseGUILogicNode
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
    /// <summary>
    /// Identifies the scene object that carries the Animator; it is resolved through
    /// ComponentsManager each time the node finishes.
    /// </summary>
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

    [SerializeField]
    string _boolParamName = string.Empty;
    public string BoolParamName
    {
        get
        {
            return _boolParamName;
        }

        // A null assignment is ignored and the previous name is kept, starting from the empty
        // string.
        set
        {
            if (value == null)
                return;

            _boolParamName = value;
        }
    }

    /// <summary>
    /// Written by SetBool only when IsTrigger is false.
    /// </summary>
    [SerializeField]
    bool _boolParamValue = false;
    public bool BoolParamValue
    {
        get
        {
            return _boolParamValue;
        }

        set
        {
            _boolParamValue = value;
        }
    }

    /// <summary>
    /// When this is true, BoolParamValue is not used and the parameter name is fired as a trigger
    /// instead.
    /// </summary>
    [SerializeField]
    bool _isTrigger = false;
    public bool IsTrigger
    {
        get
        {
            return _isTrigger;
        }

        set
        {
            _isTrigger = value;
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
    /// The animator change happens at finish, after the base finish, and there is no start
    /// override, so nothing is applied when the node begins.
    /// </summary>
    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        // An unresolved ID or an object without an Animator still returns S1, so the graph goes on
        // whether or not the parameter was set.
        IdentifiableComponent o = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(UnityAnimatorObjectID);
        if (o == null)
            return NodeSlotEnum.S1;

        Animator anim = o.GetComponent<Animator>();
        if (anim == null)
            return NodeSlotEnum.S1;


        // For example, IsTrigger false, name "Open" and value true gives SetBool("Open", true).
        // With IsTrigger true the same node calls SetTrigger("Open") and the value is not used.
        if (IsTrigger == true)
        {
            anim.SetTrigger(BoolParamName);
        }
        else
        {
            anim.SetBool(BoolParamName, BoolParamValue);
        }

        return NodeSlotEnum.S1;
    }
    /// <summary>
    /// Copies every serialized setting. The transition list is shared by reference with the source
    /// node.
    /// </summary>
    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        UnityAnimatorBoolParamLogicNode newInstance = UnityAnimatorBoolParamLogicNode.CreateInstance<UnityAnimatorBoolParamLogicNode>();
        newInstance._slotOut1 = SlotOut1;
        newInstance._unityAnimatorObjectID = UnityAnimatorObjectID;
        newInstance._boolParamName = BoolParamName;
        newInstance._boolParamValue = BoolParamValue;
        newInstance._isTrigger = IsTrigger;        
        newInstance.GameControllingFlags = GameControllingFlags;
        return newInstance;
    }
    #endregion
}
