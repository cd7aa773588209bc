/*
 * Passes the incoming signal straight through: input I1 and output S1, with no effect of its own.
 * It only routes connections in the graph.
 */
using System.Collections.Generic;
using UnityEngine;

public class RerouteLogicNode : BaseGUILogicNode
{
    #region Properties

    #region Input

    public override bool SlotIn1 { get { return true; } }            

    #endregion

    #region Output
    [SerializeField]
    List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    public override List<LogicTransition> SlotOut1 { get { return this._slotOut1; } }

    #endregion

    #region Public properties     

    #endregion

    #region private properties

    #endregion

    #endregion

    #region Initialization

    #endregion

    #region Public methods    
    public override string GetHelpString()
    {
        return "Description: Smerovac signalu dalej." +
                "\n\nParams: N/A." +
            "\n\nIn: Iba I1" +
            "\n\nOut: Vzdy O1" +
            "\n\nDuration: 0" +
            "\n\n";
    }
    /// <summary>
    /// Runs only the base finish and always returns S1.
    /// </summary>
    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        return NodeSlotEnum.S1;
    }
    /// <summary>
    /// The copy shares the transition list by reference and copies the flags.
    /// </summary>
    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        RerouteLogicNode newInstance = RerouteLogicNode.CreateInstance<RerouteLogicNode>();
        newInstance._slotOut1 = SlotOut1;
        newInstance.GameControllingFlags = GameControllingFlags;
        return newInstance;
    }
    #endregion
}
