/*
 * Shakes the primary camera with a random series of small nudges over a fixed duration.
 * NodeExecutionStart resets both timers and draws the first random pause; each NodeExecutionUpdate
 * adds frame time to both timers and fires at most one nudge once the pause has run out. A nudge's
 * angle is drawn between the Min and Max curves sampled at the current phase, then scaled by the Y
 * modifier and the intensity curve. Both camera source and target receive the same angle.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/*
 * Description:       Ziska hodnoty priamo z Curve, z konstantov nekontroluje ci je Max > Min
 */
public class CameraNudgeOverTimeLogicNode : BaseGUILogicNode
{
	#region Variables
	[SerializeField] private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
	[SerializeField] private float _duration = 1.0f;
	/// <summary>
	/// Upper bound of the random nudge angle, sampled at phase 0..1; by default it is 1 across the
	/// whole run.
	/// </summary>
	[SerializeField] private AnimationCurve _nudgesMax = AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 1.0f);
	/// <summary>
	/// Lower bound of the random nudge angle; by default it is 0 across the whole run, so default
	/// nudges fall between 0 and 1 before scaling.
	/// </summary>
	[SerializeField] private AnimationCurve _nudgesMin = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 0.0f);
	//Modifies the Values from MinCurv. and MaxCurv.
	[SerializeField] private float _nudgesMinMaxYModifier = 1.0f;
	/// <summary>
	/// Multiplier sampled at the same phase, which lets nudges grow or fade over the node's
	/// duration.
	/// </summary>
	[SerializeField] private AnimationCurve _nudgesIntensityOverTime = AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 1.0f);

	/// <summary>
	/// Time since start; divided by Duration, it gives the phase that all three curves are sampled
	/// with.
	/// </summary>
	private float ElapsedTimeTotal = 0.0f;
	/// <summary>
	/// Time since the last nudge; it is compared against NudgeWaitTime.
	/// </summary>
	private float ElaspedTimeNudge = 0.0f;
	/// <summary>
	/// Random pause before the next nudge, redrawn after every nudge.
	/// </summary>
	private float NudgeWaitTime = 0.0f;

	[SerializeField] private float _pauseBetweenNudgesMin = 0.01f;
	[SerializeField] private float _pauseBetweenNudgesMax = 0.1f;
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

	#region PublicProperties
	public float Duration
	{
		get { return _duration; }
		// Negative durations are stored as 0.
		set { _duration = Mathf.Max(0.0f,value); }
	}
	public override float NodeDuration
	{
		get { return _duration; }
	}

	public AnimationCurve NudgesMax
	{
		get {
			return _nudgesMax; 
		}
		set { 
			 _nudgesMax = value;
		}
	}
	public AnimationCurve NudgesMin
	{
		get {
			return _nudgesMin;
		}
		set {
			_nudgesMin = value;
		}
	}
	public float NudgesMinMaxYModifier
	{
		get {
			return _nudgesMinMaxYModifier;
		}
		set {
			_nudgesMinMaxYModifier = value;
		}
	}

	public AnimationCurve NudgesIntensityOverTime
	{
		get
		{
			return _nudgesIntensityOverTime;
		}
		set
		{
			_nudgesIntensityOverTime = value;
		}
	}

	public float PauseBetweenNudgesMin
	{
		get {
			return _pauseBetweenNudgesMin;
		}
		set {
			// Kept within [0, PauseBetweenNudgesMax]; with Max at 0.1, setting -1 stores 0 and
			// setting 0.5 stores 0.1.
			_pauseBetweenNudgesMin = Mathf.Min(Mathf.Max(0.0f, value), PauseBetweenNudgesMax);
		}
	}
	public float PauseBetweenNudgesMax
	{
		get {
			return _pauseBetweenNudgesMax;
		}
		set {
			// Never stored below the current minimum; with Min at 0.05, setting 0.01 stores 0.05.
			_pauseBetweenNudgesMax = Mathf.Max(value,PauseBetweenNudgesMin);
		}
	}

	#endregion

	#region logic
	public override string GetHelpString()
	{
		return "Description: Nudges over time.\n\n"+
				"Params: Duration. ... + dalsie\n\n"+
				"In: Iba I1\n\n"+
				"Out: Vzdy O1\n\n"+
				"Duration: <Ako Specifikovane v parametre>\n\n";
	}

	private void FindNextNudgeWaitTime()
	{
		// Uses the float overload of Random.Range, so the pause can be any value between the two
		// bounds.
		NudgeWaitTime = UnityEngine.Random.Range(_pauseBetweenNudgesMin, _pauseBetweenNudgesMax);
	}

	public override void NodeExecutionStart(float timeStart,NodeSlotEnum signalINFlags, LogicHandler logic)
	{
		base.NodeExecutionStart(timeStart,signalINFlags, logic);

		ElapsedTimeTotal = 0.0f;
		ElaspedTimeNudge = 0.0f;

		// Draws the first pause before any update runs, so the first nudge waits like all later
		// ones.
		FindNextNudgeWaitTime();
	}

	public override void NodeExecutionUpdate(float deltaTime)
	{
		ElapsedTimeTotal += deltaTime;
		ElaspedTimeNudge += deltaTime;

		if (ElaspedTimeNudge >= NudgeWaitTime)
		{
			// The overshoot is carried forward rather than dropped: with a 0.05 wait and 0.06
			// accumulated, 0.01 remains toward the next pause. Even if a long frame covers several
			// pauses, only one nudge fires per update.
			ElaspedTimeNudge -= NudgeWaitTime;
			// Phase is clamped to 0..1, so with Duration 2 and 1 second elapsed the curves are
			// sampled at 0.5, and any time past the duration samples them at 1.
			CreateNudge(Mathf.Clamp01(ElapsedTimeTotal / Duration));
			FindNextNudgeWaitTime();
		}
	}

	private void CreateNudge(float phase)
	{
		// With no primary camera, the nudge is skipped, but the timer still moves on and a new
		// pause is drawn.
		if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera == null)
		{
			return;
		}

		float cuvmin = _nudgesMin.Evaluate(phase);
		float cuvmax = _nudgesMax.Evaluate(phase);
		float cuvyintensity = _nudgesIntensityOverTime.Evaluate(phase);

		// Example: Min 0, Max 1, modifier 2 and intensity 0.5 give an angle anywhere from 0 to 1.
		float HitringAngle = UnityEngine.Random.Range(cuvmin, cuvmax) * _nudgesMinMaxYModifier * cuvyintensity;

		MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraNudge_SphericalSource(HitringAngle);
		MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraNudge_SphericalTarget(HitringAngle);
	}

	public override NodeSlotEnum NodeExecutionFinish()
	{
		base.NodeExecutionFinish();
		return NodeSlotEnum.S1; ;
	}

	public override BaseLogicNode MakeCopyOfLogicNode()
	{
		var newLogicNode = ScriptableObject.CreateInstance<CameraNudgeOverTimeLogicNode>();

		newLogicNode._slotOut1 = this.SlotOut1;
		newLogicNode._duration = this.NodeDuration;

		newLogicNode._nudgesMax = this.NudgesMax;
		newLogicNode._nudgesMin = this.NudgesMin;

		newLogicNode._nudgesMinMaxYModifier = this.NudgesMinMaxYModifier;
		newLogicNode._nudgesIntensityOverTime = this.NudgesIntensityOverTime;

		newLogicNode._pauseBetweenNudgesMin = this.PauseBetweenNudgesMin;
		newLogicNode._pauseBetweenNudgesMax = this.PauseBetweenNudgesMax;

		newLogicNode.GameControllingFlags = this.GameControllingFlags;
		return newLogicNode;
	}
	#endregion
}
