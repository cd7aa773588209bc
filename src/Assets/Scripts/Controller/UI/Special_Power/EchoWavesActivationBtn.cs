/*
 * Drives the echo-waves power button. While the main special-powers panel is open, each frame a
 * glow image brightens and two optional wheels spin according to how high the pointer is on
 * screen. On release the button toggles the echo-waves power. Awake caches the glow colour at full
 * and zero alpha, and Update blends between them.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(BaseAnimationUI))]
public class EchoWavesActivationBtn : MonoBehaviour
{
	[SerializeField]
	private BaseAnimationUI mainPanel;
	[SerializeField]
	public Image GLOWIMG;
	public AnimationCurve GlowMod = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
	private Color StartGlowColor;
	private Color StartGlowColorHidden;

	public Image Wheel1;
	public Image Wheel2;

	public float Wheel1Speed = 50.0f;
	public float Wheel2Speed = -25.0f;

	// Use this for initialization
	public void Awake()
	{
		StartGlowColor = new Color(GLOWIMG.color.r, GLOWIMG.color.g, GLOWIMG.color.b, 1);
		StartGlowColorHidden = new Color(StartGlowColor.r, StartGlowColor.g,StartGlowColor.b,0);
	}


	void Update()
	{
		if (mainPanel.panelInOpenedState())
		{
			// Glow is 0 anywhere in the lower half and rises linearly to 1 at the top edge. With a
			// height of 1080, y = 810 gives 2 − 1.5 = 0.5, so the glow is 0.5. Screen.height / 2
			// is integer division.
			float GlowLvl = Mathf.Clamp01(1.0f - Mathf.Clamp01(2.0f - (MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition.y / (Screen.height / 2))));
			GlowLvl = GlowMod.Evaluate(GlowLvl);
			GLOWIMG.color = Color.Lerp(StartGlowColorHidden, StartGlowColor, GlowLvl);
			if (Wheel1 != null)
			{
				Wheel1.transform.Rotate(0, 0, Wheel1Speed * Time.deltaTime * GlowLvl);
			}
			if (Wheel2 != null)
			{
				Wheel2.transform.Rotate(0, 0, Wheel2Speed * Time.deltaTime * GlowLvl);
			}
		}
	}

	public void ClickUp()
	{
		GLOWIMG.color = StartGlowColorHidden;
		PowerButton();
	}

	public void PowerButton()
	{
		if (!MonoSingleton<PlayerPowersManager>.Instance.EchoWavesPowerButtonActive)
		{
			return;
		}

		switch (MonoSingleton<PlayerPowersManager>.Instance.CurrentPower)
		{
			case PlayerPowersEnum.NoneActivated:
			case PlayerPowersEnum.TimeShiftAnomalyPhase:
			case PlayerPowersEnum.TimeShiftTimeWindowPhase:
			case PlayerPowersEnum.TimeShiftSpheresPhase:
				MonoSingleton<PlayerPowersManager>.Instance.ChangePower(PlayerPowersEnum.EchoWaves, true);
				break;
			case PlayerPowersEnum.EchoWaves:
				MonoSingleton<PlayerPowersManager>.Instance.ChangePower(PlayerPowersEnum.NoneActivated, true);
				break;
			default:
				break;
		}
	}
}
