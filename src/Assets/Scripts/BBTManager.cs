/*
 * Shows localized text in an animated bar. When the panel is closed it sets the text and opens at
 * once. Otherwise it closes first, waits for the Closed state, then swaps the text and reopens.
 * ShowBBTAudioItem plays on each open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BBTManager : AnimatorUIManager<BBTManager>
{
	private InternalCallEventData _internalCallData = new InternalCallEventData();
	
	private InternalCallEventData InternalCallData {
		get {
			return _internalCallData;
		}
		set {
			_internalCallData = value;
		}
	}
	
	public string ShowBBTAudioItem = "ui_text_blackbar_S";
	
	public override void showText (LocalisationKey item)
	{
		//Preventher on showing error messages or unvalid strings !!!
		if(null == item) 
			return;
		
		if(string.IsNullOrEmpty(item.LocalKey))
			return;

		if(panelInClosedState())
		{
			changeTextKey(item);
			OpenAnimationPanel(true);
			AudioManager.Instance.PlayAudioSound(ShowBBTAudioItem);
		}
		else
		{
			// Stopping earlier coroutines means only the most recently requested text is still
			// waiting to be shown.
			StopAllCoroutines();
			StartCoroutine(CloseAndOpen(item));
		}		
	}
	
	private IEnumerator CloseAndOpen(LocalisationKey key)
	{
		CloseAnimationPanel();
		bool closedStateReached = false;
		while (!closedStateReached) {
			if (!checkTransitionLayer(0))
				closedStateReached = panelInClosedState();
	
			yield return new WaitForEndOfFrame();
		}
		changeTextKey(key);
		OpenAnimationPanel(true);
		AudioManager.Instance.PlayAudioSound(ShowBBTAudioItem);
	}
	
	public override void hideText ()
	{
		if(!panelIsActive())
			return;
		
		// StopAllCoroutines also drops a pending close-and-reopen, so the text that coroutine held
		// is never shown.
		if(!panelInClosedState())
		{
			StopAllCoroutines();	
			DelayedClosePanel(false,true);
		}		
	}
}
