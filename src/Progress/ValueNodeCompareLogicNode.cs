/*
 * Compares two operands and chooses an output slot from the result: S1 when the chosen comparison
 * holds, S2 otherwise. Each operand is either a manual float or a ValueNode's current Value, and
 * an unassigned node counts as 0. Everything happens in NodeExecutionFinish, which resolves both
 * operands and then runs the comparison selected by CompareOperation. The node writes nothing and
 * takes no time.
 */
using System.Collections.Generic;
using UnityEngine;

public class ValueNodeCompareLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private float _firstVal;

    [SerializeField]
    private ValueNode _firstValNode;
    
    [SerializeField]
    private CompareOperationEnum _compareOperation;

    [SerializeField]
    private float _secondVal;

    [SerializeField]
    private ValueNode _secondValNode;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    
    /// <summary>
    /// Transitions followed when the comparison is false or the operation is not recognised.
    /// </summary>
    [SerializeField]
    private List<LogicTransition> _slotOut2 = new List<LogicTransition>();

    /// <summary>
    /// True uses the manual float for that operand; false reads the matching ValueNode.
    /// </summary>
    [SerializeField] private bool _useValForFirst = true;
    [SerializeField] private bool _useValForSecond = true;

    #region properties

    public CompareOperationEnum CompareOperation
    {
        get { return _compareOperation; }
        set { _compareOperation = value; }
    }

    public ValueNode SecondValNode
    {
        get { return _secondValNode; }
        set { _secondValNode = value; }
    }

    public ValueNode FirstValNode
    {
        get { return _firstValNode; }
        set { _firstValNode = value; }
    }


    public float SecondVal
    {
        get { return _secondVal; }
        set { _secondVal = value; }
    }

    public float FirstVal
    {
        get { return _firstVal; }
        set { _firstVal = value; }
    }
    
    public bool UseValForFirst
    {
        get { return _useValForFirst; }
        set { _useValForFirst = value; }
    }
    
    public bool UseValForSecond
    {
        get { return _useValForSecond; }
        set { _useValForSecond = value; }
    }

    public override bool SlotIn1
    {
        get { return true; }
    }
    
    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }
    
    public override List<LogicTransition> SlotOut2
    {
        get { return _slotOut2; }
    }

    #endregion

    public override string GetHelpString() //z BaseGUILogicNode
    {
        return
            "Description: Porovna dve hodnoty." +
            "\n\nNOTE: NULL(Nevybrany ziadnu value node) tak sa nahradi hodnotou 0\n\n" +
            "Params:\n" +
            "->Prva Hodnota moze byt Manualne zadana alebo ValueNode\n" +
            "->Operacia ktoru pouzivane\n" +
            "->Druha Hodnota moze byt Manualne zadana alebo ValueNode.\n\n" +
            "In: Iba I1\n\nOut: Ak je podmienka splnena tak O-1 inak O-2\n\nDuration: 0\n\n";
    }

    #region execution

    public override NodeSlotEnum NodeExecutionFinish() //z BaseLogicNode
    {
        base.NodeExecutionFinish();

        float first;
        float second;

        if (UseValForFirst)
        {
            first = FirstVal;
        }
        else
        {
            // An unassigned node becomes 0, so, for example, "Greater" with a missing first node
            // and a second value of -1 goes to S1.
            first = FirstValNode == null ? 0 : FirstValNode.Value;
        }

        if (UseValForSecond)
        {
            second = SecondVal;
        }
        else
        {
            second = SecondValNode == null ? 0 : SecondValNode.Value;
        }

        // Each case returns S1 only when its test passes; a failed test breaks out and falls
        // through to the S2 return. For example, with 3 and 3, Greater gives S2 and GreaterOrEqual
        // gives S1.
        switch (CompareOperation)
        {
            case CompareOperationEnum.Equal:
                // Exact float comparison with no tolerance, so values that differ in the last bit
                // go to S2.
                if (first == second)
                {
                    return NodeSlotEnum.S1;
                }
                break;
            case CompareOperationEnum.Greater:
                if (first > second)
                {
                    return NodeSlotEnum.S1;
                }
                break;
            case CompareOperationEnum.GreaterOrEqual:
                if (first >= second)
                {
                    return NodeSlotEnum.S1;
                }
                break;
            case CompareOperationEnum.Less:
                if (first < second)
                {
                    return NodeSlotEnum.S1;
                }
                break;
            case CompareOperationEnum.LessOrEqual:
                if (first <= second)
                {
                    return NodeSlotEnum.S1;
                }
                break;
        }

        // Reached for every failed comparison and for any enum value without a case.
        return NodeSlotEnum.S2;
    }

    #endregion

    public override BaseLogicNode MakeCopyOfLogicNode() //z BaseLogicNode
    {
        ValueNodeCompareLogicNode nodeCopy = CreateInstance<ValueNodeCompareLogicNode>();

        // The copy gets the same transition lists and ValueNode objects as the original.
        nodeCopy._slotOut1 = SlotOut1;
        nodeCopy._slotOut2 = SlotOut2;
        
        nodeCopy._useValForFirst = UseValForFirst;
        nodeCopy._useValForSecond = UseValForSecond;
        
        nodeCopy._firstVal = FirstVal;
        nodeCopy._secondVal = SecondVal;

        nodeCopy._firstValNode = FirstValNode;
        nodeCopy._secondValNode = SecondValNode;

        nodeCopy._compareOperation = CompareOperation;

        nodeCopy.GameControllingFlags = GameControllingFlags;

        return nodeCopy;
    }
}
