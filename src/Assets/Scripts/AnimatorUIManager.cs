/*
 * Drives a UI panel through an Animator with Opened and Closed states, for singleton subclasses
 * that supply showText and hideText. Init must run before the other members. It hashes the
 * animator names, records the panel's original parent and positions, and can park the panel under
 * an off-screen parent. Opening with returnParentOnTheRenderPosition restores that placement and
 * sets the ChangeState bool to true. DelayedClosePanel sets it to false, waits frame by frame
 * until the Closed state is reached, and then may hide the panel or park it again. Text changes go
 * either to the single UIText or to a matching entry in UITexts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// abstraktná trieda na skomplikovanejšie UI animácie panelu cez Animator (stavy Opened / Closed)
/// </summary>
public abstract class AnimatorUIManager<T> : MonoSingleton<T> where T : AnimatorUIManager<T>
{
	/// <summary>
	/// The Animator controller must define a bool parameter and layer-0 states under these exact
	/// names, because the state checks and the close wait compare against them.
	/// </summary>
	private static readonly string StringSwitchParam       = "ChangeState";
	private static readonly string StringClosedStateName       = "Closed";
	private static readonly string StringOpenedStateName       = "Opened";
	
	[SerializeField]
	private Animator _panelAnimator;
	
	[SerializeField]
	private List<UISetterLanguage> _uiTexts = new List<UISetterLanguage>();

	[SerializeField]
	private UISetterLanguage _UIText;
		
	[SerializeField]
	private bool setPanelsOutOfRenderOnInit = true;
	
	[SerializeField]
	private Transform outOfRenderPanel;
	
	private RectTransform panelRectTransform;
	
	/// <summary>
	/// Placement is captured in Init before any reparenting, so OpenAnimationPanel can put the
	/// panel back exactly where it was authored.
	/// </summary>
	private Transform oldParent;
	private Vector3 oldLocalPosition;
	private Vector2 oldAnchoredPosition;
	
	
	/// <summary>
	/// Hashes of the three names above. They stay 0 until Init fills them, so state checks made
	/// before Init compare against 0.
	/// </summary>
	private int SwitchParam = 0;
	private int ClosedStateName = 0;
	private int OpenedStateName = 0;

	
	protected AnimatorUIManager()
	{}
	
	public abstract void showText(LocalisationKey item);
	
	public abstract void hideText();
	
	public override void Init ()
	{
		base.Init ();

		
		SwitchParam = Animator.StringToHash(AnimatorUIManager<T>.StringSwitchParam);
		ClosedStateName = Animator.StringToHash(AnimatorUIManager<T>.StringClosedStateName);
		OpenedStateName = Animator.StringToHash(AnimatorUIManager<T>.StringOpenedStateName);
		
		panelRectTransform = PanelAnimator.GetComponent<RectTransform>();
		
		oldParent = PanelAnimator.transform.parent;
		oldLocalPosition = panelRectTransform.localPosition;
		oldAnchoredPosition = panelRectTransform.anchoredPosition;
		
		// Parking the panel under outOfRenderPanel at local zero keeps it out of view until the
		// first open restores oldParent and the stored positions.
		if(setPanelsOutOfRenderOnInit)
		{
			PanelAnimator.transform.SetParent(outOfRenderPanel);
			panelRectTransform.localPosition = Vector3.zero;
		}
	}
	
	public UISetterLanguage UIText {
		get {
			return _UIText;
		}
		set {
			_UIText = value;
		}
	}
	
	public List<UISetterLanguage> UITexts {
		get {
			return _uiTexts;
		}
		set {
			_uiTexts = value;
		}
	}
	
	private Animator PanelAnimator
	{ 
		get {
			return _panelAnimator;	
		}
		set {
			_panelAnimator = value;
		}
	}
	
	protected Transform OutOfRenderPanel
	{ 
		get {
			return outOfRenderPanel;	
		}
		set {
			outOfRenderPanel = value;
		}
	}
	
	//MARK: - abstract coverage
	
	protected virtual void deactivateGUI()
	{
		PanelAnimator.gameObject.SetActive(false);
	}
	
	protected virtual void activateGUI()
	{
		PanelAnimator.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// DelayedClosePanel is good just for close state
	/// </summary>
	/// <param name="shouldDeactivateGui">If set to <c>true</c> should deactivate GUI.</param>
	protected void DelayedClosePanel(bool shouldDeactivateGui = true, bool getPanelOutOfRenderPosition = false)
	{

		// The close coroutine starts only for an active panel. For a missing or inactive Animator
		// the call does nothing, and the panel is neither hidden nor parked.
		if (
			panelIsActive()
		)
		{
			StartCoroutine(DelayedClose(shouldDeactivateGui, getPanelOutOfRenderPosition));
		}
	}

	protected virtual void OpenAnimationPanel(bool returnParentOnTheRenderPosition = false)
	{
		if (returnParentOnTheRenderPosition)
		{
			PanelAnimator.transform.SetParent(oldParent);
			panelRectTransform.localPosition = oldLocalPosition;
			panelRectTransform.anchoredPosition = oldAnchoredPosition;;
			panelRectTransform.localScale = GeneralMath.VECTOR3_ONE;
		}
		
		if(panelIsActive())
			PanelAnimator.SetBool(SwitchParam,true);
	}
	
	protected virtual void CloseAnimationPanel()
	{
		if(panelIsActive())
			PanelAnimator.SetBool(SwitchParam,false);		
	}
	
	/// <summary>
	/// Reads layer 0 only and reports false for an inactive panel, so false does not by itself mean
	/// the panel is open.
	/// </summary>
	protected virtual bool panelInClosedState()
	{
		bool clodStat = false;
		
		if(panelIsActive())
		{
			clodStat =  PanelAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == ClosedStateName;  	
		}
		
		return clodStat;
		
	}
	
	/// <summary>
	/// True only when an Animator is assigned and the component is enabled on an active GameObject.
	/// </summary>
	public bool panelIsActive()
	{
			return !(	PanelAnimator == null || !PanelAnimator.isActiveAndEnabled );
	}
	
	public virtual bool panelInOpenedState()
	{
		bool openStat = false;
		
		if(panelIsActive())
		{
			openStat =  PanelAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == OpenedStateName;			
		}
		
		return openStat;
		
	}
	
	protected virtual bool checkTransitionLayer(int layer) 
	{
		return PanelAnimator.IsInTransition(layer);
	}
	
	//changes on specific UItext

	protected virtual void changeTextKey(UISetterLanguage onWhat, LocalisationKey dynamicKey)
	{
		// Every entry equal to onWhat receives the key, so a text listed twice is updated twice. A
		// text missing from UITexts is left unchanged.
		for(int i=0; i < UITexts.Count; i++)
		{
			if(UITexts[i] == onWhat)
			{
				UITexts[i].changeDynamicKey(dynamicKey);
			}
		}
	}
	
	/// <summary>
	/// Gets the length of the current length of text.
	/// </summary>
	/// <returns>The current length of text.</returns>
	/// <param name="ofWhat">Of what.</param> if 0 mean we didnt find it or text is empty
	protected virtual float GetCurrentLengthOfText(UISetterLanguage ofWhat)
	{
		// Returns the length of the first match. A result of 0.0 means either that no entry
		// matched or that the text is empty, and the caller cannot tell which.
		for(int i=0; i < UITexts.Count; i++)
		{
			if(UITexts[i] == ofWhat)
			{
				return UITexts[i].GetCurrentLengthOfText();
			}
		}
		
		return 0.0f;
	}
	
	protected virtual void changeTextKey(LocalisationKey dynamicKey)
	{
		UIText.changeDynamicKey(dynamicKey);
		
	}
	

	protected virtual float GetCurrentLengthOfText()
	{
		return UIText.GetCurrentLengthOfText();
	}
	
	private IEnumerator DelayedClose(bool shouldDeactivateGui = true, bool getPanelOutOfRenderPosition = false)
	{
			// Clearing ChangeState starts the close transition. The loop then checks once per
			// frame, skipping frames that are mid-transition, until layer 0 reports the Closed
			// state by name.
			PanelAnimator.SetBool(SwitchParam,false);
			bool closedStateReached = false;
			while (!closedStateReached) {
				if (!PanelAnimator.IsInTransition(0))
					closedStateReached = PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName(AnimatorUIManager<T>.StringClosedStateName);
				
				yield return null;
			}
			
			// Both flags are applied only after Closed is reached, so the panel is not hidden or
			// moved while it is still animating.
			if(shouldDeactivateGui)
				deactivateGUI();

			if(getPanelOutOfRenderPosition)
			{
				PanelAnimator.transform.SetParent(outOfRenderPanel);
				panelRectTransform.localPosition = GeneralMath.VECTOR3_ZERO;
			}
	}
	
}
