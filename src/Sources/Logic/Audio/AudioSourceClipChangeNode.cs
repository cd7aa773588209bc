/*
 * Logic-graph node that swaps the clip on a scene AudioSource. On finish it resolves
 * UnityAnimatorObjectID through ComponentsManager, takes the AudioSource on that object and
 * assigns ClipToPlay to its clip. The node only changes the clip reference and does not call Play.
 * Output is always S1.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioSourceClipChangeNode : BaseGUILogicNode
{
	[SerializeField]
	private ObjectID _unityAnimatorObjectID;
	
	[SerializeField]
	private AudioClip clipToPlay;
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

	public AudioClip ClipToPlay {
		get {
			return clipToPlay;
		}
		set {
			clipToPlay = value;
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

		// The target object must carry an AudioSource. An object found by ID without one is left
		// untouched.
		AudioSource source=tmpIDComponent.GetComponent<AudioSource>();
		if(source==null)
		{			
			return NodeSlotEnum.S1;
		}

		// With no clip set, the source keeps whatever clip it already had, so this node never sets
		// the clip to null.
		if(clipToPlay!=null)
			source.clip = clipToPlay;
		
		return NodeSlotEnum.S1;
	}

	public override BaseLogicNode MakeCopyOfLogicNode ()
	{
		AudioSourceClipChangeNode node = ScriptableObject.CreateInstance <AudioSourceClipChangeNode>();
		node._slotOut1=SlotOut1;
		node._unityAnimatorObjectID=UnityAnimatorObjectID;		
		// AudioClip is a reference type, so the copy points at the same clip asset rather than a
		// duplicate of it.
		node.clipToPlay=ClipToPlay;
		node.GameControllingFlags=GameControllingFlags;
		return node;
	}
}
