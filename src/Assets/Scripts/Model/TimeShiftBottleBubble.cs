/*
 * Moves a UI bubble in a straight line from StartPosition to FinalPosition over a random duration,
 * wobbling sideways on a sine wave, and destroys it on arrival. Start picks a random sprite, size,
 * duration, amplitude and wave count. It then runs Update once before enabling the image, so the
 * first visible frame is already placed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class TimeShiftBottleBubble : MonoBehaviour {

	private RectTransform tr;
	private Image img;
	private float elapsedTime = 0.0f;

	[Header("Vyplnit pri vytvoreni instancie")]
	public Vector3 StartPosition = Vector3.zero;
	public Vector3 FinalPosition = Vector3.zero;
	private Vector3 CrossProd;

	[Header("Size")]
	public float minSize = 5.0f;
	public float maxSize = 15.0f;
	private float Duration = 5.0f;

	[Header("Duration")]
	public float minDuration = 5.0f;
	public float MaxDuration = 10f;

	[Header("Amplitude")]
	public float minSinAmplitude = 0.1f;
	public float MaxSinAmplitude = 3.0f;
	private float SinAmplitude = 5.0f;

	[Header("WaveMod")]
	public float minSinWaveMod = 0.5f;
	public float MaxSinWaveMod = 3.0f;
	private float SinWaveMod = 5.0f;

	[Header("PossibleSprites")]
	public List<Sprite> PossibleSprites = new List<Sprite>();


	// Use this for initialization
	void Start ()
	{
		img = GetComponent<Image>();
		tr = GetComponent<RectTransform>();
		// The int overload excludes Count, so PossibleSprites needs at least one entry.
		img.sprite = PossibleSprites[Random.Range(0, PossibleSprites.Count)];
		// Crossing the path with Z gives a unit vector perpendicular to it in the XY plane. Equal
		// start and end positions give zero, and so no wobble.
		CrossProd = Vector3.Cross(StartPosition - FinalPosition, Vector3.forward).normalized;

		float size = Random.Range(minSize, maxSize);
		tr.sizeDelta = new Vector2(size, size);

		Duration = Random.Range(minDuration, MaxDuration);
		SinAmplitude = Random.Range(minSinAmplitude, MaxSinAmplitude);
		SinWaveMod = Random.Range(minSinWaveMod, MaxSinWaveMod);
		Update();
		img.enabled = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		elapsedTime += Time.deltaTime;
		float timeVal = Mathf.Clamp01(elapsedTime / Duration);
		tr.localPosition = Vector3.Lerp(StartPosition, FinalPosition, timeVal);
		// The offset is 0 at the start. SinWaveMod counts full waves over the trip, so 2 gives two
		// side-to-side swings.
		tr.localPosition += Mathf.Sin(timeVal * Mathf.PI * 2.0f * SinWaveMod) * SinAmplitude * CrossProd;
		if (timeVal >= 1)
		{
			Destroy(gameObject);
		}
	}
}
