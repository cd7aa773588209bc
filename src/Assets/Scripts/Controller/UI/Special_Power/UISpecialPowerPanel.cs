/*
 * Registers the exclusion rectangle with the input manager as a power-button zone. When special
 * powers are enabled it shows this panel, calling activateGUI before the open animation. When they
 * are disabled it closes the panel.
 */
using UnityEngine;

[RequireComponent(typeof(BaseAnimationUI))]
public class UISpecialPowerPanel : MonoBehaviour
{
	[SerializeField]
	private RectTransform exclusionZone;

	private BaseAnimationUI specialPowerPanel;
	// Use this for initialization
	void Awake()
	{
		MonoSingleton<PlayerPowersManager>.Instance.specialPowersEnabled += Instance_specialPowersEnabled;
		MonoSingleton<InputManagerAdvanced>.Instance.RegisterNewGameZone(InputManagerAdvanced.GameZoneType.PowerButton, exclusionZone);
		specialPowerPanel = GetComponent<BaseAnimationUI>();
	}

	
	private void Instance_specialPowersEnabled(bool enabled)
	{
		if (enabled)
		{
			specialPowerPanel.activateGUI();
			specialPowerPanel.OpenAnimationPanel(false);
		}
		else
		{
			specialPowerPanel.CloseAnimationPanel();
		}
	}
}
