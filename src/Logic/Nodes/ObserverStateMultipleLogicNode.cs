/*
 * A logic node that sets the same ObserverActive state on many observers at once. It walks
 * ListOfIDObjects in order, resolves each ID through ComponentsManager and writes the node's flag
 * into the BaseObserver on that object. Entries that are null, unresolved or lack an observer are
 * skipped rather than stopping the loop, so one bad entry affects nothing else. The node then
 * leaves through S1.
 */
using System.Collections.Generic;
using UnityEngine;
/*
*  Trieda zmeni ObserverStateMultiple ono nastavi stav ObserverActive 
*/
[System.Serializable]
public class ObserverStateMultipleLogicNode : BaseGUILogicNode {

    [SerializeField]
    private bool _observerActive;
    // --------------  Logic Nodes Variables -------   
    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    [SerializeField]
    private ObjectIDListForLogicNode _listOfIDObjects = new ObjectIDListForLogicNode();

    //------- Inherit Properties.    
    public override bool SlotIn1 {
        get { return true; }    }    
    public override List<LogicTransition> SlotOut1 {
        get {
            return _slotOut1; }    }


    // Implement Properties.    
    public bool ObserverActive {
        get { return _observerActive; }
        set   { _observerActive = value; }    }  

    public ObjectIDListForLogicNode ListOfIDObjects {
        get { return _listOfIDObjects; }
        // Null assignments are ignored, keeping the existing list so the execution loop always has
        // a list to read.
        set   { if (value == null)
                return;
            _listOfIDObjects = value; }    }  

   public override string GetHelpString() {
        string a = "Description: Nastavi stav observerov.\n\n"; 
        a += "Params: Stav. True je aktivny , false neaktivny\n\n"; 
        a += "In: Iba I1\n\n"; 
        a += "Out: Vzdy O1\n\n"; 
        a += "Duration: 0\n\n";        
        return a;    }
 
    // Prejst
    public override NodeSlotEnum NodeExecutionFinish() {
        base.NodeExecutionFinish();
        // An empty list runs no iterations and the node just continues. An ID listed twice is
        // simply written twice with the same value.
        for (int i = 0; i < ListOfIDObjects.List.Count; i++) {
            if (ListOfIDObjects.List[i] == null)
                continue;
            IdentifiableComponent go = ComponentsManager.Instance.TryGetIDComponent(ListOfIDObjects.List[i]);
            if (go == null) {
                continue;
            }
            BaseObserver observer = go.GetComponent<BaseObserver>();
            if (observer == null) {
                continue;
            }
            observer.ObserverActive = ObserverActive;
        }
        return NodeSlotEnum.S1; }

    public override BaseLogicNode MakeCopyOfLogicNode() {        
        // The clone is given this node's ID list value and its very transition list, so links are
        // shared between the two nodes.
        ObserverStateMultipleLogicNode tmpLogicNode =  ScriptableObject.CreateInstance<ObserverStateMultipleLogicNode>();       
        // -------------  GUI LogicNode
        tmpLogicNode._slotOut1 = this.SlotOut1; 
        // ------------ Local Variable Copy.
        tmpLogicNode._listOfIDObjects = this.ListOfIDObjects;
        tmpLogicNode._observerActive = this.ObserverActive;
        // ---------  SuperClass GameControll 
        tmpLogicNode.GameControllingFlags = this.GameControllingFlags;
        return tmpLogicNode;    
    }  
}
