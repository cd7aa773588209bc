/*
 * Logic-graph node that sets a GameObject's layer when it starts. It looks up one object by its
 * ObjectID through the ComponentsManager singleton and can also set the layer on every Transform
 * below that object. All the work happens in NodeExecutionStart. NodeExecutionFinish only reports
 * S1, so the node always continues through its single output, and MakeCopyOfLogicNode builds a new
 * instance from the serialized settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectLayerChange : BaseGUILogicNode
{

    [SerializeField]
    private ObjectID _objectToChange;
    [SerializeField]
    private LayerMask _layer;
    [SerializeField]
    private bool _includeChildren = true;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    public GameObjectLayerChange() : base()
    {

    }

    public bool IncludeChildren
    {
        get
        {
            return _includeChildren;
        }

        set
        {
            _includeChildren = value;
        }
    }

    public LayerMask Layer
    {
        get
        {
            return _layer;
        }

        set
        {
            _layer = value;
        }
    }

    public ObjectID ObjectToChange
    {
        get
        {
            return _objectToChange;
        }

        set
        {
            _objectToChange = value;
        }
    }

    public override bool SlotIn1
    {
        get
        {
            return true;
        }
    }

    public override List<LogicTransition> SlotOut1
    {
        get
        {
            return _slotOut1;
        }
    }

    public override string GetHelpString()
    {
        return "Description: Zmeni layer objektu." + "\n\n" +
               "Params:" + "\n\n" +

               "In: Iba I1" + "\n\n" +

               "Out: Vzdy O1" + "\n\n" +

               "Duration: 0" + "\n\n";
    }

    public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic)
    {
        base.NodeExecutionStart(timeStart, signalINFlags, logic);

        // If no component is registered for the ID, nothing is changed, yet Finish still returns
        // S1.
        IdentifiableComponent changeGO = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(ObjectToChange);
        if (changeGO == null)
        {
            return;
        }

        changeGO.gameObject.layer = (int) Layer;

        if (IncludeChildren)
        {
            // Unity's parameterless GetComponentsInChildren also returns the object's own
            // Transform and skips inactive descendants. The root is therefore assigned a second
            // time, and inactive children keep their old layer.
            Transform[] allChildren = changeGO.GetComponentsInChildren<Transform>();

            for (int i = 0; i < allChildren.Length; i++)
            {
                allChildren[i].gameObject.layer = (int) Layer;
            }
        }
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();
        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        GameObjectLayerChange copy = ScriptableObject.CreateInstance<GameObjectLayerChange>();
        // This is a plain reference assignment, so the copy and this node share one transition
        // list, and editing the outgoing links of one edits the other.
        copy._slotOut1 = this.SlotOut1;

        copy._objectToChange = ObjectToChange;
        copy._includeChildren = IncludeChildren;
        copy._layer = Layer;


        copy.GameControllingFlags = GameControllingFlags;

        return copy;
    }


}
