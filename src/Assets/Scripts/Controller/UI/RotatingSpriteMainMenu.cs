/*
 * Same static per-index spin with three slots, plus an option to use unscaled time so it keeps
 * turning at a time scale of 0.
 */
using UnityEngine;

public class RotatingSpriteMainMenu : MonoBehaviour {

	public float speed = 30.0f;

	public static Vector3[] eulerAngles = new Vector3[3] { Vector3.zero, Vector3.zero , Vector3.zero};

	public int index = 0;

	public bool UseUnscaledDeltaTime = false;

	private void Update()
	{
		transform.rotation = Quaternion.Euler(eulerAngles[index]);
		transform.Rotate(Vector3.forward * speed * (UseUnscaledDeltaTime ? Time.unscaledDeltaTime : Time.deltaTime));
		eulerAngles[index] = transform.rotation.eulerAngles;
	}
}
