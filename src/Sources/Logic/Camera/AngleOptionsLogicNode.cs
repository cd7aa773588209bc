/*
 * Logic-graph node that sets camera angles and can start a camera speed transition. On finish, if
 * CameraManager has a primary camera, it applies HorizontalAngle, VerticalAngle or both to the
 * shared CameraData through its setAnglesIfPossibleRange methods, under the current constraint.
 * With a non-zero Duration it then starts a speed transition from CameraSpeedData towards final
 * speed data taken from the current stage. Output is always S1.
 */
using UnityEngine;
using System.Collections.Generic;


public class AngleOptionsLogicNode:BaseGUILogicNode
{
	public enum DirectionOption
	{
		Horizontal=0,
		Vertical=1,
		Both=2
	}

	[SerializeField]	
	AngleOptionsLogicNode.DirectionOption _directionOption;
	
	[SerializeField]
	float _horizontalAngle;
	
	[SerializeField]
	float _verticalAngle;

	[SerializeField]
	CameraSpeedData _cameraSpeedData;

    [SerializeField]
    List<LogicTransition> _slotOut1 = new List<LogicTransition> ();		
	
	[SerializeField]
	float _duration=1f;
	
	[SerializeField]
	AnimationCurve _phaseCurve=AnimationCurve.Linear(0,0,1,1);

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
	
	public AngleOptionsLogicNode.DirectionOption Direction 
	{
		get 
		{
			return _directionOption;
		}
		set 
		{
			_directionOption = value;
		}
	}	
	
	public CameraSpeedData CameraSpeedData 
	{
		get 
		{
			return _cameraSpeedData;
		}
		set 
		{
			_cameraSpeedData = value;
		}
	}
	
	public float Duration 
	{
		get 
		{
			return _duration;
		}
		set 
		{
			// Negative durations become 0, and a zero duration skips the speed transition in
			// NodeExecutionFinish.
			_duration = Mathf.Max(0.0f,value);
		}
	}
	
	public AnimationCurve PhaseCurve
	{
		get 
		{
			return _phaseCurve;
		}
		set 
		{
			_phaseCurve = value;
		}
	}

	public float HorizontalAngle 
	{
		get 
		{
			return _horizontalAngle;
		}
		set 
		{
			// Angles are kept between 0 and 359.9999. Setting 400 stores 359.9999 and setting -10
			// stores 0, so there is no wrap-around to 40 or 350.
			_horizontalAngle = Mathf.Clamp(value,0.0f,359.9999f);
		}
	}
	
	public float VerticalAngle 
	{
		get 
		{
			return _verticalAngle;
		}
		set 
		{
			_verticalAngle = Mathf.Clamp(value,0.0f,359.9999f);
		}
	}
	
	//----------------------------------------------------------APP LOGIC
	public override string GetHelpString()
	{
		string ret="";
		ret=ret+"Description: Nastaveni Angles na kameru. A Aplikuje transition ak je diration > 0  Transition spravi to ze z dannych speed data sa budes po duration blizit k final speed data.\n\n";
		ret=ret+"Params:\n Uhly vertical/horizontal pro zmenu uhlu kamery. DURATION je len duration prechodu (nie nodu),  Speed data pre prechod .\n\n";
		ret=ret+"In: Iba I1\n\n";
		ret=ret+"Out: Vzdy O1\n\n";	

		return ret;
	}	

	public override NodeSlotEnum NodeExecutionFinish()
	{
		//VYSTUPNE UPRAVENI FLAGY-POZOR base.NodeExecutionFinish() taktiez meni!!!
		base.NodeExecutionFinish();

		if(MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera!=null)
		{
			switch(Direction)
			{
				case DirectionOption.Horizontal:
					MonoSingleton<CameraManager>.Instance.CameraData.setAnglesIfPossibleRangeHorizontal(HorizontalAngle,MonoSingleton<CameraManager>.Instance.CurrentCameraDataConstraint);
				break;
				case DirectionOption.Vertical:
					MonoSingleton<CameraManager>.Instance.CameraData.setAnglesIfPossibleRangeVertical(VerticalAngle,MonoSingleton<CameraManager>.Instance.CurrentCameraDataConstraint);
				break;
				case DirectionOption.Both:
					// For Both, the vertical angle is applied before the horizontal one.
					MonoSingleton<CameraManager>.Instance.CameraData.setAnglesIfPossibleRangeVertical(VerticalAngle,MonoSingleton<CameraManager>.Instance.CurrentCameraDataConstraint);
					MonoSingleton<CameraManager>.Instance.CameraData.setAnglesIfPossibleRangeHorizontal(HorizontalAngle,MonoSingleton<CameraManager>.Instance.CurrentCameraDataConstraint);	
				break;
			}
		if(Duration!=0f)
		{
			// finalData stays null when there is no current stage control or it has no controlled
			// stage. Otherwise the stage's UseGlobalSpeedDataAsFinal flag chooses between the
			// parent graph's global speed data and the stage's own FinalSpeedData.
			CameraSpeedData finalData=null;
			if(MonoSingleton<StageManager>.Instance.CurrentStageControl!=null && MonoSingleton<StageManager>.Instance.CurrentStageControl.ControledStage!=null)
			{
				if(MonoSingleton<StageManager>.Instance.CurrentStageControl.ControledStage.UseGlobalSpeedDataAsFinal)
				{
					finalData=MonoSingleton<StageManager>.Instance.CurrentStageControl.ControledStage.ParentGraph.GlobalCameraSpeedData;
				}else
				{
					finalData=MonoSingleton<StageManager>.Instance.CurrentStageControl.ControledStage.FinalSpeedData;
				}
				
			}
			// The transition starts only inside the primary-camera check, so with no primary
			// camera neither the angles nor the speed change.
			MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.StartCameraSpeedTransition(Duration,PhaseCurve,CameraSpeedData,finalData);				
		}
		}
		return NodeSlotEnum.S1;
	}
	
	//----------------------------------------------------------COPY
	public override BaseLogicNode MakeCopyOfLogicNode ()
	{
		AngleOptionsLogicNode node = ScriptableObject.CreateInstance <AngleOptionsLogicNode>();
		node._slotOut1=SlotOut1;
		node.GameControllingFlags=GameControllingFlags;
		// Direction and the two angles go through their setters, so their values are clamped again
		// on the copy. Duration and PhaseCurve are assigned to the fields directly, and the copy
		// shares the same AnimationCurve object.
		node.Direction=Direction;
		node.HorizontalAngle=HorizontalAngle;
		node.VerticalAngle=VerticalAngle;	
		node._duration=Duration;
		node._phaseCurve=PhaseCurve;	
		node._cameraSpeedData=this.CameraSpeedData;
		return node;
	}
}
