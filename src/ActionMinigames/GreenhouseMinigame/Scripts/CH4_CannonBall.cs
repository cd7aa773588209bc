/*
 * A reusable projectile that stays hidden and inert until enabled. On its first collision it
 * spawns an impact effect, sends the logic handler the signal set for the collider it hit, and
 * turns itself off again. EnableBomb and DisableBomb switch the collider, the physics and the
 * active state together, so the ball is either fully live or fully dormant.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SphereCollider), typeof(Rigidbody))]
public class CH4_CannonBall : MonoBehaviour
{
    public Rigidbody CannonBallRigidbody;
    public SphereCollider CannonBallCollider;

    [SerializeField]
    public ParticleSystem ImpactParticlePrefab;
    [SerializeField]
    public ObjectID SendSignalLogicHandlerID;
    [SerializeField]
    public List<Target> PossibleHits = new List<Target>();

    void Start()
    {
        CannonBallCollider = GetComponent<SphereCollider>();
        CannonBallRigidbody = GetComponent<Rigidbody>();
        // The ball begins hidden, and a firer must call EnableBomb to launch it.
        DisableBomb();   
    }

    public void DisableBomb()
    {
        CannonBallCollider.enabled = false;
        CannonBallRigidbody.isKinematic = true;
        gameObject.SetActive(false);
    }

    public void EnableBomb()
    {
        CannonBallCollider.enabled = true;
        CannonBallRigidbody.isKinematic = false;
        gameObject.SetActive(true);
    }
    
    void OnCollisionEnter(Collision collision)
    {
        if(ImpactParticlePrefab != null)
        {
            // The effect is placed at the first contact point and destroyed once its main duration
            // has passed, so each hit leaves one temporary instance.
            ParticleSystem CannonBallImpactPS = Instantiate( ImpactParticlePrefab, collision.contacts[0].point, Quaternion.identity);
            Destroy(CannonBallImpactPS.gameObject, CannonBallImpactPS.main.duration);
        }

        // Only the first matching target sends a signal. A collider that is not in the list still
        // gets the effect and still deactivates the ball.
        for (int i = 0; i < PossibleHits.Count; i++)
        {
            if (PossibleHits[i].HitCollider == collision.collider)
            {
                LogicHandler.SendSignalToLogicHandler(SendSignalLogicHandlerID, PossibleHits[i].signalToSend);
                break;
            }   
        }

        DisableBomb();
    }

    [System.Serializable]
    public class Target
    {
        public Collider HitCollider;
        public string signalToSend;
    }

}
