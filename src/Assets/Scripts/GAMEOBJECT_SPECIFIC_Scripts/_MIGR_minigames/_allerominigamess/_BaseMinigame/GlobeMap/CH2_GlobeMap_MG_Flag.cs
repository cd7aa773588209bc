/*
 * Tilts a flag transform to one of two local Euler rotations, conquered or not conquered.
 * RefreshFlag stops any running turn and starts FlagRoutine, which rotates at TurningSpeed degrees
 * per second until within one degree of the target.
 */
using System.Collections;
using UnityEngine;

public class CH2_GlobeMap_MG_Flag : MonoBehaviour
{
	public Transform flag;
	
	// SerializeField's
	[SerializeField] 
	private float _turningSpeed = 80f;
	[SerializeField] 
	private Vector3 _conquered = new Vector3(0f, 0f, 75f);
	[SerializeField] 
	private Vector3 _notConquered = new Vector3(0f, 0f, 105f);
	
	public Vector3 NotConquered
	{
		get { return _notConquered; }
		set { _notConquered = value; }
	}
	
	public Vector3 Conquered
	{
		get { return _conquered; }
		set { _conquered = value; }
	}

	public float TurningSpeed
	{
		get { return _turningSpeed; }
		set { _turningSpeed = Mathf.Max(0f, value); }
	}

	public void RefreshFlag(bool conquered)
	{
		// Dropped on inactive objects, since coroutines can't start there.
		if (gameObject.activeInHierarchy == false)  return;
		StopAllCoroutines();
		StartCoroutine(FlagRoutine(conquered));
	}

	private IEnumerator FlagRoutine(bool conquered)
	{
		if (flag != null)
		{
			var endingQuat = 
				conquered ? Quaternion.Euler(Conquered) : Quaternion.Euler(NotConquered);

			while(
				Quaternion.Angle(flag.localRotation, endingQuat) > 1)
			{
				flag.localRotation = Quaternion.RotateTowards(
					flag.localRotation,
					endingQuat,
					TurningSpeed * Time.deltaTime);
				yield return new WaitForEndOfFrame();
			}
		}
	}

}
