/*
 * A logic node that drives an ActionAnimatorTriggerMovableAngular in one of two ways. It either
 * sets both speed and direction or, when SetOnlyAcceptedDirection is on, only changes
 * AcceptedDirectionParam in the animator's movable-angular data and ignores Speed. The target is
 * resolved by ObjectID through ComponentsManager, and a missing object or component makes the node
 * do nothing. It always continues through S1.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SetSpeedOnAngularAnimatorLogicNode : BaseGUILogicNode {

    [SerializeField]
    private ObjectID _actionAnimatorID;

    [SerializeField]
    private float _speed;

    [SerializeField]
    private float _direction;

    /// <summary>
    /// Chooses between the two branches of the finish method. It is off by default, so new nodes
    /// set both speed and direction.
    /// </summary>
    [SerializeField]
    private bool setOnlyAcceptedDirection = false;

    // --------------  Logic Nodes Variables -------   
    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>(); 
    //------- Inherit Properties.    
    public override bool SlotIn1 {
        get { return true; }    }    
    public override List<LogicTransition> SlotOut1 {
        get {
            return _slotOut1; }    }
    // Implement Properties.
    public ObjectID ActionAnimatorID {
        get { return _actionAnimatorID; }
        set   { _actionAnimatorID = value; }    }  
    public float Direction {
        get { return _direction; }
        // Clamped to -1..1 on set, so 3 becomes 1 and -5 becomes -1. The help text treats 0 as no
        // direction.
        set   { _direction = Mathf.Clamp(value,-1,1); }    }  
    public float Speed {
        get { return _speed; }
        set   { _speed = value; }    }

    public bool SetOnlyAcceptedDirection {
        get { return setOnlyAcceptedDirection; }
        set   {  setOnlyAcceptedDirection = value; }    }


   public override string GetHelpString() {
        string a = "Description: Nastavi speed a direction na angular animatore.\n\n"; 
        a += "Params: Speed + Direction (Kladne , Zaporne cislo alebo 0[No direction])\n\n"; 
        a += "In: Iba I1\n\n"; 
        a += "Out: Vzdy O1\n\n"; 
        a += "Duration: 0\n\n";        
        return a;    }
 
    // Prejst
    public override NodeSlotEnum NodeExecutionFinish() {
        base.NodeExecutionFinish();
        IdentifiableComponent go = ComponentsManager.Instance.TryGetIDComponent(ActionAnimatorID);
        if (go == null) {
            return NodeSlotEnum.S1; }
        ActionAnimatorTriggerMovableAngular _actionAnimator = go.GetComponent<ActionAnimatorTriggerMovableAngular>();
        if (_actionAnimator == null) {
            return NodeSlotEnum.S1;
        }

        // Example: with Speed 2, Direction -1 and the flag off, (2, -1) goes to
        // SetSpeedAndDirection. With the flag on, only -1 is stored as AcceptedDirectionParam and
        // the speed of 2 is not used.
        if (SetOnlyAcceptedDirection == false) {
            _actionAnimator.SetSpeedAndDirection(Speed,Direction);
        }
        else {
            _actionAnimator.AnimatorData_MovableAngular.AcceptedDirectionParam = Direction;
        }

       
        return NodeSlotEnum.S1; }

    public override BaseLogicNode MakeCopyOfLogicNode() {        
        // The clone shares this node's transition list object.
        SetSpeedOnAngularAnimatorLogicNode tmpLogicNode =  ScriptableObject.CreateInstance<SetSpeedOnAngularAnimatorLogicNode>();       
        // -------------  GUI LogicNode
        tmpLogicNode._slotOut1 = this.SlotOut1; 
        // ------------ Local Variable Copy.
        tmpLogicNode._actionAnimatorID = this.ActionAnimatorID;
        tmpLogicNode._speed = this.Speed;
        tmpLogicNode.setOnlyAcceptedDirection = this.SetOnlyAcceptedDirection;
        tmpLogicNode._direction = this.Direction;
        // ---------  SuperClass GameControll 
        tmpLogicNode.GameControllingFlags = this.GameControllingFlags;
        return tmpLogicNode;    
    }  
}
