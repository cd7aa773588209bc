/*
 * Spins about Z at speed degrees per second, keeping the angle in a static per-index slot that
 * outlives instances.
 */
using UnityEngine;

public class RotatingSpriteGame : MonoBehaviour {

	public float speed = 30.0f;

	public static Vector3[] eulerAngles = new Vector3[12];

	public int index = 0;

	private void Update()
	{
		transform.rotation = Quaternion.Euler(eulerAngles[index]);
		transform.Rotate(Vector3.forward * speed * Time.deltaTime);
		eulerAngles[index] = transform.rotation.eulerAngles;
	}
}
