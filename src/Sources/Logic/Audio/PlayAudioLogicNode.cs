/*
 * Logic-graph node that starts a named audio item through the AudioManager singleton. On finish it
 * works out a spawn position and an optional parent Transform from two ObjectIDs. It then calls
 * the music, ambient or sound play method chosen by AudioType, passing AudioItemName, the position
 * and the parent. Missing or unresolved IDs fall back to the zero vector and no parent instead of
 * stopping the node. Output is always S1.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayAudioLogicNode:BaseGUILogicNode
{
	[SerializeField]
	ObjectID _positionID;
	
	[SerializeField]
	ObjectID _parentID;
	
    [SerializeField]
    List<LogicTransition> _slotOut1 = new List<LogicTransition> ();
	
	[SerializeField]
	AudioTypeEnum _audioType=AudioTypeEnum.Sound;
	
	[SerializeField]
	string _audioItemName=string.Empty;
	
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
	
	public AudioTypeEnum AudioType 
	{
		get 
		{
			return _audioType;
		}
		set 
		{
			_audioType = value;
		}
	}
	
	public ObjectID PositionID 
	{
		get 
		{
			return _positionID;
		}
		set 
		{
			_positionID = value;
		}
	}
	
	public ObjectID ParentID 
	{
		get 
		{
			return _parentID;
		}
		set 
		{
			_parentID = value;
		}
	}

	public string AudioItemName
	{
		get 
		{
			return _audioItemName;
		}
		set 
		{
			_audioItemName = value;
		}
	}
	
	
	//----------------------------------------------------------APP LOGIC
	public override string GetHelpString()
	{
		string ret="";
		ret=ret+"Description: Spusti Audio.\n\n";
		ret=ret+"Params: Typ Audia. PositionID je Identifikator objektu kde sa ma spavnut audio source (NULL znamena GeneralMath.VECTOR3_ZERO), ParentID je Identifikator objektu ktory bude parentom spawnuteho audio sourcu(NULL znamena ziadny parenting).\n\n";
		ret=ret+"In: Iba I1\n\n";
		ret=ret+"Out: Vzdy O1\n\n";		
		ret=ret+"Duration: 0\n\n";	

		return ret;
	}	

	

	public override NodeSlotEnum NodeExecutionFinish()
	{
		//VYSTUPNE UPRAVENI FLAGY-POZOR base.NodeExecutionFinish() taktiez meni!!!
		base.NodeExecutionFinish();	

		// These are the defaults used when an ID is null or cannot be resolved: position
		// GeneralMath.VECTOR3_ZERO and a null parent.
		Vector3 tmpPos=GeneralMath.VECTOR3_ZERO;

		Transform parent=null;
		//-1-idem zistit position
		if(PositionID!=null)
		{
			IdentifiableComponent tmpIDComponent=MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(PositionID);
			if(tmpIDComponent!=null)
			{
				// The world position is read once, at finish time.
				tmpPos=tmpIDComponent.transform.position;
			}
		}
		//-2-idem zistit parenta
		if(ParentID!=null)
		{
			// Position and parent are resolved independently, so the audio can spawn at one
			// object's position while being parented to another.
			IdentifiableComponent tmpIDParentComponent=MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(ParentID);
			if(tmpIDParentComponent!=null)
			{
				parent=tmpIDParentComponent.transform;
			}
		}


		// An AudioType outside these three cases plays nothing but still returns S1.
		switch(AudioType)
		{
			case AudioTypeEnum.Music:
			MonoSingleton<AudioManager>.Instance.PlayAudioMusic(AudioItemName,tmpPos,parent);
			break;
			case AudioTypeEnum.Ambient:
			MonoSingleton<AudioManager>.Instance.PlayAudioAmbient(AudioItemName,tmpPos,parent);
			break;
			case AudioTypeEnum.Sound:
			MonoSingleton<AudioManager>.Instance.PlayAudioSound(AudioItemName,tmpPos,parent);
			break;
		}
		
		return NodeSlotEnum.S1;
	}
	//----------------------------------------------------------COPY
	public override BaseLogicNode  MakeCopyOfLogicNode ()
	{
		PlayAudioLogicNode  node = ScriptableObject.CreateInstance <PlayAudioLogicNode >();
		node._slotOut1=SlotOut1;
		node._audioType=AudioType;
		node._audioItemName=AudioItemName;
		node._positionID=PositionID;
		node._parentID=ParentID;
		node.GameControllingFlags=GameControllingFlags;
		return node;
	}
}
