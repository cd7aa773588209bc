/*
 * Shows a soldier count of up to three digits on three tiles, each rotated around its local X axis
 * to the angle for its digit. RefreshNumber splits the number, hides leading zeros by turning
 * those tiles back to zero rotation, and starts one coroutine per tile. A new call stops all
 * running turns first, so the latest number wins.
 */
using System.Collections;
using UnityEngine;

public class CH2_GlobeMap_MG_Counter : MonoBehaviour
{
	public Transform left;
	public Transform mid;
	public Transform right;
	
	// SerializeField's
	[SerializeField] 
	private float _turningSpeed = 80f;

	private float _stepOnCircle = 32.727272f;

	public float TurningSpeed
	{
		get { return _turningSpeed; }
		set { _turningSpeed = Mathf.Max(0f, value); }
	}

	public void RefreshNumber(int newNumber)
	{
		// Coroutines can't start on an inactive object, so the call is dropped and the tiles keep
		// their old angles.
		if (gameObject.activeInHierarchy == false)  return;
		StopAllCoroutines();
		
		// Values above 999 show as 999. Example: 347 gives digits 3, 4 and 7; 7 gives 0, 0 and 7
		// and hides the left and middle tiles; 105 keeps its middle 0 visible because the left
		// digit is not 0.
		if (newNumber > 999) newNumber = 999;
		
		int left_digit = Mathf.FloorToInt(newNumber / 100f);
		int middle_digit = Mathf.FloorToInt((newNumber % 100) / 10f);
		int right_digit = Mathf.FloorToInt(newNumber % 10f);

		// ak je liave cislo 0 znamena to ze toto nezobrazujem
		if (left_digit == 0)
		{
			StartCoroutine(TurnTileLeft(0, true));
		}
		else
		{
			StartCoroutine(TurnTileLeft(left_digit, false));
		}
		
		if (left_digit == 0 && middle_digit == 0)
		{
			StartCoroutine(TurnTileMid(0, true));
		}
		else
		{
			StartCoroutine(TurnTileMid(middle_digit, false));
		}
		
		// The right tile is never hidden, so a single 0 still displays as a digit.
		StartCoroutine(TurnTileRight(right_digit, false));
	}

	/// <summary>
	/// Turns toward (10 - digit) steps of _stepOnCircle, or to zero rotation when hidden, at
	/// TurningSpeed degrees per second, and stops within one degree of the target. The middle and
	/// right routines do the same for their own transforms.
	/// </summary>
	private IEnumerator TurnTileLeft(int numberToShow, bool noNumber)
	{
		if (left != null)
		{
			var endingQuat = Quaternion.Euler(GeneralMath.VECTOR3_ZERO);
			if (noNumber == false)
			{
				endingQuat = Quaternion.Euler(GeneralMath.VECTOR3_RIGHT * (10 - numberToShow) * _stepOnCircle);
			}	

			while(
				Quaternion.Angle(left.localRotation, endingQuat) > 1)
			{
				left.localRotation = Quaternion.RotateTowards(
					left.localRotation,
					endingQuat,
					TurningSpeed * Time.deltaTime);
				yield return new WaitForEndOfFrame();
			}
		}
	}

	private IEnumerator TurnTileMid(int numberToShow, bool noNumber)
	{
		if (mid != null)
		{
			var endingQuat = Quaternion.Euler(GeneralMath.VECTOR3_ZERO);
			if (noNumber == false)
			{
				endingQuat = Quaternion.Euler(GeneralMath.VECTOR3_RIGHT * (10 - numberToShow) * _stepOnCircle);
			}	

			while(
				Quaternion.Angle(mid.localRotation, endingQuat) > 1)
			{
				mid.localRotation = Quaternion.RotateTowards(
					mid.localRotation,
					endingQuat,
					TurningSpeed * Time.deltaTime);
				yield return new WaitForEndOfFrame();
			}
		}
	}

	private IEnumerator TurnTileRight(int numberToShow, bool noNumber)
	{
		if (right != null)
		{
			var endingQuat = Quaternion.Euler(GeneralMath.VECTOR3_ZERO);
			if (noNumber == false)
			{
				endingQuat = Quaternion.Euler(GeneralMath.VECTOR3_RIGHT * (10 - numberToShow) * _stepOnCircle);
			}	
			
			while(
				Quaternion.Angle(right.localRotation, endingQuat) > 1)
			{
				right.localRotation = Quaternion.RotateTowards(
					right.localRotation,
					endingQuat,
					TurningSpeed * Time.deltaTime);
				yield return new WaitForEndOfFrame();
			}

		}
	}

}
