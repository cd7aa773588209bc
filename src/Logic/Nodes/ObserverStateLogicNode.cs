/*
 * A logic node that switches one observer on or off by writing ObserverActive on its BaseObserver
 * component. It resolves ObserverObjectID through ComponentsManager, fetches BaseObserver from the
 * found object and copies the node's flag into it. If either lookup yields null, nothing changes.
 * Execution always continues through S1.
 */
using System.Collections.Generic;
using UnityEngine;
/*
*  Trieda nastavi stav ObserverActive na observeri
*/
[System.Serializable]
public class ObserverStateLogicNode : BaseGUILogicNode {    
    [SerializeField]
    private ObjectID _observerObjectID;
    /// <summary>
    /// The value written to the observer: true activates it and false deactivates it. It is written
    /// even when it equals the observer's current state.
    /// </summary>
    [SerializeField]
    private bool _observerActive;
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
    public ObjectID ObserverObjectID {
        get { return _observerObjectID; }
        set   { _observerObjectID = value; }    }
    public bool ObserverActive {
        get { return _observerActive; }
        set   { _observerActive = value; }    }

   public override string GetHelpString() {
        string a = "Description: Nastavi stav observeru.\n\n"; 
        a += "Params: Stav. True je aktivny , false neaktivny\n\n"; 
        a += "In: Iba I1\n\n"; 
        a += "Out: Vzdy O1\n\n"; 
        a += "Duration: 0\n\n";        
        return a;    }
 
    // Prejst
    public override NodeSlotEnum NodeExecutionFinish() {
        base.NodeExecutionFinish();
        IdentifiableComponent go = ComponentsManager.Instance.TryGetIDComponent(ObserverObjectID);
        if (go == null) {
            return NodeSlotEnum.S1;
        }
        BaseObserver observer = go.GetComponent<BaseObserver>();
        if (observer == null) {
            return NodeSlotEnum.S1;
        }
        // Any subclass of BaseObserver found by GetComponent is affected, since the lookup is by
        // base type.
        observer.ObserverActive = ObserverActive;
        return NodeSlotEnum.S1; }

    public override BaseLogicNode MakeCopyOfLogicNode() {        
        // The clone and this node share one transition list object.
        ObserverStateLogicNode tmpLogicNode =  ScriptableObject.CreateInstance<ObserverStateLogicNode>();       
        // -------------  GUI LogicNode
        tmpLogicNode._slotOut1 = this.SlotOut1; 
        // ------------ Local Variable Copy.
        tmpLogicNode._observerObjectID = this.ObserverObjectID;
        tmpLogicNode._observerActive = this.ObserverActive;
        // ---------  SuperClass GameControll 
        tmpLogicNode.GameControllingFlags = this.GameControllingFlags;
        return tmpLogicNode;    
    }  
}
