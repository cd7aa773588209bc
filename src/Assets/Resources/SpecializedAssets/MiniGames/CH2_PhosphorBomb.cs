/*
 * Controls a throwable bomb that stays hidden and inert until EnableBomb turns on its physics and
 * shows it. EnableBomb also spawns a trail, which a coroutine keeps at the bomb's position every
 * frame. On the first collision the bomb plays a sound and spawns an impact effect. It sends a
 * logic signal when the hit collider is the configured one, then disables itself, so each enable
 * yields at most one impact.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
[RequireComponent(typeof(Rigidbody))]
public class CH2_PhosphorBomb : MonoBehaviour
{
	private Rigidbody _bombRigidbody;
	private SphereCollider _bombCollider;
	[SerializeField] private ParticleSystem _impactParticlePrefab;
	public ParticleSystem TrailParticlePrefab;

	[SerializeField] private Collider _sendSignalOnThisInpact;
	[SerializeField] private ObjectID _sendSignalLogicHandlerID;
	[SerializeField] private string _signalToSend;

	private const string PHOSPHOR_BOMB_HIT = "cat_bomb_impact_S";

	private ParticleSystem SpawnedTrail;

	public SphereCollider BombCollider { get { return _bombCollider; } private set { _bombCollider = value; } }
	public Rigidbody BombRigidbody { get { return _bombRigidbody; } private set { _bombRigidbody = value; } }
	public ParticleSystem ImpactParticlePrefab { get { return _impactParticlePrefab; } set { _impactParticlePrefab = value; } }
	public Collider SendSignalOnThisInpact { get { return _sendSignalOnThisInpact; } set { _sendSignalOnThisInpact = value; } }
	public string SignalToSend { get { return _signalToSend; } set { _signalToSend = value; } }
	public ObjectID SendSignalLogicHandlerID { get { return _sendSignalLogicHandlerID; } set { _sendSignalLogicHandlerID = value; } }

	/// <summary>
	/// The components are cached here because DisableBomb and EnableBomb both use them; the bomb
	/// then starts hidden.
	/// </summary>
	void Start()
	{
		BombCollider = GetComponent<SphereCollider>();
		BombRigidbody = GetComponent<Rigidbody>();

		DisableBomb();
	}

	/// <summary>
	/// Stopping coroutines ends the trail-following loop; the trail is stopped but its object is
	/// kept.
	/// </summary>
	public void DisableBomb()
	{
		StopAllCoroutines();

		BombCollider.enabled = false;
		BombRigidbody.isKinematic = true;
		gameObject.SetActive(false);

		if (SpawnedTrail != null)
		{
			SpawnedTrail.Stop();
			SpawnedTrail = null;
		}
	}

	public void EnableBomb()
	{
		BombCollider.enabled = true;
		BombRigidbody.isKinematic = false;
		gameObject.SetActive(true);

		if (TrailParticlePrefab != null)
		{
			// The trail is parented to the bomb's parent, not to the bomb, so the coroutine has to
			// move it.
			SpawnedTrail = Instantiate(TrailParticlePrefab, gameObject.transform.parent);
			SpawnedTrail.transform.localPosition = gameObject.transform.position;
			SpawnedTrail.Play();

			StartCoroutine(RepositionTrailParticle());
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		MonoSingleton<AudioManager>.Instance.PlayAudioSound(PHOSPHOR_BOMB_HIT);

		if (ImpactParticlePrefab != null)
		{
			ParticleSystem impactParticle = Instantiate(ImpactParticlePrefab, collision.contacts[0].point, Quaternion.identity) as ParticleSystem;
			// The impact effect removes itself after its main duration.
			Destroy(impactParticle.gameObject, impactParticle.main.duration);
		}

		if (collision.collider == SendSignalOnThisInpact)
		{
			LogicHandler.SendSignalToLogicHandler(SendSignalLogicHandlerID, SignalToSend);
		}

		DisableBomb();
	}

	/// <summary>
	/// Runs until DisableBomb stops it.
	/// </summary>
	IEnumerator RepositionTrailParticle()
	{
		while (true)
		{
			if (SpawnedTrail != null)
				SpawnedTrail.transform.position = gameObject.transform.position;

			yield return 0;
		}
	}
}
