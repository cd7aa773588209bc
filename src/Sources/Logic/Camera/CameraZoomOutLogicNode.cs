/*
 * Logic-graph node that triggers a zoom-out effect on the primary camera. On finish it passes Time
 * and Speed to the camera's CameraZoomOutEffect, and does nothing when CameraManager has no
 * primary camera. Output is always S1.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraZoomOutLogicNode:BaseGUILogicNode
{
	[SerializeField]
	float time;
	
	[SerializeField]
	float speed;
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

    /// <summary>
    /// Inside this class the name Time refers to this property, so UnityEngine.Time would have to
    /// be written out in full here.
    /// </summary>
    public float Time
	{
		get 
		{
			return time;
		}
		set 
		{
			// Negative values become 0; Speed has no such clamp and may be negative.
			time = Mathf.Max (0f, value);
		}
	}
	
	public float Speed
	{
		get 
		{
			return speed;
		}
		set 
		{
			speed = value;
		}
	}


	public override string GetHelpString()
	{
		string ret="";
		ret=ret+"Description:  effect na kameru.\n\n";
		ret=ret+"Params: Time a Speed.\n\n";
		ret=ret+"In: Iba I1\n\n";
		ret=ret+"Out: Vzdy O1\n\n";		
		ret=ret+"Duration: 0\n\n";	
		
		return ret;
	}	
	
	public override NodeSlotEnum NodeExecutionFinish()
	{
		//VYSTUPNE UPRAVENI FLAGY-POZOR base.NodeExecutionFinish() taktiez meni!!!
		base.NodeExecutionFinish();
		
		if(MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera!=null)
		{			
			MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraZoomOutEffect(Time,Speed);
		}
		return NodeSlotEnum.S1;
	}
	
	//----------------------------------------------------------COPY
	public override BaseLogicNode MakeCopyOfLogicNode ()
	{
		CameraZoomOutLogicNode node = ScriptableObject.CreateInstance <CameraZoomOutLogicNode>();
		node._slotOut1=SlotOut1;
		// The fields are assigned directly, so the copy does not run the Time clamp again.
		node.time=Time;
		node.speed=Speed;
		node.GameControllingFlags=GameControllingFlags;
		return node;
	}
}
