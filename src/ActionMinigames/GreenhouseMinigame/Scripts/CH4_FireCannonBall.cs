/*
 * Relaunches one existing cannon ball from a spawn marker along the marker's forward axis: it
 * reactivates the ball, clears its leftover velocity, applies an instant velocity change and plays
 * the muzzle effect if one is assigned.
 */
using UnityEngine;

public class CH4_FireCannonBall : MonoBehaviour
{
    public GameObject SpawnPointAndDirection;

    public CH4_CannonBall InstantiatedCannonBall;

    [Header("CannonFireParticle")]
    public ParticleSystem CannonFireParticle;
    public float ForceValue = 1f;

    public void REFLNODE_FireCannonBall()
    {
        // If the spawn point or the ball is missing, the call does nothing.
        if(SpawnPointAndDirection == null)
        {
            return;
        }
        if(InstantiatedCannonBall == null)
        {
            return;
        }
        InstantiatedCannonBall.transform.position = SpawnPointAndDirection.transform.position;
        InstantiatedCannonBall.EnableBomb();
        // Clearing the velocity first makes each shot's speed equal ForceValue, because
        // VelocityChange ignores mass. For example, ForceValue 5 gives 5 units per second along
        // forward.
        InstantiatedCannonBall.CannonBallRigidbody.velocity = GeneralMath.VECTOR3_ZERO;
        InstantiatedCannonBall.CannonBallRigidbody.AddForce(SpawnPointAndDirection.transform.forward * ForceValue, ForceMode.VelocityChange);
        if(CannonFireParticle != null)
        {
            CannonFireParticle.Play();
        }
    }

    
}
