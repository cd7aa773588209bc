/*
 * Defines the abstract flowchart node that handlers drive through a fixed call sequence. The
 * handler calls NodeExecutionStart or EventExecutionStart, then NodeExecutionUpdate each frame
 * while a positive duration runs, then NodeExecutionFinish. The slot that NodeExecutionFinish
 * returns picks which outgoing transition list is followed. By default every member reports no
 * outputs, no inputs, no event type and zero duration, so a subclass overrides only what it uses.
 * The serialized ID is carried onto copies so that running copies can be found by ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public abstract class BaseLogicNode : ScriptableObject {

    public const int DefaultLogicNodeID = 0;

    [SerializeField]
    private int _logicNodeID;

    public virtual List<LogicTransition> SlotOut4 {
        get { return null; }
    }
    public virtual List<LogicTransition> SlotOut3 {
        get { return null; }
    }
    public virtual List<LogicTransition> SlotOut2 {
        get { return null; }
    }
    public virtual List<LogicTransition> SlotOut1 {
        get { return null; }
    }
    public virtual bool SlotIn1 {
        get { return false; }
    }
    public virtual bool SlotIn2 {
        get { return false; }
    }
    public virtual bool SlotIn3 {
        get { return false; }
    }
    public virtual bool SlotIn4 {
        get { return false; }
    }
    public virtual Type TypeOfEvent {
        get { return null; }
    }
    public virtual float NodeDuration {
        // Zero means handlers finish the node in the same call that started it and run the asset
        // itself rather than a copy.
        get { return 0; }
    }

    public int LogicNodeID {
        get
        {
            return _logicNodeID;
        }
        set
        {
            _logicNodeID = value;
        }
    }

    /// <summary>
    /// Sealed so no subclass can change identity; both defer to the base object's hash and
    /// equality.
    /// </summary>
    public sealed override int GetHashCode() {
        return base.GetHashCode();
    }

    public sealed override bool Equals(object o) {
        return base.Equals(o);
    }

    public virtual void EventExecutionStart(float timeStart, BaseEventData logicEvent, LogicHandler logic) {
        
    }

    public virtual void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic) {

    }

    public virtual void NodeExecutionUpdate(float deltaTime) {

    }

    /// <summary>
    /// The returned slot selects the outgoing list S1 to S4, and None leads nowhere.
    /// </summary>
    public virtual NodeSlotEnum NodeExecutionFinish() {
        return NodeSlotEnum.None;
    }

    public abstract string GetHelpString();

    public abstract BaseLogicNode MakeCopyOfLogicNode();
}
