/*
 * Logic-graph node that stops audio through the AudioManager singleton. On finish it chooses by
 * AudioType: music and ambient are stopped as a whole, while a sound is stopped by its
 * AudioItemName. No scene lookup is involved. Output is always S1.
 */
using UnityEngine;
using System.Collections.Generic;

public class StopAudioLogicNode:BaseGUILogicNode
{
    
    [SerializeField]
    List<LogicTransition> _slotOut1 = new List<LogicTransition> ();
	
	[SerializeField]
	AudioTypeEnum _audioType=AudioTypeEnum.Sound;
	
	/// <summary>
	/// The name is read only for the Sound type. The Music and Ambient stop calls take no name, so
	/// this value is ignored for them.
	/// </summary>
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
		ret=ret+"Description: Vypne Audio specifickeho typu.\n\n";
		ret=ret+"Params: Typ audio ktory vypnut. Pri Audio Sound treba specifikovat presne ktory audio item treba vypnut.\n\n";
		ret=ret+"In: Iba I1\n\n";
		ret=ret+"Out: Vzdy O1\n\n";		
		ret=ret+"Duration: 0\n\n";	
		
		return ret;
	}	

	public override NodeSlotEnum NodeExecutionFinish()
	{
		//VYSTUPNE UPRAVENI FLAGY-POZOR base.NodeExecutionFinish() taktiez meni!!!
		base.NodeExecutionFinish();		
		
		// Any AudioType other than the three handled cases stops nothing.
		switch(AudioType)
		{
			case AudioTypeEnum.Music:
			MonoSingleton<AudioManager>.Instance.StopAudioMusic();
			break;
			case AudioTypeEnum.Ambient:
			MonoSingleton<AudioManager>.Instance.StopAmbientAudio();
			break;
			case AudioTypeEnum.Sound:
			MonoSingleton<AudioManager>.Instance.StopAudioSound(AudioItemName);
			break;
		}
		
		return NodeSlotEnum.S1;
	}
	//----------------------------------------------------------COPY
	public override BaseLogicNode  MakeCopyOfLogicNode ()
	{
		StopAudioLogicNode  node = ScriptableObject.CreateInstance <StopAudioLogicNode >();
		node._slotOut1=SlotOut1;
		node._audioType=AudioType;
		// The copy carries the name even when AudioType does not use it, so switching the copy to
		// Sound later keeps the same item.
		node._audioItemName=AudioItemName;
		node.GameControllingFlags=GameControllingFlags;
		return node;
	}
}
