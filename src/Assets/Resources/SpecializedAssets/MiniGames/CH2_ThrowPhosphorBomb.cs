/*
 * Launches an existing bomb from a spawn point along that point's forward direction.
 */
using UnityEngine;

public class CH2_ThrowPhosphorBomb : MonoBehaviour
{
	public GameObject SpawnPointAndDirection;
	public CH2_PhosphorBomb InstantiatedBomb;

	public float ForceValue = 1f;

	void Start()
	{

	}
	void Update()
	{

	}

	public void REFLNODE_FireBomb()
	{
		if (SpawnPointAndDirection == null)
			return;

		if (InstantiatedBomb == null)
			return;

		InstantiatedBomb.transform.position = SpawnPointAndDirection.transform.position;
		InstantiatedBomb.EnableBomb();

		// Zeroing the velocity keeps earlier motion out of the launch. VelocityChange ignores
		// mass, so a ForceValue of 10 gives 10 units per second along forward.
		InstantiatedBomb.BombRigidbody.velocity = GeneralMath.VECTOR3_ZERO;
		InstantiatedBomb.BombRigidbody.AddForce(SpawnPointAndDirection.transform.forward * ForceValue, ForceMode.VelocityChange);
	}
}
