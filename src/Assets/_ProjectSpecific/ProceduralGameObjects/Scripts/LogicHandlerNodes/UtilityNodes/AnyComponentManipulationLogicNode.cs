/*
 * Turns one MonoBehaviour type on or off on every object listed in ListOfIDObjects. The type is
 * chosen by the name of ScriptAsset. NodeExecutionFinish resolves each ID through
 * ComponentsManager, finds the first component with that type name, and sets its enabled flag
 * according to Operation. Objects that cannot be found, or that lack such a MonoBehaviour, are
 * skipped. The node always exits through S1.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnyComponentManipulationLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private AnyComponentManipulationOperationEnum _operation;

    /// <summary>
    /// Only this object's name is used: it is the type name looked up with GetComponent(string).
    /// </summary>
    [SerializeField]
    private Object _scriptAsset;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }


    [SerializeField]
    private ObjectIDListForLogicNode _listOfIDObjects = new ObjectIDListForLogicNode();

    public ObjectIDListForLogicNode ListOfIDObjects
    {
        get { return _listOfIDObjects; }
        // Null assignments are ignored, so the list reference used by NodeExecutionFinish is never
        // replaced with null.
        set
        {
            if (value == null)
                return;
            _listOfIDObjects = value;
        }
    }

    public AnyComponentManipulationOperationEnum Operation
    {
        get { return _operation; }
        set { _operation = value; }
    }

    public Object ScriptAsset
    {
        get { return _scriptAsset; }
        set { _scriptAsset = value; }
    }

    public override string GetHelpString()
    {
        return "Description: Vykona operaciu na componente (blizsie specifikovanom) identifikovatelnych objektov. POZOR Zoberie len prvy component ktory najde. A musi byt MonoBehaviour\n\n" +
                        "Params: Operacia + Objekty.\n\n" +
                        "In: Iba I1\n\n" +
                        "Out: Vzdy O1\n\n" +
                "Duration: 0\n\n";
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        // With no script chosen there is nothing to look up, so the node just continues.
        if (ScriptAsset == null)
            return NodeSlotEnum.S1;

        for (int i = 0; i < ListOfIDObjects.List.Count; ++i)
        {
            var objToManipulate = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(ListOfIDObjects.List[i]);
            if (objToManipulate == null)
                continue;


            // GetComponent(string) returns one component whose type name matches. The as-cast
            // gives null for any component that is not a MonoBehaviour, and such objects are left
            // untouched.
            MonoBehaviour script = objToManipulate.GetComponent(ScriptAsset.name) as MonoBehaviour;
            if (script != null)
            {
                // Only Activate and Deactivate change the component; any other operation value
                // leaves it as it is.
                switch (Operation)
                {
                    case AnyComponentManipulationOperationEnum.Activate:
                        script.enabled = true;
                        break;
                    case AnyComponentManipulationOperationEnum.Deactivate:
                        script.enabled = false;
                        break;
                }
            }
        }
        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        // The copy shares the ID list object and ScriptAsset with this node, so editing the list
        // through either node changes both.
        AnyComponentManipulationLogicNode to = ScriptableObject.CreateInstance<AnyComponentManipulationLogicNode>();

        to._slotOut1 = SlotOut1;
        to._operation = Operation;
        to._listOfIDObjects = ListOfIDObjects;
        to._scriptAsset = ScriptAsset;
        to.GameControllingFlags = GameControllingFlags;

        return to;
    }
}
