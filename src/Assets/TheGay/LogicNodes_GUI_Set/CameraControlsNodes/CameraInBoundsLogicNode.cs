/*
 * Routes graph flow by whether the position of CameraManager's CameraManSource lies inside a
 * referenced collider's bounds, leaving on S1 when inside and on S2 otherwise. NodeExecutionFinish
 * resolves the ObjectID through the components manager and takes the first Collider on that
 * object. It then tests the collider's world-space axis-aligned bounds, so a rotated collider is
 * tested against its enclosing box. A null ID, an unresolved ID or an object without a Collider
 * all lead to S2.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraInBoundsLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private ObjectID _boundsObjectID;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    [SerializeField]
    private List<LogicTransition> _slotOut2 = new List<LogicTransition>();

    public CameraInBoundsLogicNode()
    {
        
    }

    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return this._slotOut1; }
    }

    public override List<LogicTransition> SlotOut2
    {
        get { return this._slotOut2; }
    }

    public ObjectID BoundsObjectID
    {
        get
        {
            return this._boundsObjectID;
        }
        set
        {
            this._boundsObjectID = value;
        }
    }

    public override string GetHelpString()
    {
        string ret =
            "Description: Spyta sa ci je kamera v bounding boxe collideru." +
            "\n\nParams: ID Collideru." +
            "\n\nIn: Iba I1" +
            "\n\nOut: O1 ak plati inak O2" +
            "\n\nDuration: 0" +
            "\n\n";

        return ret;
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        if (this.BoundsObjectID != null)
        {
            IdentifiableComponent id = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(this.BoundsObjectID);
            if (id != null)
            {
                Collider bounds = id.GetComponent<Collider>();
                if (bounds != null)
                {
                    // Unity reports an empty bounds box for a disabled collider, so it is switched
                    // on just for the test. Both branches then switch it off, which leaves the
                    // collider disabled afterwards whatever its state was before.
                    bounds.enabled = true;

                    if (bounds.bounds.Contains(MonoSingleton<CameraManager>.Instance.CameraManSource.transform.position))
                    {
                        bounds.enabled = false;
                        return NodeSlotEnum.S1;
                    }
                    else
                    {
                        bounds.enabled = false;
                        return NodeSlotEnum.S2;
                    }
                }
                else
                {
                    return NodeSlotEnum.S2;
                }
            }
            else
            {
                return NodeSlotEnum.S2;
            }
        }
        else
        {
            return NodeSlotEnum.S2;
        }
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        CameraInBoundsLogicNode copy = ScriptableObject.CreateInstance<CameraInBoundsLogicNode>();
        // The copy shares these transition lists with this node rather than getting new ones, so
        // edits to one node's outgoing links show up in the other.
        copy._slotOut1 = this.SlotOut1;
        copy._slotOut2 = this.SlotOut2;

        copy._boundsObjectID = this.BoundsObjectID;

        copy.GameControllingFlags = this.GameControllingFlags;

        return copy;
    }
}
