/*
 * Picks one of two outputs with equal chance when the node finishes, using Unity's integer
 * Random.Range.
 */
using System.Collections.Generic;
using UnityEngine;

public class Random2LogicNode : BaseGUILogicNode
{
    #region Properties

    #region Input

    public override bool SlotIn1 { get { return true; } }            

    #endregion

    #region Output
    [SerializeField]
    List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    public override List<LogicTransition> SlotOut1 { get { return this._slotOut1; } }
    [SerializeField]
    List<LogicTransition> _slotOut2 = new List<LogicTransition>();
    public override List<LogicTransition> SlotOut2 { get { return this._slotOut2; } }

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
        return "Description: Nahodne vrati vystup.\n" +
                "\nParams: N/A." +
            "\n\nIn: Iba I1" +
            "\n\nOut: 50% - O1, 50% - O2" +
            "\n\nDuration: 0" +
            "\n\n";
    }
    /// <summary>
    /// The integer overload of Random.Range excludes its upper bound, so Range(0, 2) yields 0 or 1.
    /// A roll of 0 goes to S1 and a roll of 1 goes to S2, half the time each.
    /// </summary>
    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();
        int rnd = Random.Range(0, 2);
        if (rnd == 0)
            return NodeSlotEnum.S1;
        else
            return NodeSlotEnum.S2;
    }
    /// <summary>
    /// The copy shares both transition lists with the source by reference.
    /// </summary>
    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        Random2LogicNode newInstance = Random2LogicNode.CreateInstance<Random2LogicNode>();
        newInstance._slotOut1 = SlotOut1;
        newInstance._slotOut2 = SlotOut2;
        newInstance.GameControllingFlags = GameControllingFlags;
        return newInstance;
    }
    #endregion
}
