/*
 * Shows this image only while time shift is usable. Start syncs it to CanUseTimeShift, and the
 * time-shift event toggles it afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TimeshiftUIRail : MonoBehaviour
{
	private Image img;
	// Use this for initialization
	private void Awake()
	{
		img = GetComponent<Image>();
		MonoSingleton<PlayerPowersManager>.Instance.timeShiftPowerChanged += Instance_timeShiftPowerChanged;
	}
	// Use this for initialization
	void Start()
	{
		Instance_timeShiftPowerChanged(MonoSingleton<PlayerPowersManager>.Instance.CanUseTimeShift);
	}

	private void Instance_timeShiftPowerChanged(bool enabled)
	{
		img.enabled = enabled;
	}
}
