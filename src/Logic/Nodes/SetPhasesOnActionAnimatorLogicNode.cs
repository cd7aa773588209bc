/*
 * A logic node that replaces one phase collection on an ActionAnimatorTriggerMovableSimpleBase
 * with the entries of its own PhaseInfo list. ExecuteOperation picks which collection is
 * rewritten: Snaps, ImmediateTriggers or OrdinaryTriggers. On finish the animator is resolved by
 * ObjectID through ComponentsManager. The chosen collection is then cleared and refilled with the
 * node's non-null entries in list order. A missing object or component leaves the animator
 * untouched, and every path returns S1.
 */
using System.Collections.Generic;
using UnityEngine;
/*
*  Trieda nastavi nove fazy
*/
[System.Serializable]
public class SetPhasesOnActionAnimatorLogicNode : BaseGUILogicNode {

    [SerializeField]
    private ObjectID _actionAnimatorID;

    [SerializeField]
    private SetPhasesOnActionAnimatorEnum _executeOperation;

    // --------------  Logic Nodes Variables -------   
    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>(); 

    /// <summary>
    /// Source entries for whichever animator collection is chosen; null entries are tolerated and
    /// dropped when copied.
    /// </summary>
    [SerializeField]
    private PhaseInfoListForLogicNode _phaseInfoList = new PhaseInfoListForLogicNode();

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
    public SetPhasesOnActionAnimatorEnum ExecuteOperation {
        get { return _executeOperation; }
        set   { _executeOperation = value; }    }  

    public PhaseInfoListForLogicNode PhaseInfoList {
       get { return _phaseInfoList; }
       set   { _phaseInfoList = value; }    }  


   public override string GetHelpString() {
        string a = "Description: Prenastavi Phases na Animatore.\n\n"; 
        a += "Params:\n\n"; 
        a += "In: Iba I1\n\n"; 
        a += "Out: Vzdy O1\n\n"; 
        a += "Duration: 0\n\n";        
        return a;    }
 
    // Prejst
    public override NodeSlotEnum NodeExecutionFinish() {
        base.NodeExecutionFinish();
        IdentifiableComponent go = ComponentsManager.Instance.TryGetIDComponent(ActionAnimatorID);
        if (go == null) {
            return NodeSlotEnum.S1;
        }
        ActionAnimatorTriggerMovableSimpleBase _actionAnimator = go.GetComponent<ActionAnimatorTriggerMovableSimpleBase>();
        if (_actionAnimator == null) {
            return NodeSlotEnum.S1;
        }
        // Enum values other than the three handled leave all collections unchanged.
        switch (ExecuteOperation) {
            case SetPhasesOnActionAnimatorEnum.SetSnaps: {             
               // Clearing first makes this a full replacement, not an append. With list entries A,
               // null, B the snaps become exactly A and B, and an empty list leaves no snaps at
               // all.
               _actionAnimator.Snaps.Clear();
                for (int i = 0; i < PhaseInfoList.Count; i++) {
                    if (PhaseInfoList.List[i] == null)
                        continue;
                    _actionAnimator.Snaps.Add(PhaseInfoList.List[i]);
                }
         
                break;            
            }
            case SetPhasesOnActionAnimatorEnum.SetImmediateTriggers: {

                // Same clear-then-copy replacement as for snaps, applied to the immediate
                // triggers.
                _actionAnimator.ImmediateTriggers.Clear();
                for (int i = 0; i < PhaseInfoList.Count; i++) {
                    if (PhaseInfoList.List[i] == null)
                        continue;
                    _actionAnimator.ImmediateTriggers.Add(PhaseInfoList.List[i]);
                }
                break;            
            }

            case SetPhasesOnActionAnimatorEnum.SetOrdinaryTriggers: {

                // Same replacement again for the ordinary triggers; the items added are the ones
                // held in the node's own list.
                _actionAnimator.OrdinaryTriggers.Clear();
                for (int i = 0; i < PhaseInfoList.Count; i++) {
                    if (PhaseInfoList.List[i] == null)
                        continue;
                    _actionAnimator.OrdinaryTriggers.Add(PhaseInfoList.List[i]);
                }
                break;            
            }

        }

       
        return NodeSlotEnum.S1; }

    public override BaseLogicNode MakeCopyOfLogicNode() {        
        SetPhasesOnActionAnimatorLogicNode tmpLogicNode =  ScriptableObject.CreateInstance<SetPhasesOnActionAnimatorLogicNode>();       
        // -------------  GUI LogicNode
        tmpLogicNode._slotOut1 = this.SlotOut1; 
        // ------------ Local Variable Copy.
        tmpLogicNode._actionAnimatorID = this.ActionAnimatorID;
        tmpLogicNode._executeOperation = this.ExecuteOperation;
        // The clone takes the PhaseInfo list value as it is and shares this node's transition
        // list.
        tmpLogicNode._phaseInfoList = this.PhaseInfoList;
        // ---------  SuperClass GameControll 
        tmpLogicNode.GameControllingFlags = this.GameControllingFlags;
        return tmpLogicNode;    
    }  
}
