/*
 * Raises and lowers a defeat flag once per call. ShowDefeatFlag turns on the renderer and starts
 * the animation. Update moves the flag between the hidden and visible positions by the curve,
 * which rises to 1 at the middle and falls back to 0, then hides the renderer.
 */
using UnityEngine;

public class CH2_GlobeMap_MG_DefeatFlag : MonoBehaviour
{
	public Transform defeatFlag;
	
	[SerializeField] 
	private Vector3 _hiddenPosition = new Vector3(0.0001374912f, 0.0003501081f, 0.05365303f);
	[SerializeField] 
	private Vector3 _visiblePosition = new Vector3(0.0001374912f, 0.0003501081f, 0.1042f);
	[SerializeField] 
	private float _animationDuration = 1.5f;
	
	[SerializeField] 
	private AnimationCurve _curve = new AnimationCurve(new Keyframe(0f, 0f),
		new Keyframe(0.15f, 0.75f, 2.5f, 2.5f), new Keyframe(0.5f, 1f, 0,0),
		new Keyframe(0.85f, 0.75f, -2.5f, -2.5f), new Keyframe(1f, 0f));

	private bool CurrentlyAnimating = false;

	private float ElapsedTime;
	private Renderer defeatFlagRenderer;
	
	public Vector3 VisiblePosition
	{
		get { return _visiblePosition; }
		set { _visiblePosition = value; }
	}
	
	public Vector3 HiddenPosition
	{
		get { return _hiddenPosition; }
		set { _hiddenPosition = value; }
	}
	
	public float AnimationDuration
	{
		get { return _animationDuration; }
		set { _animationDuration = Mathf.Max(0f, value); }
	}

	public AnimationCurve Curve
	{
		get { return _curve; }
		set { _curve = value; }
	}

	public void Start()
	{
		// The renderer on this object stays hidden until the first ShowDefeatFlag.
		defeatFlagRenderer = GetComponent<Renderer>();
		defeatFlagRenderer.enabled = false;
	}

	public void ShowDefeatFlag()
	{
		if (gameObject.activeInHierarchy == false)  return;
		
		// ak sa prave animoval a hned chces zobrazit..
		if (CurrentlyAnimating && ElapsedTime > AnimationDuration / 2f)
		{
			// Past the midpoint, the elapsed time is mirrored around it so the flag climbs again
			// from near its current height. For example, with a duration of 1.5 s, 1.0 s becomes
			// 0.5 s.
			ElapsedTime = (AnimationDuration / 2f) - (ElapsedTime - (AnimationDuration / 2f));
		}
		
		CurrentlyAnimating = true;
		defeatFlagRenderer.enabled = true;
	}
	
	public void Update()
	{
		if (defeatFlag == null) return;
		if (CurrentlyAnimating == false) return;
		
		ElapsedTime += Time.deltaTime;
		var phase = Mathf.Clamp01(ElapsedTime / AnimationDuration);
		
		// At the end the state resets, and the last position set uses the curve at 1, which is the
		// hidden position.
		if (phase == 1f)
		{
			CurrentlyAnimating = false;
			ElapsedTime = 0f;
			defeatFlagRenderer.enabled = false;
		}
		
		defeatFlag.transform.localPosition = Vector3.Lerp(_hiddenPosition, _visiblePosition, Curve.Evaluate(phase));
	}
}
