/*
 * Logic node that emits output S1 for an animator trigger event that passes a chain of filters.
 * The animator must be the simple movable kind, its CompID may be required to appear in an ID
 * list, its trigger type must match unless AnyTrigger is configured, and its current phase may be
 * required to fall inside one of a list of phase ranges. EventExecutionStart stores the event, and
 * NodeExecutionFinish runs the filters in order, returning None at the first one that fails.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class SimpleAnimatorTriggerEventVerifier : BaseGUILogicNode
{
    [SerializeField]
    private AnimatorTriggerTypeEnum _triggerType = AnimatorTriggerTypeEnum.OrdinaryTrigger;
    
    public AnimatorTriggerTypeEnum TriggerType
    {
        get { return _triggerType; }
        set { _triggerType = value; }
    }
    //-----------------------------------------------------------------------------------------
    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }
    //-----------------------------------------------------------------------------------------

    [SerializeField]
    private ObjectIDListForLogicNode _idList = new ObjectIDListForLogicNode();
    /// <summary>
    /// The PhaseList and IDList setters ignore null, so these two fields can only be replaced with
    /// non-null lists through the properties.
    /// </summary>
    [SerializeField]
    private PhaseInfoListForLogicNode _phaseList = new PhaseInfoListForLogicNode();
    [SerializeField]
    private bool _checkPhase = true;
    /// <summary>
    /// When true, only animators whose CompID is in _idList qualify. An empty ID list then rejects
    /// every event.
    /// </summary>
    [SerializeField]
    private bool _checkFrom = true;

    public PhaseInfoListForLogicNode PhaseList
    {
        get { return _phaseList; }
        set
        {
            if (value == null)
            {
                return;
            }

            _phaseList = value;
        }
    }

    public bool CheckPhase
    {
        get { return _checkPhase; }
        set { _checkPhase = value; }
    }

    public bool CheckFrom
    {
        get { return _checkFrom; }
        set { _checkFrom = value; }
    }

    public ObjectIDListForLogicNode IDList
    {
        get { return _idList; }
        set
        {
            if (value == null)
            {
                return;
            }

            _idList = value;
        }
    }

    private AnimatorTriggerEventData data;
    //-----------------------------------------------------------------------------------------
    public override string GetHelpString()
    {
        return "Description: Verifikuje trigger zo simple animatora (to jest animator ktoreho animacia sa da vyjadrit cislom od 0 po 1).\n\n" +
            "Params:\n" +
            "-> Rect to trigger sa vyberie ci reaguje na ordinary alebo immediate trigger\n" +
            "->Check from vyberieme ak chceme specifikovat ktore objekty su kvalifikovane na posielanie sprav.\n" +
            "->Check phase vyberieme ak chceme specifikovat fazy.\n\n" +
            "In: N/A.\n\n" +
            "Out: O1.\n\n" +
            "Duration: 0.\n\n";
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        SimpleAnimatorTriggerEventVerifier nodeToReturn = ScriptableObject.CreateInstance<SimpleAnimatorTriggerEventVerifier>();
        nodeToReturn._slotOut1 = this._slotOut1;
        nodeToReturn._triggerType = this.TriggerType;
        // The copy receives the same phase list, ID list and transition list objects, so editing
        // those lists through either node changes both nodes.
        nodeToReturn._phaseList = this.PhaseList;
        nodeToReturn._checkPhase = this.CheckPhase;
        nodeToReturn._checkFrom = this.CheckFrom;
        nodeToReturn._idList = this.IDList;
        return nodeToReturn;
    }

    public override Type TypeOfEvent
    {
        get { return typeof(AnimatorTriggerEventData); }
    }

    public override void EventExecutionStart(float timeStart, BaseEventData logicEvent, LogicHandler logic)
    {
        // The `as` cast yields null for any other event type, which NodeExecutionFinish answers
        // with None.
        data = logicEvent as AnimatorTriggerEventData;
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        if (data == null)
        {
            return NodeSlotEnum.None;
        }

        if (data.ActionAnimator == null)
        {
            return NodeSlotEnum.None;
        }

        // The event declares the base trigger animator type, but only the simple movable subtype
        // has the CompID and CurrentPhase used below, so other animators are rejected.
        ActionAnimatorTriggerMovableSimpleBase ActionAnim = data.ActionAnimator as ActionAnimatorTriggerMovableSimpleBase;

        if (ActionAnim == null)
        {
            return NodeSlotEnum.None;
        }

        //CHCEK for object
        bool IDQualifies = false;
        if (CheckFrom)
        {
            // A linear scan that stops at the first ID equal to the animator's CompID.
            for (int i = 0; i < IDList.List.Count; i++)
            {
                if (IDList.List[i].Equals(ActionAnim.CompID))
                {
                    IDQualifies = true;
                    break;
                }
            }
        }
        else
        {
            IDQualifies = true;
        }

        if (!IDQualifies)
        {
            return NodeSlotEnum.None;
        }

        // A configured AnyTrigger accepts every trigger type. Any other configured value must
        // equal the event's trigger type, so OrdinaryTrigger does not accept an immediate trigger.
        if (TriggerType != AnimatorTriggerTypeEnum.AnyTrigger)
        {
            if (data.TriggerType != TriggerType)
            {
                return NodeSlotEnum.None;
            }
        }

        // With phase checking off, every event that has passed the filters above yields S1.
        if (!CheckPhase)
        {
            return NodeSlotEnum.S1;
        }

        float CutTriggerPhase = ActionAnim.CurrentPhase;
        // S1 is returned for the first phase range that contains the current phase. An empty phase
        // list with CheckPhase on always yields None.
        for (int i = 0; i < PhaseList.List.Count; i++)
        {
            if (PhaseInfo.IsInPhaseRange(CutTriggerPhase, PhaseList.List[i]))
            {
                return NodeSlotEnum.S1;
            }
        }

        return NodeSlotEnum.None;
    }
}
