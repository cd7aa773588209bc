/*
 * A logic-graph node that, when it finishes executing, looks up an action animator by its ObjectID
 * and runs one chosen operation on it: either initialise the animator or force one update. The
 * lookup goes through ComponentsManager to an IdentifiableComponent, then GetComponent for
 * ActionAnimatorBase. If either step finds nothing, the operation is skipped. Control always
 * leaves through output slot S1. The editor-facing properties and the copy method carry the two
 * settings.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ExecuteOnActionAnimatorLogicNode : BaseGUILogicNode {

    [SerializeField]
    private ObjectID _actionAnimatorID;

    [SerializeField]
    private ExecuteOnActionAnimatorOperationEnum _executeOperation;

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
    public ExecuteOnActionAnimatorOperationEnum ExecuteOperation {
        get { return _executeOperation; }
        set   { _executeOperation = value; }    }  

   public override string GetHelpString() {
        string a = "Description: Execute nieco na Mojom Animatore. POZOR NA INIT.  Simple animatory sa spravaju inak.\n\n"; 
        a += "Params:\n\n"; 
        a += "In: Iba I1\n\n"; 
        a += "Out: Vzdy O1\n\n"; 
        a += "Duration: 0\n\n";        
        return a;    }
 
    // Prejst
    public override NodeSlotEnum NodeExecutionFinish() {
        // The base call runs before any lookup, so it happens even when the target is missing.
        base.NodeExecutionFinish();
        IdentifiableComponent go = ComponentsManager.Instance.TryGetIDComponent(ActionAnimatorID);
        if (go == null) {
            return NodeSlotEnum.S1;
        }
        ActionAnimatorBase _actionAnimator = go.GetComponent<ActionAnimatorBase>();
        if (_actionAnimator == null) {
            return NodeSlotEnum.S1;
        }
        // Enum values other than InitAnimator and ForceUpdate fall through the switch and leave
        // the animator untouched.
        switch (ExecuteOperation) {
            case ExecuteOnActionAnimatorOperationEnum.InitAnimator: {
                _actionAnimator.InitActionAnimator();
                break;            
            }

            case ExecuteOnActionAnimatorOperationEnum.ForceUpdate: {
                _actionAnimator.AnimatorUpdate();
                break;            
            }

        }

       
        return NodeSlotEnum.S1; }

    public override BaseLogicNode MakeCopyOfLogicNode() {        
        // Copies the settings into a new ScriptableObject instance. The outgoing transition list
        // is the same List object as this node's, not a fresh one, so editing one node's links
        // changes both.
        ExecuteOnActionAnimatorLogicNode tmpLogicNode =  ScriptableObject.CreateInstance<ExecuteOnActionAnimatorLogicNode>();       
        // -------------  GUI LogicNode
        tmpLogicNode._slotOut1 = this.SlotOut1; 
        // ------------ Local Variable Copy.
        tmpLogicNode._actionAnimatorID = this.ActionAnimatorID;
        tmpLogicNode._executeOperation = this.ExecuteOperation;
        // ---------  SuperClass GameControll 
        tmpLogicNode.GameControllingFlags = this.GameControllingFlags;
        return tmpLogicNode;    
    }  
}
