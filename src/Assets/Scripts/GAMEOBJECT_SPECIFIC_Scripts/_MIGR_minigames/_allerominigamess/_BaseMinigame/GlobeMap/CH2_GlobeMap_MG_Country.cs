/*
 * Animates a country mesh, and an optional pedestal, between the not-conquered and conquered
 * looks. Awake caches the renderer and the shader property ID. RefreshCountry cancels any running
 * animation and starts CountryRoutine, which swaps in the in-progress material, moves
 * _ColorIntensity toward 1 or 0 over _conqueringAnimationTime, then assigns the final shared
 * material.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class CH2_GlobeMap_MG_Country : MonoBehaviour
{
	[SerializeField] 
	private Material _conqueredMapMaterial;
	[SerializeField] 
	private Material _notConqueredMapMaterial;
	[SerializeField] 
	private Material _coloringInProgressMaterial;
	
	[SerializeField]
	private Renderer _pedestalRenderer;
	
	private Renderer _countryRenderer;
	private int CashedShaderProperty;

	[SerializeField]
	private float _conqueringAnimationTime = 1f;

	public Renderer CountryRenderer
	{
		get { return _countryRenderer;}
		set { _countryRenderer = value;}
	}

	public Material ConqueredMapMaterial
	{
		get { return _conqueredMapMaterial; }
		set { _conqueredMapMaterial = value; }
	}

	public Material NotConqueredMapMaterial
	{
		get { return _notConqueredMapMaterial; }
		set { _notConqueredMapMaterial = value; }
	}

	public Material ColoringInProgressMaterial
	{
		get { return _coloringInProgressMaterial; }
		set { _coloringInProgressMaterial = value; }
	}

	public float ConqueringAnimationTime
	{
		get { return _conqueringAnimationTime; }
		set { _conqueringAnimationTime = value; }
	}

	public void Awake()
	{
		_countryRenderer = GetComponent<Renderer>();
		CashedShaderProperty = Shader.PropertyToID("_ColorIntensity");
	}

	public void RefreshCountry(bool conquered)
	{
		// Coroutines can't start on an inactive object, so the look stays unchanged.
		if (gameObject.activeInHierarchy == false)  return;
		StopAllCoroutines();
		
		StartCoroutine(CountryRoutine(conquered));
	}


	private IEnumerator CountryRoutine(bool conquered)
	{
		// With no renderer or a non-positive time nothing changes, not even the final material.
		if (_countryRenderer != null && _conqueringAnimationTime > 0)
		{
			// Reads the intensity from whatever material is on now, so a refresh reversed
			// mid-animation resumes from the current value. Reading .material gives a per-renderer
			// instance.
			float startingProperty = _countryRenderer.material.GetFloat(CashedShaderProperty);
			float end = conquered ? 1f : 0f;
			float elapsedTime = 0f;

			_countryRenderer.material = ColoringInProgressMaterial;
			_countryRenderer.material.SetFloat(CashedShaderProperty, startingProperty);
			
			if (_pedestalRenderer != null)
			{
				_pedestalRenderer.material = ColoringInProgressMaterial;
				_pedestalRenderer.material.SetFloat(CashedShaderProperty, startingProperty);
			}
			
			// The phase stays below 1 inside the loop; the final material swap below completes the
			// change.
			while (elapsedTime < _conqueringAnimationTime)
			{
				var phase = elapsedTime / _conqueringAnimationTime;
				
				_countryRenderer.material.SetFloat(CashedShaderProperty, Mathf.Lerp(startingProperty, end, phase));
				
				if (_pedestalRenderer != null)
				{
					_pedestalRenderer.material.SetFloat(CashedShaderProperty, Mathf.Lerp(startingProperty, end, phase));
				}
				
				yield return 0;
				
				elapsedTime += Time.deltaTime;
			}

			// sharedMaterial puts back the common asset instead of keeping a per-renderer copy.
			_countryRenderer.sharedMaterial = conquered ? ConqueredMapMaterial : NotConqueredMapMaterial;
			
			if (_pedestalRenderer != null)
			{
				_pedestalRenderer.sharedMaterial = conquered ? ConqueredMapMaterial : NotConqueredMapMaterial;
			}

			yield return 0;
		}
	}
}
