/*
 * Logic-graph node that switches an AudibleObject on or off. On finish it resolves
 * UnityAnimatorObjectID to an IdentifiableComponent through ComponentsManager, takes the
 * AudibleObject on that GameObject and writes IsEnabled into its AudibleObjectEnabled flag. A
 * missing object or component leaves everything unchanged. Output is always S1.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnabledAudioLogicNode : BaseGUILogicNode
{
	[SerializeField]
	private ObjectID _unityAnimatorObjectID;
	
	/// <summary>
	/// This is the value written on finish: true enables the target and false disables it. There is
	/// no toggle mode, so running the node twice gives the same result as running it once.
	/// </summary>
	[SerializeField]
	private bool _isEnabled;
    [SerializeField]
    List<LogicTransition> _slotOut1 = new List<LogicTransition>();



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

    public ObjectID UnityAnimatorObjectID
    {
        get
        {
            return _unityAnimatorObjectID;
        }
        set
        {
            _unityAnimatorObjectID = value;
        }
    }
    
    public bool IsEnabled
    {
        get
        {
            return _isEnabled;
        }
        set
        {
            _isEnabled = value;
        }
    }
	//----------------------------------------------------------APP LOGIC
	public override string GetHelpString()
	{
		string ret="";
		ret=ret+"Description: Nastavi bool parameter na Unity Animatore.\n\n";
		ret=ret+"Params: Nazov parametru, Hodnota Parametru.\n\n";
		ret=ret+"In: Iba I1\n\n";
		ret=ret+"Out: Vzdy O1\n\n";		
		ret=ret+"Duration: 0\n\n";	

		return ret;
	}	

	public override NodeSlotEnum NodeExecutionFinish()
	{		
		//VYSTUPNE UPRAVENI FLAGY-POZOR base.NodeExecutionFinish() taktiez meni!!!
		base.NodeExecutionFinish();

		IdentifiableComponent tmpIDComponent=MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(UnityAnimatorObjectID);
		if(tmpIDComponent==null)
		{			
			return NodeSlotEnum.S1;
		}

		// The target needs an AudibleObject component, not a plain AudioSource; an object that
		// carries only an AudioSource is skipped.
		AudibleObject comp=tmpIDComponent.GetComponent<AudibleObject>();
		if(comp==null)
		{			
			return NodeSlotEnum.S1;
		}

		comp.AudibleObjectEnabled=_isEnabled;
		
		return NodeSlotEnum.S1;
	}

	//----------------------------------------------------------COPY
	public override BaseLogicNode  MakeCopyOfLogicNode ()
	{
		EnabledAudioLogicNode  node = ScriptableObject.CreateInstance <EnabledAudioLogicNode >();
		node._slotOut1=SlotOut1;
		node._unityAnimatorObjectID=UnityAnimatorObjectID;		
		// The copy keeps the same enable value, so it writes the same state when it runs.
		node._isEnabled=_isEnabled;
		node.GameControllingFlags=GameControllingFlags;
		return node;
	}
}
