/*
 * Once at start, sets the rect's width delta to its current height times ImageAspectRatio, e.g.
 * 1080 × 16/9 = 1920.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class OcularImageResize : MonoBehaviour {

	public float ImageAspectRatio = 16.0f / 9.0f;

	// Use this for initialization
	void Start () {
		RectTransform rt = transform as RectTransform;
		if (rt != null)
		{
			rt.sizeDelta = new Vector2(rt.rect.height * ImageAspectRatio, 0.0f);
		}
	}
}
