/*
 * Shows and hides this object's renderer by fading a dissolve value on its shared material, driven
 * by the player's current power and the active stage. Awake caches the shader property IDs and the
 * renderer, then subscribes to power-change and stage-enter events from two singleton managers.
 * OnDestroy unsubscribes from whichever of those managers still exist. Start puts the object in
 * its fully dissolved state with the renderer off. Show and hide each stop every running coroutine
 * before starting one fade coroutine, and the fades share CurrentDissolveValue, so a new fade
 * continues from wherever the previous one stopped. While the renderer is on, Update loops a boost
 * curve into the material.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(Renderer))]
public class SpecialObject : IdentifiableComponent 
{
	/// <summary>
	/// Shader property IDs resolved once in Awake, so the SetFloat calls made each frame do not
	/// look up the property name strings.
	/// </summary>
	private int DissolveAttributeName;
	private int BoostAttributeName;
	private Renderer Rend;
	
	[SerializeField]
	private bool _useGlobalDissolveSpeed = true;
	public bool UseGlobalDissolveSpeed
	{
		get { return _useGlobalDissolveSpeed; }
		set { _useGlobalDissolveSpeed = value; }
	}

	[SerializeField]
	private float _localShowSpeed = 1f;
	public float LocalShowSpeed
	{
		get { return _localShowSpeed; }
		set { _localShowSpeed = Mathf.Max(0f, value); }
	}

	[SerializeField]
	private float _localHideSpeed = 1f;
	public float LocalHideSpeed
	{
		get { return _localHideSpeed; }
		set { _localHideSpeed = Mathf.Max(0f, value); }
	}

	[SerializeField]
	private SpecialObjectTypeEnum _specialObjectType = SpecialObjectTypeEnum.SpecialObjectXRayed;
	public SpecialObjectTypeEnum SpecialObjectType
	{
		get { return _specialObjectType; }
		set { _specialObjectType = value; }
	}

	[SerializeField]
	private AnimationCurve _boostCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
	
	[SerializeField]
	private float _boostCurvePeriod = 1f;
	public float BoostCurvePeriod
	{
		get { return _boostCurvePeriod; }
		// Clamped to at least 0.001 because Update divides by this period.
		set { _boostCurvePeriod = Mathf.Max(0.001f, value); }
	}

	public AnimationCurve BoostCurve
	{
		get { return _boostCurve; }
		set { _boostCurve = value; }
	}

	[SerializeField]
	private List<Stage> _activeInStages = new List<Stage>();
    public List<Stage> ActiveInStages
    {
        get { return _activeInStages; }
        set { _activeInStages = value; }
    }

    /// <summary>
    /// 0 means fully shown and 1 means fully dissolved. Start overwrites the 0.5 default with 1.
    /// The show and hide guards compare against exactly 0 and 1, which the fade routines assign
    /// when they end.
    /// </summary>
    private float CurrentDissolveValue = 0.5f;

    [SerializeField]
    private bool _canEditMaterialProperties = true;

    /// <summary>
    /// When false, no material property or shader LOD is written, and only the renderer's enabled
    /// flag is toggled.
    /// </summary>
    public bool CanEditMaterialProperties
    {
        get { return _canEditMaterialProperties; }
        set { _canEditMaterialProperties = value; }
    }

	/// <summary>
	/// Seconds into the current boost-curve period. Update wraps it back into the range 0 to
	/// period.
	/// </summary>
	private float BoostParamElapsedTime;
	/// <summary>
	/// Cached so that each frame of a fade yields the same instance instead of allocating a new
	/// one.
	/// </summary>
	private WaitForEndOfFrame cashedWaitForEndOfFrame = new WaitForEndOfFrame();

	public override void Awake()
	{
		base.Awake();
		DissolveAttributeName = Shader.PropertyToID("_Dissolve");
        BoostAttributeName = Shader.PropertyToID("_Boost");
        Rend = GetComponent<Renderer>();
		
		// Subscribed in Awake, so the handlers can be called even before Start has put the object
		// in its hidden state.
		MonoSingleton<PlayerPowersManager>.Instance.PlayerPowerChanged += Instance_PlayerPowerChanged;
        MonoSingleton<StageManager>.Instance.NewStageEnter += Instance_NewStageEnter;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Only unsubscribes from managers that still exist, so a manager that is already gone is
        // not touched.
        if (MonoSingleton<PlayerPowersManager>.InstanceExists())
        {
            MonoSingleton<PlayerPowersManager>.Instance.PlayerPowerChanged -= Instance_PlayerPowerChanged;
        }
        if (MonoSingleton<StageManager>.InstanceExists())
        {
            MonoSingleton<StageManager>.Instance.NewStageEnter -= Instance_NewStageEnter;
        }
    }

	public override void Start()
	{
		base.Start();
        // Starts fully dissolved with the renderer disabled. A later show fades from 1 down to 0.
        CurrentDissolveValue = 1f;
        if (CanEditMaterialProperties)
        {
            // sharedMaterial is the material asset itself, so this value is also seen by every
            // other renderer that uses the same material.
            Rend.sharedMaterial.SetFloat(DissolveAttributeName, 1f);
        }
        Rend.enabled = false;
    }

	public void Update()
	{
        if (CanEditMaterialProperties && Rend.enabled)
		{
			// Worked example: with a period of 2, an elapsed time of 1.9 and a delta of 0.3, the
			// sum 2.2 wraps to 0.2, and the curve is sampled at 0.1.
			BoostParamElapsedTime += Time.deltaTime;

			if (BoostParamElapsedTime > _boostCurvePeriod)
			{
				BoostParamElapsedTime -= _boostCurvePeriod;
			}
			float scaledTime = BoostParamElapsedTime / _boostCurvePeriod;
			
			Rend.sharedMaterial.SetFloat(BoostAttributeName, BoostCurve.Evaluate(scaledTime));
		}
	}

    private void Instance_PlayerPowerChanged(PlayerPowersEnum newPower)
    {
        // Any power other than EchoWaves hides the object immediately: the dissolve value jumps to
        // 1 and the renderer turns off with no fade.
        if (newPower != PlayerPowersEnum.EchoWaves)
        {
            HideSpecObejct(true);
        }
        else
        {
            // Under EchoWaves the object fades in only when a stage control exists. An empty stage
            // list means it shows in every stage; otherwise the current stage must be in the list.
            if (MonoSingleton<StageManager>.Instance.CurrentStageControl != null)
            {
                if (ActiveInStages.Count <= 0) //vzdy zapnute
                {
                    ShowSpecObejct(false);
                }
                else if (IsStageInMyList(MonoSingleton<StageManager>.Instance.CurrentStageControl.ControledStage))
                {
                    ShowSpecObejct(false);
                }
            }
        }
    }

    private void Instance_NewStageEnter(Stage oldStage, Stage newStage)
    {
        // Stage changes only matter while EchoWaves is active and the object has a stage list.
        // Objects with an empty list keep their state across stages.
        if (MonoSingleton<PlayerPowersManager>.Instance.CurrentPower != PlayerPowersEnum.EchoWaves)
        {
            return;
        }

        if (ActiveInStages.Count <= 0)
        {
            return;
        }

        if (IsStageInMyList(newStage))
        {
            ShowSpecObejct(false);
        }
        else
        {
            // Leaving the listed stages fades the object out instead of hiding it instantly.
            HideSpecObejct(false);
        }
    }

    private void ShowSpecObejct(bool immediate)
    {
        // Stops any fade already running, including one in the opposite direction. The new fade
        // starts from the current CurrentDissolveValue, and none starts if the object is already
        // at 0 or its GameObject is inactive.
        StopAllCoroutines();

        if (CurrentDissolveValue != 0f && gameObject.activeInHierarchy)
        {
            StartCoroutine(ShowSpecObjectRoutine(immediate));
        }
    }

    private void HideSpecObejct(bool immediate)
    {
        StopAllCoroutines();

        if (CurrentDissolveValue != 1f && gameObject.activeInHierarchy)
        {
            StartCoroutine(HideSpecObjectRoutine(immediate));
        }
    }

    private IEnumerator ShowSpecObjectRoutine(bool immediate)
    {
        if (CanEditMaterialProperties)
        {
            // maximumLOD is set to 90 while the fade runs and back to 80 once it has settled.
            Rend.sharedMaterial.shader.maximumLOD = 90;
        }

        if (!immediate)
        {
            // The speed is in dissolve units per second, so a speed of 2 takes the value from 1 to
            // 0 in about 0.5 seconds.
            float ShowSpeed = UseGlobalDissolveSpeed ? MonoSingleton<PlayerPowersManager>.Instance.EchoGlobalShowSpeed : LocalShowSpeed;
            Rend.enabled = true;
            while (CurrentDissolveValue > 0f)
            {
                CurrentDissolveValue -= Time.deltaTime * ShowSpeed;
                if (CanEditMaterialProperties)
                {
                    Rend.sharedMaterial.SetFloat(DissolveAttributeName, CurrentDissolveValue);
                }
                yield return cashedWaitForEndOfFrame;
            }
        }

		// The loop can overshoot below 0, and the immediate path skips the loop, so the value is
		// set to exactly 0 here.
		CurrentDissolveValue = 0f;
        if (CanEditMaterialProperties)
        {
            Rend.sharedMaterial.SetFloat(DissolveAttributeName, CurrentDissolveValue);
            Rend.sharedMaterial.shader.maximumLOD = 80;
        }
        Rend.enabled = true;
    }

    private IEnumerator HideSpecObjectRoutine(bool immediate)
    {
        if (CanEditMaterialProperties)
        {
            Rend.sharedMaterial.shader.maximumLOD = 90;
        }

        if (!immediate)
        {
            float HideSpeed = UseGlobalDissolveSpeed ? MonoSingleton<PlayerPowersManager>.Instance.EchoGlobalHideSpeed : LocalHideSpeed;
            // The renderer stays enabled for the whole fade-out so the dissolve can be seen, and
            // it is disabled only once the value reaches 1.
            Rend.enabled = true;
            while (CurrentDissolveValue < 1f)
            {
                CurrentDissolveValue += Time.deltaTime * HideSpeed;

                if (CanEditMaterialProperties)
                {
                    Rend.sharedMaterial.SetFloat(DissolveAttributeName, CurrentDissolveValue);
                }
                yield return cashedWaitForEndOfFrame;
            }
        }

        // Clamps any overshoot above 1 and gives the immediate path its end value.
        CurrentDissolveValue = 1f;
        if (CanEditMaterialProperties)
        {
            Rend.sharedMaterial.SetFloat(DissolveAttributeName, CurrentDissolveValue);
            Rend.sharedMaterial.shader.maximumLOD = 80;
        }
        Rend.enabled = false;
    }

    private bool IsStageInMyList(Stage checkedStage)
    {
        // A null stage never matches, and null entries in the list are skipped.
        if (checkedStage == null)
        {
            return false;
        }

        for (int i = 0; i < ActiveInStages.Count; i++)
        {
            if (ActiveInStages[i] == null)
            {
                continue;
            }

            if (ActiveInStages[i] == checkedStage)
            {
                return true;
            }
        }

        return false;
    }
}
