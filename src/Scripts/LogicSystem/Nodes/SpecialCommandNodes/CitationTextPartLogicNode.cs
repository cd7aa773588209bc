/*
 * Applies one operation to a citation text part that the citation manager looks up by enum. At
 * start the node finds the controller and, for a fade, records the text's current colour. Each
 * update after that blends toward the final colour over Duration. At finish the operation's end
 * state is applied: the new text, the exact final colour, or enable/disable. If the lookup returns
 * null, every later step does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TMPro;

public class CitationTextPartLogicNode : BaseGUILogicNode
{
	#region Variables
	[SerializeField] private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
	/// <summary>
	/// Selects which citation text controller the manager returns at start.
	/// </summary>
	[SerializeField] private CitationsManager.CitationPartEnum _citationPart;
	[SerializeField] private CitationsManager.CitationPartOperationEnum _operation;
	[SerializeField] private float _duration;
	[SerializeField] private LocalisationKey _textKey;
	[SerializeField] private Color _fadeFinalColor;

	/// <summary>
	/// The controller found at start; it is shared by the update and finish steps and may be null.
	/// </summary>
	private CitationTextController citationPart;
	/// <summary>
	/// The colour the text had when a Fading run started; it is the start point of the blend.
	/// </summary>
	private Color startFadeColor;
	/// <summary>
	/// Time since start for the colour blend; it is reset at each start.
	/// </summary>
	private float elapsedTime = 0.0f;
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
	public CitationsManager.CitationPartEnum CitationPart
	{
		get
		{
			return _citationPart;
		}
		set
		{
			_citationPart = value;
		}
	}
	public CitationsManager.CitationPartOperationEnum Operation
	{
		get
		{
			return _operation;
		}
		set
		{
			_operation = value;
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
	public Color FadeFinalColor
	{
		get
		{
			return _fadeFinalColor;
		}
		set
		{
			_fadeFinalColor = value;
		}
	}
	public override float NodeDuration
	{
		get
		{
			// A text change is instant, so it reports no duration whatever Duration holds.
			if(_operation == CitationsManager.CitationPartOperationEnum.Changetext)
			{
				return 0.0f;
			}
			return _duration;
		}
	}

	public LocalisationKey TextKey
	{
		get {
			return _textKey;
		}
		set {
			_textKey = value; 
		}
	}
	#endregion

	#region logic
	public override string GetHelpString()
	{
		return "Description: Ovlada Citation TextPart.\n\n" +
				"Params: \n" +
				"\n"+
				"In: Iba I1\n\n" +
				"Out: Vzdy O1\n\n" +
				"Duration: <Ako Specifikovane v parametre>\n\n";
	}

	public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic)
	{
		base.NodeExecutionStart(timeStart, signalINFlags, logic);

		// The lookup runs again at every start, so each run uses whichever controller the manager
		// currently maps to this part.
		citationPart = MonoSingleton<CitationsManager>.Instance.GetCitationTextController(_citationPart);

		elapsedTime = 0.0f;

		if(citationPart == null)
		{
			return;
		}
		
		if(Operation == CitationsManager.CitationPartOperationEnum.Fading)
		{
			startFadeColor = citationPart.GetCurrentTextMeshProColor();
		}
	}

	public override void NodeExecutionUpdate(float deltaTime)
	{
		base.NodeExecutionUpdate(deltaTime);

		// Zero duration skips blending, so the change happens only at finish.
		if(Duration <= 0.0f)
		{
			return;
		}

		if (citationPart == null)
		{
			return;
		}

		// A text change has no gradual part; it is applied only at finish.
		if (Operation == CitationsManager.CitationPartOperationEnum.Changetext)
		{
			return;
		}

		elapsedTime += deltaTime;

		// Phase is not clamped here, but Color.Lerp clamps it: with Duration 2 and 0.5 seconds
		// elapsed, the colour is a quarter of the way to FadeFinalColor.
		var phase = elapsedTime / Duration;

		citationPart.SetCurrentTextMeshProColor(Color.Lerp(startFadeColor, FadeFinalColor, phase));

	}

	public override NodeSlotEnum NodeExecutionFinish()
	{
		base.NodeExecutionFinish();
		
		// A missing controller still lets the node continue through S1.
		if(citationPart == null)
		{
			return NodeSlotEnum.S1;
		}

		switch (Operation)
		{
			case CitationsManager.CitationPartOperationEnum.Changetext:
				citationPart.SetText(TextKey);
				break;
			case CitationsManager.CitationPartOperationEnum.Fading:
				// Sets the final colour exactly, so the fade ends on it even when frame steps
				// stopped the blend short of phase 1.
				citationPart.SetCurrentTextMeshProColor(FadeFinalColor);
				break;
			case CitationsManager.CitationPartOperationEnum.Enable:
				citationPart.CitationPartEnable();
				break;
			case CitationsManager.CitationPartOperationEnum.Disable:
				citationPart.CitationPartDisable();
				break;
			default:
				break;
		}

		return NodeSlotEnum.S1; ;
	}

	public override BaseLogicNode MakeCopyOfLogicNode()
	{
		var newLogicNode = ScriptableObject.CreateInstance<CitationTextPartLogicNode>();

		newLogicNode._slotOut1 = this.SlotOut1;
		newLogicNode._citationPart = this.CitationPart;
		newLogicNode._operation = this.Operation;
		newLogicNode._fadeFinalColor = this.FadeFinalColor;
		newLogicNode._duration = this.Duration;
		newLogicNode._textKey = this.TextKey;

		newLogicNode.GameControllingFlags = this.GameControllingFlags;
		return newLogicNode;
	}
	#endregion
}
