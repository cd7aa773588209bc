/*
 * Applies one arithmetic operation to two operands and optionally stores the result in a
 * ValueNode. Each operand is either a typed-in float or the current Value of a ValueNode, and an
 * unassigned node counts as 0. All the work happens in NodeExecutionFinish: it resolves both
 * operands, switches on the operation, and writes to the result node if one is set. The node
 * always exits through S1, and nothing runs over time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manual vs ValueNode data.
/// </summary>
public class ValueNodeArithmeticLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private float _firstVal;

    [SerializeField]
    private ValueNode _firstValNode;

    [SerializeField]
    private ArithmeticOperationEnum _operation;

    [SerializeField]
    private float _secondVal;
    
    [SerializeField]
    private ValueNode _secondValNode;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    /// <summary>
    /// True makes the operand come from the manual float; false makes it come from the matching
    /// ValueNode.
    /// </summary>
    [SerializeField] private bool _useValForFirst = true;
    [SerializeField] private bool _useValForSecond = true;
    
    [SerializeField]
    private ValueNode _resultValNode;

    #region properties

    public ValueNode ResultValNode
    {
        get { return _resultValNode; }
        set { _resultValNode = value; }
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
    
    public ArithmeticOperationEnum Operation
    {
        get { return _operation; }
        set { _operation = value; }
    }

    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }

    #endregion

    public override string GetHelpString() //z BaseGUILogicNode
    {
        return
            "Description: Vykona aritmeticku operaciu na prvej a druhej hodnote." +
            "\n\nNOTE:Pri deleni nulou je vysledok vzdy 0. Ak je hodnota NULL(Nevybrany ziadnu value node) tak sa nahradi hodnotou 0. Ak nie je vybrany result value node vysledok sa nikde nezapise!\n\n" +
            "Params:\n" +
            "->Prva Hodnota moze byt Manualne zadana alebo ValueNode\n" +
            "->Operacia ktoru pouzivane\n" +
            "->Druha Hodnota moze byt Manualne zadana alebo ValueNode.\n\n" +
            "In: Iba I1\n\nOut: Vzdy O1\n\nDuration: 0\n\n";
    }

    #region execution

    public override NodeSlotEnum NodeExecutionFinish() //z BaseLogicNode
    {
        base.NodeExecutionFinish();

        float first;
        float second;
        float value = 0;
        
        if (UseValForFirst)
        {
            first = FirstVal;
        }
        else
        {
            // An unassigned node is read as 0, so, for example, 7 minus a missing node gives 7.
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
        
        // An operation value not covered by a case leaves value at its initial 0.
        switch (Operation)
        {
            case ArithmeticOperationEnum.Addition:
                value = first + second;
                break;
            case ArithmeticOperationEnum.Subtraction:
                value = first - second;
                break;
            case ArithmeticOperationEnum.Multiplication:
                value = first * second;
                break;
            case ArithmeticOperationEnum.Division:
                // Division by zero yields 0 instead of infinity or NaN; for example, 5 / 0 gives
                // 0, while 5 / 2 gives 2.5.
                if (second == 0)
                {
                    value = 0;
                }
                else
                {
                    value = first / second;
                }
                break;
        }

        // Without a result node the computed value is simply discarded, and the node still exits
        // on S1.
        if (ResultValNode != null)
        {
            ResultValNode.Value = value;
        }

        return NodeSlotEnum.S1;
    }

    #endregion

    public override BaseLogicNode MakeCopyOfLogicNode() //z BaseLogicNode
    {
        ValueNodeArithmeticLogicNode nodeCopy = CreateInstance<ValueNodeArithmeticLogicNode>();

        // The copy gets the same transition list and the same ValueNode objects, so the original
        // and the copy read from and write to the same nodes.
        nodeCopy._slotOut1 = SlotOut1;

        nodeCopy._useValForFirst = UseValForFirst;
        nodeCopy._useValForSecond = UseValForSecond;
        
        nodeCopy._firstVal = FirstVal;
        nodeCopy._secondVal = SecondVal;

        nodeCopy._firstValNode = FirstValNode;
        nodeCopy._secondValNode = SecondValNode;

        nodeCopy._operation = Operation;

        nodeCopy._resultValNode = ResultValNode;

        nodeCopy.GameControllingFlags = GameControllingFlags;

        return nodeCopy;
    }
}
