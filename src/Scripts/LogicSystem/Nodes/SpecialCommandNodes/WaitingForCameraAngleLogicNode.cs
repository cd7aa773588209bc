/*
 * Waits until the camera's horizontal or vertical angle lies within [AngleMin, AngleMax]. Each
 * update reads the chosen angle from the camera manager's data and, once the angle is in range,
 * sets a flag that drops NodeDuration from 99999 seconds to 0. Finish then always leaves through
 * S1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/*
 * Description:       Azaik kym sa splna uhol. Ak sa preruse aplikuje sa Duration Condition.
 */
public class WaitingForCameraAngleLogicNode : BaseGUILogicNode
{
	#region Variables
	[SerializeField] private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
	[SerializeField] private CameraAngleTypeEnum _angleType;
	[SerializeField] private float _angleMin;
	[SerializeField] private float _angleMax;

	/// <summary>
	/// Set once the angle has been in range; nothing shown here sets it back to false.
	/// </summary>
	private Boolean _BreakDurationCondition = false;
	#endregion
	#region InterfaceImplement
	public override Boolean SlotIn1
	{
		get { return true; }
	}
	public override List<LogicTransition> SlotOut1
	{
		get { return _slotOut1; }
	}
	#endregion

	#region properties
	public override float NodeDuration
	{
		get
		{
			// Reporting 0 after a match and 99999 before it is the only signal this node gives
			// about when it may end.
			if (BreakDurationCondition)
			{
				return 0.0f;
			}
			return 99999.0f;
		}
	}

	public CameraAngleTypeEnum AngleType
	{
		get
		{
			return _angleType;
		}
		set
		{
			_angleType = value;
		}
	}
	public float AngleMax
	{
		get { return _angleMax; }
		// Kept at or above AngleMin and within 0..360: with Min at 30, setting 10 stores 30, and
		// setting 500 stores 360.
		set { _angleMax = Mathf.Clamp(Mathf.Max(value,AngleMin),0.0f,360.0f); }
	}
	public float AngleMin
	{
		get { return _angleMin; }
		// Kept at or below AngleMax and within 0..360: with Max at 90, setting 120 stores 90, and
		// setting -5 stores 0.
		set { _angleMin = Mathf.Clamp(Mathf.Min(value, AngleMax), 0.0f, 360.0f); }
	}
	public Boolean BreakDurationCondition
	{
		get
		{
			return _BreakDurationCondition;
		}
		private set
		{
			_BreakDurationCondition = value;
		}
	}
	#endregion

	#region logic
	public override string GetHelpString()
	{
		return "Description: Periodicky kontroluje dokym uhol kamery nebude v stanovenych hraniciach.\n\n"+
				"Params: Typ camery angle, Hodnoty ktore hladam.\n\n"+
				"In: Iba I1\n\n"+
				"Out: Vzdy O1 - Ked sa splny podmienka uhla.\n\n"+
				"Duration: 99999 [sec]\n\n";
	}

	public override NodeSlotEnum NodeExecutionFinish()
	{
		base.NodeExecutionFinish();
		return NodeSlotEnum.S1;
	}

	public override void NodeExecutionUpdate(float deltaTime)
	{
		// Both bounds are inclusive, so an angle exactly equal to AngleMin or AngleMax counts as a
		// match. Angle types not listed here never set the flag.
		switch (AngleType)
		{
			case CameraAngleTypeEnum.Horizontal:
				if(MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle >= AngleMin && MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle <= AngleMax)
				{
					BreakDurationCondition = true;
				}
				break;
			case CameraAngleTypeEnum.Vertical:
				if (MonoSingleton<CameraManager>.Instance.CameraData.VerticalAngle >= AngleMin && MonoSingleton<CameraManager>.Instance.CameraData.VerticalAngle <= AngleMax)
				{
					BreakDurationCondition = true;
				}
				break;
			default:
				break;
		}
	}

	public override BaseLogicNode MakeCopyOfLogicNode()
	{
		var newLogicNode = ScriptableObject.CreateInstance<WaitingForCameraAngleLogicNode>();

		newLogicNode._slotOut1 = this.SlotOut1;
		newLogicNode._angleType = this.AngleType;
		newLogicNode._angleMin = this.AngleMin;
		newLogicNode._angleMax = this.AngleMax;
		newLogicNode.GameControllingFlags = this.GameControllingFlags;
		return newLogicNode;
	}
	#endregion
}
