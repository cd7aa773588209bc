/*
 * Does the same for the echo power. It opens this panel PowerArrowUpDelay seconds of scaled time
 * after the power is enabled. On disable it closes the panel immediately and cancels any pending
 * open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BaseAnimationUI))]
public class GloveArrowUp : MonoBehaviour {

	private BaseAnimationUI baseAnimationUI;

	// Use this for initialization
	public void Awake () {
		baseAnimationUI = GetComponent<BaseAnimationUI>();
		MonoSingleton<PlayerPowersManager>.Instance.echoPowerChanged += Instance_echoPowerChanged;
	}

	private void Instance_echoPowerChanged(bool enabled)
	{
		if (enabled)
		{
			StopAllCoroutines();
			StartCoroutine(DelayedOpen());
		}
		else
		{
			StopAllCoroutines();
			baseAnimationUI.CloseAnimationPanel();
		}
	}

	private IEnumerator DelayedOpen()
	{
		yield return new WaitForSeconds(MonoSingleton<PlayerPowersManager>.Instance.PowerArrowUpDelay);
		baseAnimationUI.OpenAnimationPanel(false);
	}
}
