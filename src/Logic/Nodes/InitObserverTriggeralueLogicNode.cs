/*
 * A logic node that writes a fixed number into the CurrentValue of an ObserveDeltaAndAnimateState
 * component. When it finishes, it resolves ObserverID through ComponentsManager, takes that
 * component from the found object, assigns TriggerValue and leaves through S1. If the object or
 * the component is missing, it leaves through S1 without changing anything.
 */
using System.Collections.Generic;
using UnityEngine;
/*
*  Trieda Initne observer
*/
[System.Serializable]
public class InitObserverTriggeralueLogicNode : BaseGUILogicNode {

    [SerializeField]
    private ObjectID _observerID;
    [SerializeField]
    private float _newTriggervalue = 0.5f;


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
    public ObjectID ObserverID {
        get { return _observerID; }
        set   { _observerID = value; }    }    
    public float TriggerValue {
        get { return _newTriggervalue; }
        // Unlike the phase nodes, this setter does not clamp, so any float, negative or above 1,
        // reaches CurrentValue unchanged.
        set   { _newTriggervalue = value; }    }

    


   public override string GetHelpString() {
        string a = "Description: Vyuziva Init Animator ale potom vrati povodne premenne. Dokaze vyuzit na zadanie fazy InitPhase\n\n"; 
        a += "Params:\n\n"; 
        a += "In: Iba I1\n\n"; 
        a += "Out: Vzdy O1\n\n"; 
        a += "Duration: 0\n\n";        
        return a;    }
 
    // Prejst
    public override NodeSlotEnum NodeExecutionFinish() {
        // The base call runs first, so it happens even when the lookup below fails and the method
        // returns early.
        base.NodeExecutionFinish();
        IdentifiableComponent go = ComponentsManager.Instance.TryGetIDComponent(ObserverID);
        if (go == null) {
            return NodeSlotEnum.S1;
        }
        ObserveDeltaAndAnimateState observer = go.GetComponent<ObserveDeltaAndAnimateState>();
        if (observer == null) {
            return NodeSlotEnum.S1;
        }
        observer.CurrentValue = _newTriggervalue;               
        return NodeSlotEnum.S1; }

    public override BaseLogicNode MakeCopyOfLogicNode() {        
        // The clone's transition list is the same List instance as this one's, so links added to
        // either show on both.
        InitObserverTriggeralueLogicNode tmpLogicNode =  ScriptableObject.CreateInstance<InitObserverTriggeralueLogicNode>();       
        // -------------  GUI LogicNode
        tmpLogicNode._slotOut1 = this.SlotOut1; 
        // ------------ Local Variable Copy.
        tmpLogicNode.ObserverID = this.ObserverID;
        tmpLogicNode._newTriggervalue = this.TriggerValue;
     // ---------  SuperClass GameControll 
        tmpLogicNode.GameControllingFlags = this.GameControllingFlags;
        return tmpLogicNode;    
    }  
}
