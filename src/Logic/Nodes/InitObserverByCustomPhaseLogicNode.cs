/*
 * A logic node that re-initialises an ObserverSimpleAnimator at a chosen phase. The phase comes
 * from the fixed value NewPhase or, when UsePhaseInfo is set, from the assigned PhaseInfo. On
 * finish the node resolves ObserverID through ComponentsManager, fetches the observer component
 * and passes the phase to setObserverByCustomPhase. It leaves through S1 whether or not the target
 * was found.
 */
using System.Collections.Generic;
using UnityEngine;
/*
*  Trieda Initne observer
*/
[System.Serializable]
public class InitObserverByCustomPhaseLogicNode : BaseGUILogicNode {
    [SerializeField]
    private ObjectID _observerID;
    [SerializeField]
    private float _newPhase = 0.5f;

    [SerializeField]
    private bool _usePhaseInfo = false;
    [SerializeField]
    private PhaseInfo _newPhaseByInfo;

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
    public PhaseInfo NewPhaseByInfo {
       get { return _newPhaseByInfo; }
       set   { _newPhaseByInfo = value; }    }  
    public bool UsePhaseInfo {
        get { return _usePhaseInfo; }
        set   { _usePhaseInfo = value; }    }  
    public float NewPhase {
        get { return _newPhase; }
        // The setter clamps to 0..1, so 1.3 becomes 1 and -0.2 becomes 0. Writes straight to the
        // field, as in the copy method and Unity serialization, skip this clamp.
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
        IdentifiableComponent go = ComponentsManager.Instance.TryGetIDComponent(ObserverID);
        if (go == null) {
            return NodeSlotEnum.S1;
            }
        ObserverSimpleAnimator observer = go.GetComponent<ObserverSimpleAnimator>();
        if (observer == null) {
            return NodeSlotEnum.S1;
        }
        // With UsePhaseInfo false, NewPhase is used (0.5 by default). With it true, the
        // PhaseInfo's Phase is used, falling back to 0 when no PhaseInfo is assigned.
        observer.setObserverByCustomPhase(UsePhaseInfo? (NewPhaseByInfo==null? 0 : NewPhaseByInfo.Phase) : NewPhase);
                
        return NodeSlotEnum.S1; }

    public override BaseLogicNode MakeCopyOfLogicNode() {        
        // The clone shares this node's transition list object rather than getting its own, so
        // links edited on either node show on both.
        InitObserverByCustomPhaseLogicNode tmpLogicNode =  ScriptableObject.CreateInstance<InitObserverByCustomPhaseLogicNode>();       
        // -------------  GUI LogicNode
        tmpLogicNode._slotOut1 = this.SlotOut1; 
        // ------------ Local Variable Copy.
        tmpLogicNode.ObserverID = this.ObserverID;
        tmpLogicNode._newPhase = this.NewPhase;
        tmpLogicNode._usePhaseInfo = this.UsePhaseInfo;
        tmpLogicNode._newPhaseByInfo = this.NewPhaseByInfo;
        // ---------  SuperClass GameControll 
        tmpLogicNode.GameControllingFlags = this.GameControllingFlags;
        return tmpLogicNode;    
    }  
}
