/*
 * Turns this object between two Euler rotations by a wrapping phase, and separately spins an
 * optional shaft by raw angle deltas.
 */
using UnityEngine;

public class CH4_WheelsErb : MonoBehaviour
{
	[Header("Can be null (No Shaft)")]
	public GameObject ShaftObject;
	public bool InvertShaftMovement; // Shaft moving in reverse direction
	public float StartingPhase = 0;
	private float _currentPhase;
	public Vector3 RotationAxis = Vector3.up;

	[Header("Erb")]  // On Y axis
	public Vector3 StartingRotation = new Vector3(0, 0, 0);
	public Vector3 EndRotation = new Vector3(0, 360, 0);


	public float CurrentPhase
	{
		get => this._currentPhase;
		// Wraps by a single unit: -0.2 becomes 0.8 and 1.3 becomes 0.3, while 0 and 1 are kept as
		// they are.
		set
		{
			this._currentPhase = value;
			if (this._currentPhase < 0)
			{
				_currentPhase += 1;
			}
			else if (this._currentPhase > 1)
			{
				_currentPhase -= 1;
			}
		}
	}

	public void ErbUpdate(float deltaPhase)
	{
		this.CurrentPhase += deltaPhase;
		// Vector3.Lerp clamps its factor to 0..1; with the default 0 to 360 degrees on Y, phases 0
		// and 1 give the same pose.
		this.transform.localRotation = Quaternion.Euler(Vector3.Lerp(this.StartingRotation, this.EndRotation, this.CurrentPhase));
	}

	public void ShaftUpdate(float angleDelta)
	{
		if (this.ShaftObject == null)
		{
			return;
		}
		// Does nothing when there is no shaft; InvertShaftMovement flips the sign of the angle.
		this.ShaftObject.transform.Rotate(this.RotationAxis, this.InvertShaftMovement ? angleDelta * -1 : angleDelta);
	}
}
