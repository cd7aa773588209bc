/*
 * Changes the primary camera's speed data to a target asset, either at once or blended over
 * Duration. Start records five limits from the camera's current speed data and makes a temporary
 * speed data object that keeps the current follow curves. Each update blends the five values
 * toward the target by the shaped phase and puts the temporary object on the camera. Finish always
 * assigns the target asset itself, so the camera ends on it rather than on the temporary object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/*
 * Description:       Cas v parametre. nastavi na kemere Max X Y z parametrov.
 */
public class SetCameraSpeedDataLogicNode : BaseGUILogicNode
{
	#region Variables
	[SerializeField] private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
	[SerializeField] private float _duration = 1.0f;
	/// <summary>
	/// Shapes the blend: clamped time 0..1 goes in, and the result is used as the interpolation
	/// factor. The default is a straight line.
	/// </summary>
	[SerializeField] private AnimationCurve _phaseCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

	[SerializeField] private CameraSpeedData _targetCameraSpeedData;

	/// <summary>
	/// Starting values captured from the camera's speed data; every update blends from these, not
	/// from the previous frame's values.
	/// </summary>
	private float StartSourceMaxX, StartSourceMaxY;
	private float StartTargetMaxX, StartTargetMaxY;
	private float StartVectorUpSpeed;
	private float ElapsedTime;

	/// <summary>
	/// Object that receives the blended values during the run; while it is null, updates do
	/// nothing.
	/// </summary>
	private CameraSpeedData tempSpeedData;
	#endregion
	#region properties
	public AnimationCurve PhaseCurve
	{
		get {
			return _phaseCurve;
		}
		set { 
			_phaseCurve = value; 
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
			_duration = Mathf.Max(0.0f, value);
		}
	}
	public override float NodeDuration
	{
		get
		{
			return _duration;
		}
	}
	public CameraSpeedData TargetCameraSpeedData
	{
		get
		{
			return _targetCameraSpeedData;
		}
		set
		{
			_targetCameraSpeedData = value;
		}
	}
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

	#region logic
	public override string GetHelpString()
	{
		return "Description: Nastavi na kemere speed data. Ak je duration rozne od 0 tak pocas tohto casu sa vytvori docacny objekt speed data a interpoluje sa do finalnych premennych.\n\n"+
				"Params:\n"+
				"->NewCameraSpeedData je nas objekt ktory chceme mat po skonceni v kamere.\n" +
				"->Duration cas trvania, ak je 0 tak okamzita zmena ak nie je 0 tak sa postupne prechadza dokym sa nedostanem na uroven finalnych premennych.\n" +
				"->PhaseCurve animacny prechod je mozne modifikovat podla krivky.\n"+
				"\n"+
				"In: Iba I1\n\n" +
				"Out: Vzdy O1\n\n" +
				"Duration: <Specifikovane v Duration>\n\n";
	}

	public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic)
	{
		base.NodeExecutionStart(timeStart, signalINFlags, logic);
		if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera == null)
		{
			return;
		}
		// With no target asset, the camera's speed data is set to null at once and no blend is
		// prepared.
		if(TargetCameraSpeedData == null)
		{
			MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraSpeedData = TargetCameraSpeedData;
			return;
		}

		var bb = MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraSpeedData;

		// If the camera has no current speed data, there is nothing to blend from, so the target
		// is applied at once.
		if(bb == null)
		{
			MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraSpeedData = TargetCameraSpeedData;
			return;
		}
		StartSourceMaxX = bb.SourceFollowSpeed.Max_X;
		StartSourceMaxY = bb.SourceFollowSpeed.Max_Y;
		StartTargetMaxX = bb.TargetFollowSpeed.Max_X;
		StartTargetMaxY = bb.TargetFollowSpeed.Max_Y;
		StartVectorUpSpeed = bb.VectorUpFollowSpeed;

		// The follow curves come from the current data and are not blended; only the Max X/Y
		// limits and the up-vector speed change over time.
		tempSpeedData = ScriptableObject.CreateInstance<CameraSpeedData>();

		tempSpeedData.SourceFollowSpeed.Curve = bb.SourceFollowSpeed.Curve;
		tempSpeedData.TargetFollowSpeed.Curve = bb.TargetFollowSpeed.Curve;
}

	public override void NodeExecutionUpdate(float deltaTime)
	{
		if (tempSpeedData == null)
		{
			return;
		}
		if (TargetCameraSpeedData == null)
		{
			return;
		}

		ElapsedTime += deltaTime;

		// Example: Duration 1 and 0.25 seconds elapsed give phase 0.25, so with a linear curve a
		// source Max_X moving from 2 to 6 reads 3.
		float phase = Mathf.Clamp01(ElapsedTime / Duration);

		// The curve's output is used as-is; Mathf.Lerp below clamps it to 0..1.
		phase = PhaseCurve.Evaluate(phase);

		tempSpeedData.SourceFollowSpeed.Max_X =  Mathf.Lerp(StartSourceMaxX, TargetCameraSpeedData.SourceFollowSpeed.Max_X, phase);
		tempSpeedData.SourceFollowSpeed.Max_Y = Mathf.Lerp(StartSourceMaxY, TargetCameraSpeedData.SourceFollowSpeed.Max_Y, phase);
		tempSpeedData.TargetFollowSpeed.Max_X = Mathf.Lerp(StartTargetMaxX, TargetCameraSpeedData.TargetFollowSpeed.Max_X, phase);
		tempSpeedData.TargetFollowSpeed.Max_Y = Mathf.Lerp(StartTargetMaxY, TargetCameraSpeedData.TargetFollowSpeed.Max_Y, phase);
		tempSpeedData.VectorUpFollowSpeed = Mathf.Lerp(StartVectorUpSpeed,TargetCameraSpeedData.VectorUpFollowSpeed,phase);

		if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera == null)
		{
			return;
		}
		// The blended values are computed even when there is no camera, but they are applied only
		// when one exists.
		MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraSpeedData = tempSpeedData;
	}

	public override NodeSlotEnum NodeExecutionFinish()
	{
		base.NodeExecutionFinish();

		if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera == null)
		{
			return NodeSlotEnum.S1;
		}
		// Replaces the temporary object with the target asset itself.
		MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraSpeedData = TargetCameraSpeedData;
		return NodeSlotEnum.S1; ;
	}

	public override BaseLogicNode MakeCopyOfLogicNode()
	{
		var newLogicNode = ScriptableObject.CreateInstance<SetCameraSpeedDataLogicNode>();

		newLogicNode._slotOut1 = this.SlotOut1;
		newLogicNode._duration = this.NodeDuration;
		newLogicNode._phaseCurve = this.PhaseCurve;
		newLogicNode._targetCameraSpeedData = this.TargetCameraSpeedData;
		newLogicNode.GameControllingFlags = this.GameControllingFlags;
		return newLogicNode;
	}
	#endregion
}
