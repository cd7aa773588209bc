/*
 * Subscribes in Awake to the arm-glove power event, then opens this object's animated panel when
 * the event reports true and closes it when false.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(BaseAnimationUI))]
public class ArmGloveActivationBtn : MonoBehaviour
{
	private BaseAnimationUI baseAnimationUI;

	// Use this for initialization
	public void Awake()
	{
		baseAnimationUI = GetComponent<BaseAnimationUI>();
		MonoSingleton<PlayerPowersManager>.Instance.armGlovePowerChanged += Instance_armGlovePowerChanged;
	}

	private void Instance_armGlovePowerChanged(bool enabled)
	{
		if (enabled)
		{
			baseAnimationUI.OpenAnimationPanel(false);
		}
		else
		{
			baseAnimationUI.CloseAnimationPanel();
		}
	}
}
