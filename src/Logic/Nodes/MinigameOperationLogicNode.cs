/*
 * A logic node that enters or exits a minigame driven by a Base_MG_ActionAnimator. On finish it
 * resolves MinigameID through ComponentsManager to an IdentifiableComponent and takes the minigame
 * animator component from it. It then calls MinigameEnter or MinigameExit according to
 * MinigameOperation. A missing object or component skips the call, and the node always continues
 * through S1.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MinigameOperationLogicNode : BaseGUILogicNode {

    [SerializeField]
    private ObjectID _minigameID;

    [SerializeField]
    private MinigameOperationEnum _minigameOperation;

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
    public ObjectID MinigameID {
        get { return _minigameID; }
        set   { _minigameID = value; }    }  
    public MinigameOperationEnum MinigameOperation {
        get { return _minigameOperation; }
        set   { _minigameOperation = value; }    }  

   public override string GetHelpString() {
        string a = "Description: Dokaze zavolat niektore zakladne operacie pre Minigame.\n\n"; 
        a += "Params: \n\n"; 
        a += "In: Iba I1\n\n"; 
        a += "Out: Vzdy O1\n\n"; 
        a += "Duration: 0\n\n";        
        return a;    }
 
    // Prejst
    public override NodeSlotEnum NodeExecutionFinish() {
        // Runs before the lookups, so the base finish logic is done even when no minigame is
        // found.
        base.NodeExecutionFinish();
        IdentifiableComponent go = ComponentsManager.Instance.TryGetIDComponent(MinigameID);
        if (go == null) {
            return NodeSlotEnum.S1;
        }
        Base_MG_ActionAnimator _minigameAnimator = go.GetComponent<Base_MG_ActionAnimator>();
        if (_minigameAnimator == null) {
            return NodeSlotEnum.S1;
        }
        // Only the Enter and Exit values do anything; any other enum value leaves the minigame as
        // it is.
        switch (MinigameOperation) {
            case MinigameOperationEnum.Enter: {
                _minigameAnimator.MinigameEnter();
                break;            
            }
            case MinigameOperationEnum.Exit: {
                _minigameAnimator.MinigameExit();
                break;
            }
        }

       
        return NodeSlotEnum.S1; }

    public override BaseLogicNode MakeCopyOfLogicNode() {        
        // The clone gets this node's transition list object itself, not a copy, together with the
        // ID, the operation and GameControllingFlags.
        MinigameOperationLogicNode tmpLogicNode =  ScriptableObject.CreateInstance<MinigameOperationLogicNode>();       
        // -------------  GUI LogicNode
        tmpLogicNode._slotOut1 = this.SlotOut1; 
        // ------------ Local Variable Copy.
        tmpLogicNode._minigameID = this.MinigameID;
        tmpLogicNode._minigameOperation = this.MinigameOperation;
        // ---------  SuperClass GameControll 
        tmpLogicNode.GameControllingFlags = this.GameControllingFlags;
        return tmpLogicNode;    
    }  
}
