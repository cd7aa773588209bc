/*
 * Shows the ocular overlay object only while the EchoWaves power is active, by following the
 * power-changed event. While that power is active, each frame also feeds the primary camera's Y
 * rotation, in radians, into the material's _Angle property. Awake hides the object and subscribes
 * to the event. OnDestroy unsubscribes only if the manager still exists.
 */
using UnityEngine;

public class OcularPanel : MonoBehaviour {
	public GameObject OcularGO;
	public Transform OcularEffectTransform;
	public Material UIOcularMaterial;

	private int AngleParam;

	public void Awake()
	{
		if (OcularGO != null)
		{
			OcularGO.SetActive(false);
		}

		// The cached property ID lets Update set the float without looking up the name each frame.
		AngleParam = Shader.PropertyToID("_Angle");
		MonoSingleton<PlayerPowersManager>.Instance.PlayerPowerChanged += Instance_PlayerPowerChanged;
	}

	public void OnDestroy()
	{
		if (MonoSingleton<PlayerPowersManager>.InstanceExists())
		{
			MonoSingleton<PlayerPowersManager>.Instance.PlayerPowerChanged -= Instance_PlayerPowerChanged;
		}
	}

	// Update is called once per frame
	void Update () {
		if (MonoSingleton<PlayerPowersManager>.Instance.CurrentPower == PlayerPowersEnum.EchoWaves && MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
		{
			UIOcularMaterial.SetFloat(AngleParam, MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.transform.rotation.eulerAngles.y * Mathf.Deg2Rad);
		}
	}

	void Instance_PlayerPowerChanged(PlayerPowersEnum newPower)
	{
		if (newPower == PlayerPowersEnum.EchoWaves)
		{
			if (OcularGO != null)
			{
				OcularGO.gameObject.SetActive(true);
			}
		}
		else
		{
			if (OcularGO != null)
			{
				OcularGO.gameObject.SetActive(false);
			}
		}
	}
}
