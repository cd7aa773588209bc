/*
 * Logic node that switches the game to TargetGameView through the GameViewManager singleton. The
 * switch is made in NodeExecutionFinish, after the base finish logic, not at start, and the node
 * then always continues through S1.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameViewSetLogicNode : BaseGUILogicNode
{

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    /// <summary>
    /// A newly created node targets the gameplay view by default.
    /// </summary>
    [SerializeField]
    private InGameViewEnum _targetGameView = InGameViewEnum.GamePlayView;

    public GameViewSetLogicNode() : base()
    {

    }

    public InGameViewEnum TargetGameView
    {
        get
        {
            return _targetGameView;
        }

        set
        {
            _targetGameView = value;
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
        return "Description: Zmeni game view." + "\n\n" +
               "Params: Target Game view na ktory chceme zmenit." + "\n\n" +

               "In: Iba I1" + "\n\n" +

               "Out: Vzdy O1" + "\n\n" +

               "Duration: 0" + "\n\n";
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        // There is no check here, so the chosen view is passed straight to the manager even if it
        // is already the current one.
        MonoSingleton<GameViewManager>.Instance.ChangeGameView(TargetGameView);

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        GameViewSetLogicNode copy = ScriptableObject.CreateInstance<GameViewSetLogicNode>();
        // The copy shares this node's transition list object.
        copy._slotOut1 = this.SlotOut1;

        copy._targetGameView = TargetGameView;

        copy.GameControllingFlags = GameControllingFlags;

        return copy;
    }
}
