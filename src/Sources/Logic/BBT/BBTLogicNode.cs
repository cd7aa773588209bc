/*
 * Logic-graph node that shows a localised text panel through BBTManager and holds the graph until
 * the player clicks. On start it disables the current EventSystem and asks BBTManager to show
 * LocalKey. Each update it subscribes to the ClickedDown and RightClicked input events once the
 * panel reports it is open or five seconds have passed. Either event sets the break flag and hides
 * the text, which drops the reported duration to zero. On finish it unsubscribes, resets its flags
 * and re-enables the stored EventSystem.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;



public class BBTLogicNode:BaseGUILogicNode
{
	[SerializeField]
	LocalisationKey _localKey;
    [SerializeField]
    List<LogicTransition> _slotOut1 = new List<LogicTransition> ();

	/// <summary>
	/// Number of seconds after start at which the click handlers are attached, even if the panel
	/// never reports that it is open.
	/// </summary>
	private float maxWaitingTime=5f;
	private bool breakDurationCondition=false;

	private bool eventRegistered=false;
	private float totalTime=0f;
	private EventSystem StoredEventSystem;

	public LocalisationKey LocalKey {
		get {
			return _localKey;
		}
		set {
			_localKey = value;
		}
	}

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

	//----------------------------------------------------------TIMING
	public override float NodeDuration 
	{
		get {	
			// While persisted state is loading, the node reports zero so it does not wait for
			// input. Otherwise it reports a very large value until a click sets
			// breakDurationCondition.
			if(breakDurationCondition || MonoSingleton<PersistenceManager>.Instance.InLoadPhase)
			{
				return 0;
			}

			return 999999f;
		}
	}
	//----------------------------------------------------------APP LOGIC
	public override string GetHelpString()
	{
		string ret="";
		ret=ret+"Description: Ukaze BBT.\n\n";
		ret=ret+"Params:\n\n";
		ret=ret+"In: Iba I1\n\n";
		ret=ret+"Out: Vzdy O1\n\n";		
		ret=ret+"Duration: 0\n\n";	

		return ret;
	}	

	public override void NodeExecutionStart (float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic) 
	{
		base.NodeExecutionStart (timeStart, signalINFlags,logic);
		initValues ();

		if(LocalKey!=null)
		{
			MonoSingleton<BBTManager>.Instance.showText(LocalKey);	
		}
	}

	public override void NodeExecutionUpdate (float deltaTime)
	{
		base.NodeExecutionUpdate (deltaTime);
		totalTime+=deltaTime;

		// eventRegistered makes this subscribe only once per run; without it, every frame would
		// add another copy of both handlers.
		if((MonoSingleton<BBTManager>.Instance.panelInOpenedState() && !eventRegistered) || 
			(totalTime>maxWaitingTime && !eventRegistered)) 
		{
			MonoSingleton<InputManagerAdvanced>.Instance.ClickedDown+= Instance_ClickedDown;
			MonoSingleton<InputManagerAdvanced>.Instance.RightClicked += Instance_RightClicked;
			eventRegistered=true;
		}

	}

	void Instance_RightClicked (InputManagerAdvanced.ZoneFlagsWrap zoneFlags)
	{
		breakExecutionNode ();
	}

	void Instance_ClickedDown (InputInfoAdvanced info)
	{		
		breakExecutionNode ();
	}

	public override NodeSlotEnum NodeExecutionFinish()
	{
		MonoSingleton<InputManagerAdvanced>.Instance.ClickedDown-= Instance_ClickedDown;
		MonoSingleton<InputManagerAdvanced>.Instance.RightClicked -= Instance_RightClicked;
		eventRegistered=false;
		breakDurationCondition = false;
		//VYSTUPNE UPRAVENI FLAGY-POZOR base.NodeExecutionFinish() taktiez meni!!!
		base.NodeExecutionFinish();

		// The EventSystem disabled in initValues is turned back on here and the stored reference
		// is dropped, so a later run stores the then-current system.
		if (StoredEventSystem!=null) 
		{
			StoredEventSystem.enabled=true;
			StoredEventSystem=null;
		}
		return NodeSlotEnum.S1;
	}

	private void breakExecutionNode()
	{
		breakDurationCondition = true;
		MonoSingleton<BBTManager>.Instance.hideText ();
	}
	private void initValues()
	{
		breakDurationCondition = false;
		eventRegistered=false;
		totalTime=0f;

		StoredEventSystem = EventSystem.current;

		if (StoredEventSystem != null)
		{
			StoredEventSystem.enabled = false;
		}
	}

	//----------------------------------------------------------COPY
	public override BaseLogicNode MakeCopyOfLogicNode ()
	{
		BBTLogicNode node = ScriptableObject.CreateInstance <BBTLogicNode>();
		node._slotOut1=SlotOut1;
		node._localKey=LocalKey;
		node.GameControllingFlags=GameControllingFlags;

		return node;
	}
}
