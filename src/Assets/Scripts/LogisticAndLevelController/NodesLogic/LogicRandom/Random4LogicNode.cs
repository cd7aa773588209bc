/*
 * Picks one of four outputs with equal chance when the node finishes. It draws an integer with
 * Unity's Random.Range and maps it onto slots S1 to S4.
 */
using System.Collections.Generic;
using UnityEngine;

public class Random4LogicNode : BaseGUILogicNode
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
    [SerializeField]
    List<LogicTransition> _slotOut3 = new List<LogicTransition>();
    public override List<LogicTransition> SlotOut3 { get { return this._slotOut3; } }
    [SerializeField]
    List<LogicTransition> _slotOut4 = new List<LogicTransition>();
    public override List<LogicTransition> SlotOut4 { get { return this._slotOut4; } }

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
            "\n\nOut: 25% - O1, 25% - O2, 25% - O3, 25% - O4" +
            "\n\nDuration: 0" +
            "\n\n";
    }
    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();
        // Range(0, 4) on integers excludes 4, so rnd is 0, 1, 2 or 3, each with a one in four
        // chance.
        int rnd = Random.Range(0, 4);

        // 0 maps to S1, 1 to S2 and 2 to S3. The final else catches 3 and sends it to S4.
        if (rnd == 0)
            return NodeSlotEnum.S1;
        else if (rnd == 1)
            return NodeSlotEnum.S2;
        else if (rnd == 2)
            return NodeSlotEnum.S3;
        else
            return NodeSlotEnum.S4;
    }
    /// <summary>
    /// The copy shares all four transition lists with the source by reference.
    /// </summary>
    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        Random4LogicNode newInstance = Random4LogicNode.CreateInstance<Random4LogicNode>();
        newInstance._slotOut1 = SlotOut1;
        newInstance._slotOut2 = SlotOut2;
        newInstance._slotOut3 = SlotOut3;
        newInstance._slotOut4 = SlotOut4;
        newInstance.GameControllingFlags = GameControllingFlags;
        return newInstance;
    }
    #endregion
}
