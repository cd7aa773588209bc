/*
 * A logic node that sets start-up parameters on an ActionAnimatorTriggerMovableSimpleBase and then
 * calls its SpecialInit. It picks the initial phase the same way as the observer phase node, from
 * NewPhase or from a PhaseInfo. It also copies the MoveActionObject flag into the animator's
 * InitObjectPositionOnStartUp. The target is resolved by ObjectID through ComponentsManager. A
 * missing object or component makes the node skip the work, and every path returns S1.
 */
using System.Collections.Generic;
using UnityEngine;
/*
*  Trieda Initne simple action animator
*/
[System.Serializable]
public class InitSimpleActionAnimatorLogicNode : BaseGUILogicNode {
    [SerializeField]
    private ObjectID _simpleActionAnimatorID;
    [SerializeField]
    private float _newPhase = 0.5f;

    [SerializeField]
    private bool _usePhaseInfo = false;
    [SerializeField]
    private PhaseInfo _newPhaseByInfo;


    [SerializeField]
    private bool _moveActionObject = true;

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
    public ObjectID SimpleActionAnimatorID {
        get { return _simpleActionAnimatorID; }
        set   { _simpleActionAnimatorID = value; }    }   
    public bool MoveActionObject {
        get { return _moveActionObject; }
        set   { _moveActionObject = value; }    }  

    public PhaseInfo NewPhaseByInfo {
       get { return _newPhaseByInfo; }
       set   { _newPhaseByInfo = value; }    }  
    public bool UsePhaseInfo {
        get { return _usePhaseInfo; }
        set   { _usePhaseInfo = value; }    }  
    public float NewPhase {
        get { return _newPhase; }
        // Clamped to 0..1 on set; for example, 2 is stored as 1 and -3 as 0.
        set   { _newPhase = Mathf.Clamp01(value); }    }   


   public override string GetHelpString() {
        string a = "Description: Vyuziva Init Animator ale potom vrati povodne premenne. Dokaze vyuzit na zadanie fazy InitPhase\n\n"; 
        a += "Params:\n\n"; 
        a += "In: Iba I1\n\n"; 
        a += "Out: Vzdy O1\n\n"; 
        a += "Duration: 0\n\n";        
        return a;    }
 
    // Prejst
    public override NodeSlotEnum NodeExecutionFinish() {
        base.NodeExecutionFinish();
        IdentifiableComponent go = ComponentsManager.Instance.TryGetIDComponent(SimpleActionAnimatorID);
        if (go == null) {
            return NodeSlotEnum.S1;
            }
        ActionAnimatorTriggerMovableSimpleBase observer = go.GetComponent<ActionAnimatorTriggerMovableSimpleBase>();
        if (observer == null) {
            return NodeSlotEnum.S1;
        }
        // With UsePhaseInfo on and no PhaseInfo assigned, the phase is 0. With it off, NewPhase is
        // used, 0.5 by default.
        observer.InitPhase = UsePhaseInfo? (NewPhaseByInfo==null? 0 : NewPhaseByInfo.Phase) : NewPhase;
        observer.InitObjectPositionOnStartUp = MoveActionObject;
        // The phase and move flag are written first, so any use of them inside SpecialInit sees
        // this node's values.
        observer.SpecialInit();
                
        return NodeSlotEnum.S1; }

    public override BaseLogicNode MakeCopyOfLogicNode() {        
        InitSimpleActionAnimatorLogicNode tmpLogicNode =  ScriptableObject.CreateInstance<InitSimpleActionAnimatorLogicNode>();       
        // -------------  GUI LogicNode
        tmpLogicNode._slotOut1 = this.SlotOut1; 
        // ------------ Local Variable Copy.
        tmpLogicNode._simpleActionAnimatorID = this.SimpleActionAnimatorID;
        // Fields are copied from the getters, and the transition list assigned above is shared
        // with the clone.
        tmpLogicNode._newPhase = this.NewPhase;
        tmpLogicNode._usePhaseInfo = this.UsePhaseInfo;
        tmpLogicNode._newPhaseByInfo = this.NewPhaseByInfo;
        tmpLogicNode._moveActionObject = this.MoveActionObject;
        // ---------  SuperClass GameControll 
        tmpLogicNode.GameControllingFlags = this.GameControllingFlags;
        return tmpLogicNode;    
    }  
}
