/*
 * Acts as a two-way branch keyed on a chosen input type. When the node finishes, it exits through
 * S1 for TouchBased and through S2 for every other value. It reads only its own configured setting
 * and no device state, so the outcome for a given node is fixed by its configuration.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameInputQueryLogicNode : BaseGUILogicNode
{
	[SerializeField]
	private GameInputEnum _gameInputQuery;  

	[SerializeField]
	private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

	[SerializeField]
	private List<LogicTransition> _slotOut2 = new List<LogicTransition>();

	public override bool SlotIn1 
	{ 
		get {return true;}
	}

   	public override List<LogicTransition> SlotOut1 
   	{ 
   		get{return _slotOut1;}
   	}

   	public override List<LogicTransition> SlotOut2 
   	{ 
   		get{return _slotOut2;}
   	}

   	public GameInputEnum GameInputQuery
   	{
   		get {return _gameInputQuery;}
   		set {_gameInputQuery = value;}
   	}

    public override string GetHelpString()
    {
        return "Description: Posunie logiku dalej toho ake ovladanie je definovane.\n\n" +
               "Params: Ovladanie.\n\n" +
               "In: Iba I1\n\n" +
               "Out: O1 Ak sedi ovladanie s vybrannym, Inak O2\n\n" +
               "Duration: 0\n\n";
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        // Only the TouchBased case returns here. Every other GameInputEnum value leaves the switch
        // and reaches the S2 return.
        switch (GameInputQuery)
        {
            case GameInputEnum.TouchBased:
            {
                return NodeSlotEnum.S1;
            }

        }
        
        return NodeSlotEnum.S2;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
	{
		GameInputQueryLogicNode node = ScriptableObject.CreateInstance<GameInputQueryLogicNode>();
		// Both output lists are shared with the copy, not cloned.
		node._slotOut1 = SlotOut1;
		node._slotOut2 = SlotOut2;
		node._gameInputQuery = GameInputQuery;

	    node.GameControllingFlags = GameControllingFlags;

		return node;
	}
}
