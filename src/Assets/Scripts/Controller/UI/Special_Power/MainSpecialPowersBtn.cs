/*
 * Opens and closes the special-powers selector. Opening is ignored when neither power button is
 * active. If a power is already running, opening switches it off instead. Closing while open acts
 * as a release: the pointer's screen half picks which button's ClickUp fires, the upper half for
 * echo waves and the lower half for time shift. Any inventory change closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(BaseAnimationUI))]
public class MainSpecialPowersBtn : MonoBehaviour
{
	private BaseAnimationUI animatorMain;

	public EchoWavesActivationBtn echoWavesActBtn;
	public TimeShiftActivationBtn timeShiftActBtn;

	private void Awake()
	{
		animatorMain = GetComponent<BaseAnimationUI>();
		MonoSingleton<InventoryManager>.Instance.InventoryChanged+= Instance_InventoryChanged;
	}

	private void Instance_InventoryChanged()
	{
		closeSpecialPowerPanel();
	}

	public void openSpecialPowerPanel()
	{
		if (!MonoSingleton<PlayerPowersManager>.Instance.TimeShiftPowerButtonActive && !MonoSingleton<PlayerPowersManager>.Instance.EchoWavesPowerButtonActive)
		{
			return;
		}
		if (MonoSingleton<PlayerPowersManager>.Instance.CurrentPower != PlayerPowersEnum.NoneActivated)
		{
			MonoSingleton<PlayerPowersManager>.Instance.ChangePower(PlayerPowersEnum.NoneActivated, true);
			return;
		}
		animatorMain.OpenAnimationPanel(false);
		MonoSingleton<AudioManager>.Instance.PlayAudioSound("ui_showDevices");
	}

	public void closeSpecialPowerPanel()
	{
		// The two conditions are exclusive on y, so at most one ClickUp fires.
		if (MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition.y >= (Screen.height / 2) && animatorMain.panelInOpenedState() )
		{
			echoWavesActBtn.ClickUp();
		}
		if (MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition.y < (Screen.height / 2) && animatorMain.panelInOpenedState())
		{
			timeShiftActBtn.ClickUp();
		}
		animatorMain.CloseAnimationPanel();
		MonoSingleton<AudioManager>.Instance.StopAudioSound("ui_showDevices");
	}
}
