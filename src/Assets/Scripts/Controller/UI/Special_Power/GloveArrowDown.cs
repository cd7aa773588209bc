/*
 * Shows this arrow panel PowerArrowDownDelay seconds of scaled time after the time-shift power is
 * enabled, and hides it at once when disabled. Stopping coroutines first cancels a pending delayed
 * open, so a quick disable does not reopen the panel later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(BaseAnimationUI))]
public class GloveArrowDown : MonoBehaviour
{
	private BaseAnimationUI baseAnimationUI;
	
	// Use this for initialization
	public void Awake()
	{
		baseAnimationUI = GetComponent<BaseAnimationUI>();
		MonoSingleton<PlayerPowersManager>.Instance.timeShiftPowerChanged += Instance_timeShiftPowerChanged;
	}

	private void Instance_timeShiftPowerChanged(bool enabled)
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
		yield return new WaitForSeconds(MonoSingleton<PlayerPowersManager>.Instance.PowerArrowDownDelay);
		baseAnimationUI.OpenAnimationPanel(false);
	}
}
