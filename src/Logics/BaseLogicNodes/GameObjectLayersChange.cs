/*
 * Multi-object version of the layer change. On start it walks an ObjectIDListForLogicNode and
 * resolves each ID through the ComponentsManager singleton. It then sets that GameObject's layer,
 * and also the layers of the Transforms beneath it when IncludeChildren is on. All work is done at
 * start, Finish just returns S1, and the copy method carries the settings over to a fresh
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectLayersChange : BaseGUILogicNode
{

    [SerializeField]
    private ObjectIDListForLogicNode _objectsToChange;
    [SerializeField]
    private LayerMask _layer;
    [SerializeField]
    private bool _includeChildren = true;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    public GameObjectLayersChange() : base()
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

    public ObjectIDListForLogicNode ObjectsToChange
    {
        get
        {
            return _objectsToChange;
        }

        set
        {
            // A null assignment is ignored and the previous list is kept. NodeExecutionStart reads
            // Count and List from this value with no null check of its own.
            if (value == null)
                return;

            _objectsToChange = value;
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

        // The count is read once before the loop, and an empty list means nothing is changed.
        int t = ObjectsToChange.Count;
        IdentifiableComponent changeGO;
        for (int i = 0; i < t; i++)
        {

            changeGO = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(ObjectsToChange.List[i]);

            // An ID that does not resolve skips only that entry, so the rest of the list is still
            // processed.
            if (changeGO == null)
            {
                continue;
            }

            changeGO.gameObject.layer = (int)Layer;

            if (IncludeChildren)
            {
                // The result includes the object's own Transform and, by Unity's default, only
                // active descendants.
                Transform[] allChildren = changeGO.GetComponentsInChildren<Transform>();
                int j = allChildren.Length;

                for (int z = 0; z < j; z++)
                {
                    allChildren[z].gameObject.layer = (int)Layer;
                }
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
        GameObjectLayersChange copy = ScriptableObject.CreateInstance<GameObjectLayersChange>();
        copy._slotOut1 = this.SlotOut1;

        // The copy holds this node's list object itself, not a duplicate, and the transition list
        // assigned above is shared the same way.
        copy._objectsToChange = ObjectsToChange;
        copy._includeChildren = IncludeChildren;
        copy._layer = Layer;


        copy.GameControllingFlags = GameControllingFlags;

        return copy;
    }


}
