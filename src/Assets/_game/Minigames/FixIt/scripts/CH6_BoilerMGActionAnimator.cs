/*
 * Runs a boiler minigame in which turning a pump fills a list of gas tubes, and an igniter on each
 * tube can light it once its fill reaches IgniterZoneMin. Pump movement events go through
 * DeltaFukSimple, which spreads gas over the tubes that are not yet full. Update then scrubs each
 * tube's pumping animation, pressure needle, pipe speed, pipe heat tint and gate ring speed from
 * the shared fill and burning state. Lighting tubes in CorrectSequenceNumber order advances
 * CurrentSequence toward FinishedSequenceNumber. Lighting one out of order starts a coroutine that
 * cools every burning tube and resets the sequence to zero. Awake must run first, because it
 * hashes the animator states, caches the fire clip delay and subscribes the pump and igniter
 * events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class CH6_BoilerMGActionAnimator : Base_MG_ActionAnimator
{
	[System.Serializable]
	public class GasTube
	{
		public Animator GasTubeAnimator;

		[System.NonSerialized] public float CurrentState;
		public int CorrectSequenceNumber;
		public ActionObject IgniterActionObject;
		public ActionAnimatorTriggerMovableAngular IgniterAnimator;

		[System.NonSerialized] public bool GasBurning;

		public Animator PipeAnimator;
		public Animator PipeBlastA;
		public Animator PipeBlastB;
		public float PipeHotness;

		public Renderer pipeHotPartMotor;
		public Renderer pipeHotPartMotorShield;
		public Renderer pipeHotPartA;
		public Renderer pipeHotPartB;
		public Renderer igniterPipe;

		public bool IgniterBroken;

		public ParticleSystem ParticleMotor1;
		public ParticleSystem ParticleMotor2;
		public ParticleSystem ParticleMotor3;

		[Space]
		public ParticleSystem IgniterSparks;

		public string CustomSignalOnCorrectSequence = string.Empty;

		/// <summary>
		/// Adds gas, clamps the fill at 1 and returns the overflow so the caller can hand it to
		/// other tubes; for example 0.9 plus 0.3 leaves the tube at 1 and returns 0.2.
		/// </summary>
		public float AddGass(float value)
		{
			CurrentState += value;
			float spill = 0;
			if (CurrentState > 1)
			{
				spill = CurrentState - 1f;
				CurrentState = 1;
			}

			return spill;
		}
	}

	int GasTubePumpingAnimatorStateParam;

	public string GasTubePumpingAnimatorState = "GasPumping";
	public List<GasTube> GasTubes = new List<GasTube>();

	public ActionObject PumpActionObject;
	public ActionAnimatorTriggerMovableAngular PumpAnimator;
	public BaseObserver PumpObserver;

	/// <summary>
	/// Turning the pump by CelyJedenFukVAngle degrees adds CelyJedenFukVNorm of gas, shared among
	/// the tubes.
	/// </summary>
	[Range(1, 90)] public float CelyJedenFukVAngle = 45;
	public float CelyJedenFukVNorm = 1;

	public GameObject PressureNeedleObject;
	public Vector3 PressureNeedleLowest;
	public Vector3 PressureNeedleHigest;

	public string InitCustomSignal = "BoilerInit";

	int GasTubeFireAnimatorStateParam;

	public string GasTubeFireAnimatorState = "GasFire";
	/// <summary>
	/// Fill level from which a tube counts as ready to ignite and starts filling itself while
	/// pressure is observed.
	/// </summary>
	public float IgniterZoneMin = 0.8333333f;
	public float AutoFillSpeed = 0.05f;
	public AnimationClip GasFireAnimClip;

	int GasTubeCooldownAnimatorStateParam;

	public int FinishedSequenceNumber = 5;
	public string GasTubeCooldownAnimatorState = "Cooldown";

	public float MaxPipeSpeed = 2;
	public AnimationCurve InactivePipesSpeedCurve = AnimationCurve.Linear(0, 0, 1, 1);

	public Animator GateRing;
	float CurrentGateRingSpeed;
	public float MaxGateRingSpeed = 5;
	public float GateRingAdjustSpeed = 0.5f;

	int PipeBlastDefStateParam;
	public string PipeBlastDefState = "Def";

	int PipeBlastFireUpStateParam;
	public string PipeBlastFireUpState = "FireUp";

	public string ResetPipesSignal = "resetPipes";

	public Color ColdPipeEmissionTint = Color.white;
	public Color HotPipeEmissionTint = Color.red;
	public float PipeHeatConductivity = 0.1f;

	int PipeEmissionParam;

	public List<ParticleSystem> FrictionParticles = new List<ParticleSystem>();

	public float FrictionParticleDelayMin = 1;
	public float FrictionParticleDelayMax = 10;

	public string SparkAudioItem = "boiler_spark_S";
	public string TubeIgniteAudioItem = "boiler_tube_ignite_S";
	public string GateSparksAudioItem = "random_spark_S";

	int CurrentSequence;
	bool PumpOperational;
	bool ObservePressure;
	/// <summary>
	/// Set in Awake to the length of GasFireAnimClip; coroutines wait on it so pipe blasts and
	/// cooldown start after the fire animation.
	/// </summary>
	WaitForSeconds FireClipDelay;
	float CurrentPressurePhase;
	bool InTubesCoolDown;

	WaitForSeconds ObservingOffDelay = new WaitForSeconds(2);

	public override void Awake()
	{
		base.Awake();

		PipeEmissionParam = Shader.PropertyToID("_EmissCol");

		PipeBlastDefStateParam = Animator.StringToHash(PipeBlastDefState);
		PipeBlastFireUpStateParam = Animator.StringToHash(PipeBlastFireUpState);

		// GasFireAnimClip must be assigned here, because its length is read once and cached.
		FireClipDelay = new WaitForSeconds(GasFireAnimClip.length);

		GasTubePumpingAnimatorStateParam = Animator.StringToHash(GasTubePumpingAnimatorState);
		GasTubeFireAnimatorStateParam = Animator.StringToHash(GasTubeFireAnimatorState);
		GasTubeCooldownAnimatorStateParam = Animator.StringToHash(GasTubeCooldownAnimatorState);

		PumpAnimator.AnimatorMovementDelta += PumpAnimator_AnimatorMovementDelta;
		PumpAnimator.AnimatorSnapEnd += PumpAnimator_AnimatorSnapEnd;

		for (int i = 0; i < GasTubes.Count; i++)
		{
			GasTubes[i].IgniterAnimator.ImmediateTriggerEvent += IgniterAnimator_ImmediateTriggerEvent;

			// Pipe blasts stay hidden until a tube has been lit in the right order, or until the
			// end-of-minigame visuals are shown.
			GasTubes[i].PipeBlastA.gameObject.SetActive(false);
			GasTubes[i].PipeBlastB.gameObject.SetActive(false);
		}
	}

	public override void Start()
	{
		base.Start();

		StartCoroutine("FrictionParticlesRoutine");
	}

	public void REFLNODE_InitPumpOperational(bool value)
	{
		PumpOperational = value;
	}

	/// <summary>
	/// Restarts the simulated pump stroke, so a second call begins a fresh stroke instead of
	/// running two at once.
	/// </summary>
	public void REFLNODE_VirtualPump()
	{
		StopCoroutine("VirtualPump");
		StartCoroutine("VirtualPump");
	}

	public void REFLNODE_SetIgniterBroken(int seqNumber, bool broken)
	{
		for (int i = 0; i < GasTubes.Count; i++)
		{
			if (GasTubes[i].CorrectSequenceNumber == seqNumber)
			{
				GasTubes[i].IgniterBroken = broken;
			}
		}
	}

	public void REFLNODE_ForceCoolDownBurningTubes()
	{
		ForceCoolDownBurningTubes();
	}

	/// <summary>
	/// Puts every tube straight into the full, burning state and snaps the gate ring and needle to
	/// maximum, skipping the gradual easing that Update applies.
	/// </summary>
	public void REFLNODE_ShowVisualyEndMinigame()
	{
		for (int i = 0; i < GasTubes.Count; i++)
		{
			GasTubes[i].CurrentState = 1;
			GasTubes[i].GasBurning = true;

			GasTubes[i].PipeBlastA.gameObject.SetActive(true);
			GasTubes[i].PipeBlastA.Play(PipeBlastFireUpStateParam, 0, 0);

			GasTubes[i].PipeBlastB.gameObject.SetActive(true);
			GasTubes[i].PipeBlastB.Play(PipeBlastFireUpStateParam, 0, 0);

			if (GasTubes[i].ParticleMotor1 != null) GasTubes[i].ParticleMotor1.Play();
			if (GasTubes[i].ParticleMotor2 != null) GasTubes[i].ParticleMotor2.Play();
			if (GasTubes[i].ParticleMotor3 != null) GasTubes[i].ParticleMotor3.Play();
		}

		CurrentGateRingSpeed = MaxGateRingSpeed;
		GateRing.speed = MaxGateRingSpeed;
		PressureNeedleObject.transform.localRotation = Quaternion.Euler(PressureNeedleHigest);
	}

	/// <summary>
	/// Pulls a full tube of the given sequence number back down to exactly IgniterZoneMin; lower
	/// fills are left as they are.
	/// </summary>
	public void REFLNODE_SetIgniterMinValueIfFull(int seqNumber)
	{
		for (int i = 0; i < GasTubes.Count; i++)
		{
			if (GasTubes[i].CorrectSequenceNumber == seqNumber)
			{
				if (GasTubes[i].CurrentState >= IgniterZoneMin)
					GasTubes[i].CurrentState = IgniterZoneMin;
			}
		}
	}

	/// <summary>
	/// Turns forward pump movement into gas and shares it equally among tubes that are not full;
	/// negative or zero movement adds nothing. If all the free space is no larger than the incoming
	/// gas, every tube is simply set full.
	/// </summary>
	void DeltaFukSimple(float movementDelta)
	{
		if (movementDelta <= 0)
			return;

		// With CelyJedenFukVAngle 45 and CelyJedenFukVNorm 1, a 9-degree move gives 0.2 gas.
		float gassPumpMove = (movementDelta * CelyJedenFukVNorm) / CelyJedenFukVAngle;

		float remainingVolume = 0;
		for (int i = 0; i < GasTubes.Count; i++)
		{
			remainingVolume += (1 - GasTubes[i].CurrentState);
		}

		if (remainingVolume > gassPumpMove)
		{
			bool repeatLoop = true;
			// Example: fills 0.95, 0.5 and 0.5 with 0.2 gas give 0.0667 each; the first tube
			// spills 0.0167, which is split again over the two tubes still not full. A full tube
			// still receives its share and returns it as spill, so the loop ends through the 0.001
			// threshold or when no tube is left unfilled.
			while (repeatLoop)
			{
				if (gassPumpMove < 0.001f) //not divideble
					break;

				int notFullPipes = NumberOfNotFullPipes();
				if (notFullPipes == 0)
					break;

				float amountPerPipe = gassPumpMove / notFullPipes;
				repeatLoop = false;
				for (int j = 0; j < GasTubes.Count; j++)
				{
					gassPumpMove -= amountPerPipe;
					float spillGass = GasTubes[j].AddGass(amountPerPipe);
					if (spillGass > 0)
					{
						gassPumpMove += spillGass;
						repeatLoop = true;
					}
				}
			}
		}
		else
		{
			for (int i = 0; i < GasTubes.Count; i++)
			{
				GasTubes[i].CurrentState = 1;
			}
		}
	}

	int NumberOfNotFullPipes()
	{
		int notFull = 0;
		for (int i = 0; i < GasTubes.Count; i++)
		{
			if (GasTubes[i].CurrentState < 1)
				notFull++;
		}

		return notFull;
	}

	private void PumpAnimator_AnimatorMovementDelta(float movementDelta)
	{
		if (!PumpOperational)
			return;

		DeltaFukSimple(movementDelta);
	}

	int NumberOfBurningTubes()
	{
		int cnt = 0;
		for (int i = 0; i < GasTubes.Count; i++)
		{
			if (GasTubes[i].GasBurning)
				cnt++;
		}

		return cnt;
	}

	public override void Update()
	{
		base.Update();

		// Fraction of burning tubes, for example 2 of 5 gives 0.4. It sets the speed of idle pipes
		// through InactivePipesSpeedCurve and the gate ring's target speed, 0.4 times
		// MaxGateRingSpeed.
		float burningTubes = (float)NumberOfBurningTubes() / GasTubes.Count;

		for (int i = 0; i < GasTubes.Count; i++)
		{
			if (GasTubes[i].GasBurning)
			{
				GasTubes[i].PipeAnimator.speed = MaxPipeSpeed;
				GasTubes[i].PipeHotness = Mathf.MoveTowards(GasTubes[i].PipeHotness, 1, PipeHeatConductivity * Time.deltaTime);
			}
			else
			{
				GasTubes[i].PipeAnimator.speed = InactivePipesSpeedCurve.Evaluate(burningTubes) * MaxPipeSpeed;
				GasTubes[i].PipeHotness = Mathf.MoveTowards(GasTubes[i].PipeHotness, 0, PipeHeatConductivity * Time.deltaTime);
			}

			// The tint is written only while hotness is strictly between 0 and 1, so once a pipe
			// is fully hot or cold its material keeps the last colour it was given. Reading
			// Renderer.material gives each renderer its own material instance.
			if (GasTubes[i].PipeHotness != 0 && GasTubes[i].PipeHotness != 1)
			{
				Color newColor = Color.Lerp(ColdPipeEmissionTint, HotPipeEmissionTint, GasTubes[i].PipeHotness);

				if (GasTubes[i].pipeHotPartMotor != null)
					GasTubes[i].pipeHotPartMotor.material.SetColor(PipeEmissionParam, newColor);

				if (GasTubes[i].pipeHotPartA != null)
					GasTubes[i].pipeHotPartA.material.SetColor(PipeEmissionParam, newColor);

				if (GasTubes[i].pipeHotPartB != null)
					GasTubes[i].pipeHotPartB.material.SetColor(PipeEmissionParam, newColor);

				if (GasTubes[i].pipeHotPartMotorShield != null)
					GasTubes[i].pipeHotPartMotorShield.material.SetColor(PipeEmissionParam, newColor);

				if (GasTubes[i].igniterPipe != null)
					GasTubes[i].igniterPipe.material.SetColor(PipeEmissionParam, newColor);
			}
		}

		// The gate ring eases toward its target at GateRingAdjustSpeed per second rather than
		// jumping to it.
		CurrentGateRingSpeed = Mathf.MoveTowards(CurrentGateRingSpeed, burningTubes * MaxGateRingSpeed, GateRingAdjustSpeed * Time.deltaTime);
		GateRing.speed = CurrentGateRingSpeed;

		if (!PumpOperational)
			return;

		int gasTubesCount = GasTubes.Count;
		// Pressure logic runs only while the pump works and pressure is observed, which continues
		// for two seconds after leaving the minigame.
		if (ObservePressure)
		{
			for (int i = 0; i < gasTubesCount; i++)
			{
				// Tubes at or above IgniterZoneMin fill themselves; with the defaults, going from
				// 0.8333 to 1 at 0.05 per second takes about 3.3 seconds.
				if (GasTubes[i].CurrentState >= IgniterZoneMin)
				{
					GasTubes[i].CurrentState += AutoFillSpeed * Time.deltaTime;
					if (GasTubes[i].CurrentState > 1)
					{
						GasTubes[i].CurrentState = 1;
					}
				}
			}

			RefreshPressure();
		}
	}

	/// <summary>
	/// Scrubs each unlit tube's pumping animation by its fill, and eases the pressure needle toward
	/// the average fill of all tubes at 0.5 per second.
	/// </summary>
	void RefreshPressure()
	{
		int gasTubesCount = GasTubes.Count;
		float masterPressureOverAllTubes = 0;

		for (int i = 0; i < gasTubesCount; i++)
		{
			masterPressureOverAllTubes += GasTubes[i].CurrentState;

			if (!GasTubes[i].GasBurning)
			{
				// A tube with a broken igniter is never shown past IgniterZoneMin, even though its
				// real fill can keep rising.
				if (GasTubes[i].IgniterBroken)
				{
					if (GasTubes[i].CurrentState >= IgniterZoneMin)
					{
						GasTubes[i].GasTubeAnimator.Play(GasTubePumpingAnimatorStateParam, 0, IgniterZoneMin);
					}
					else
					{
						GasTubes[i].GasTubeAnimator.Play(GasTubePumpingAnimatorStateParam, 0, GasTubes[i].CurrentState);
					}
				}
				else
				{
					GasTubes[i].GasTubeAnimator.Play(GasTubePumpingAnimatorStateParam, 0, GasTubes[i].CurrentState);
				}
			}
		}

		float finalPressurePhase = masterPressureOverAllTubes / gasTubesCount;

		CurrentPressurePhase = Mathf.MoveTowards(CurrentPressurePhase, finalPressurePhase, 0.5f * Time.deltaTime);

		PressureNeedleObject.transform.localRotation = Quaternion.Euler(Vector3.Lerp(PressureNeedleLowest, PressureNeedleHigest, CurrentPressurePhase));
	}

	public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
	{
		AnimatedActionObject = from;

		base.InitActionAnimation(firstPointOnInputPlane, from);
	}

	public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
	{
		base.UpdateActionAnimation(newInputPlanePoint, from);
	}

	public override void FinishingActionAnimation(ActionObject from)
	{
		AnimatedActionObject = null;

		base.FinishingActionAnimation(from);
	}

	/// <summary>
	/// Handles a press on any tube's igniter; the tube is found by matching the animator that
	/// raised the event. All current input is cancelled first.
	/// </summary>
	private void IgniterAnimator_ImmediateTriggerEvent(ActionAnimatorTriggerBase animatorLinerar)
	{
		GasTube myT = null;
		for (int i = 0; i < GasTubes.Count; i++)
		{
			if (GasTubes[i].IgniterAnimator == animatorLinerar)
			{
				myT = GasTubes[i];
				break;
			}
		}

		if (myT == null)
			return;

		InputActionManager.Instance.CancelCurrentAll();

		// Tubes that are already burning or below IgniterZoneMin only produce sparks. A broken
		// igniter never lights the tube or moves the sequence forward, but a correct sequence
		// number still sends the tube's custom signal.
		if (myT.CurrentState >= IgniterZoneMin)
		{
			if (!myT.GasBurning)
			{
				if (!myT.IgniterBroken)
				{
					MonoSingleton<AudioManager>.Instance.PlayAudioSound(TubeIgniteAudioItem);

					myT.GasBurning = true;
					myT.GasTubeAnimator.Play(GasTubeFireAnimatorStateParam, 0, 0);

					if (myT.ParticleMotor1 != null) myT.ParticleMotor1.Play();
					if (myT.ParticleMotor2 != null) myT.ParticleMotor2.Play();
					if (myT.ParticleMotor3 != null) myT.ParticleMotor3.Play();
				}

				if (CurrentSequence == myT.CorrectSequenceNumber)
				{
					SendMinigameCustomSignal(myT.CustomSignalOnCorrectSequence);
				}

				if (CurrentSequence == myT.CorrectSequenceNumber)
				{
					if (!myT.IgniterBroken)
					{
						CheckEndMG();

						StartCoroutine(FireInPipe(myT));

						CurrentSequence++;
					}
				}
				else
				{
					// Lighting an unbroken tube out of order cools all burning tubes and resets
					// the sequence, so the player has to start again.
					if (!myT.IgniterBroken)
					{
						ForceCoolDownBurningTubes();
					}
				}
			}
		}

		MonoSingleton<AudioManager>.Instance.PlayAudioSound(SparkAudioItem);
		if (myT.IgniterSparks != null) myT.IgniterSparks.Play();
	}

	/// <summary>
	/// CurrentSequence is reset to zero whether or not the cooldown coroutine starts, and it starts
	/// only when at least one tube is at or above IgniterZoneMin.
	/// </summary>
	void ForceCoolDownBurningTubes()
	{
		if (NumberOfReadyToIgniteTubes() > 0)
		{
			StartCoroutine("CoolDownBurningTubes");
		}

		CurrentSequence = 0;
	}

	int NumberOfReadyToIgniteTubes()
	{
		int cnt = 0;
		for (int i = 0; i < GasTubes.Count; i++)
		{
			if (GasTubes[i].CurrentState >= IgniterZoneMin)
				cnt++;
		}

		return cnt;
	}

	IEnumerator FireInPipe(GasTube GT)
	{
		yield return FireClipDelay;

		GT.PipeBlastA.gameObject.SetActive(true);
		GT.PipeBlastA.Play(PipeBlastFireUpStateParam, 0, 0);

		GT.PipeBlastB.gameObject.SetActive(true);
		GT.PipeBlastB.Play(PipeBlastFireUpStateParam, 0, 0);
	}

	/// <summary>
	/// Igniters are disabled for the whole cooldown. After the fire clip length, burning tubes play
	/// their cooldown and default blast states; after another 0.5 s they are emptied, unlit, and
	/// their particles and blasts are turned off.
	/// </summary>
	IEnumerator CoolDownBurningTubes()
	{
		InTubesCoolDown = true;

		DeActivateIgniterColliders();

		SendMinigameCustomSignal(ResetPipesSignal);

		yield return FireClipDelay;

		for (int i = 0; i < GasTubes.Count; i++)
		{
			if (GasTubes[i].GasBurning)
			{
				GasTubes[i].GasTubeAnimator.Play(GasTubeCooldownAnimatorStateParam, 0, 0);

				GasTubes[i].PipeBlastA.Play(PipeBlastDefStateParam, 0, 0);
				GasTubes[i].PipeBlastB.Play(PipeBlastDefStateParam, 0, 0);
			}
		}

		yield return new WaitForSeconds(0.5f);

		for (int i = 0; i < GasTubes.Count; i++)
		{
			if (GasTubes[i].GasBurning)
			{
				GasTubes[i].CurrentState = 0;
				GasTubes[i].GasBurning = false;

				if (GasTubes[i].ParticleMotor1 != null) GasTubes[i].ParticleMotor1.Stop();
				if (GasTubes[i].ParticleMotor2 != null) GasTubes[i].ParticleMotor2.Stop();
				if (GasTubes[i].ParticleMotor3 != null) GasTubes[i].ParticleMotor3.Stop();

				GasTubes[i].PipeBlastA.gameObject.SetActive(false);
				GasTubes[i].PipeBlastB.gameObject.SetActive(false);
			}
		}

		// The flag is cleared before reactivation because ActivateIgniterColliders does nothing
		// while a cooldown is in progress.
		InTubesCoolDown = false;

		ActivateIgniterColliders();
	}

	protected override bool IsMGFinished()
	{
		// Done when CurrentSequence equals FinishedSequenceNumber, five by default, meaning that
		// many tubes were lit in order.
		return (FinishedSequenceNumber == CurrentSequence);
	}

	public override void MinigameEnter()
	{
		base.MinigameEnter();

		SendMinigameCustomSignal(InitCustomSignal);

		PumpActionObject.ActionObjectCollider.enabled = true;

		PumpObserver.ObserverActive = true;
		// Stopping a pending delay keeps pressure observation on when the minigame is re-entered
		// within two seconds of leaving it.
		StopCoroutine("ObservingPressureOffDelay");
		ObservePressure = true;

		ActivateIgniterColliders();
	}

	public override void MinigameExit()
	{
		base.MinigameExit();

		PumpActionObject.ActionObjectCollider.enabled = false;

		// Pressure keeps being observed for two seconds after exit, so self-filling and the needle
		// settle before they stop.
		StartCoroutine("ObservingPressureOffDelay");

		DeActivateIgniterColliders();
	}

	/// <summary>
	/// Simulates one pump stroke at 25 degrees per second until CelyJedenFukVAngle is reached,
	/// which takes about 1.8 s for 45 degrees. It ignores PumpOperational, and it refreshes
	/// pressure itself because Update only does that while the pump works and pressure is observed.
	/// </summary>
	IEnumerator VirtualPump()
	{
		float virtualPumpingSpeedAngle = 25;
		float elapsedFuk = 0;
		while (elapsedFuk < CelyJedenFukVAngle)
		{
			float deltaFuk = virtualPumpingSpeedAngle * Time.deltaTime;
			elapsedFuk += deltaFuk;
			DeltaFukSimple(deltaFuk);
			RefreshPressure();

			yield return 0;
		}
	}

	IEnumerator ObservingPressureOffDelay()
	{
		yield return ObservingOffDelay;

		ObservePressure = false;
	}

	/// <summary>
	/// Runs for the object's lifetime. After each random wait between FrictionParticleDelayMin and
	/// FrictionParticleDelayMax seconds, it plays sparks and sound at one random friction emitter,
	/// but only while the gate ring is turning.
	/// </summary>
	IEnumerator FrictionParticlesRoutine()
	{
		while (true)
		{
			if (CurrentGateRingSpeed > 0)
			{
				int rand = Random.Range(0, FrictionParticles.Count);
				if (FrictionParticles[rand] != null)
				{
					FrictionParticles[rand].Play();
					MonoSingleton<AudioManager>.Instance.PlayAudioSound(GateSparksAudioItem, FrictionParticles[rand].transform.position, FrictionParticles[rand].transform);
				}
			}

			yield return new WaitForSeconds(Random.Range(FrictionParticleDelayMin, FrictionParticleDelayMax));
		}
	}

	/// <summary>
	/// Igniters become usable only inside the minigame and outside a cooldown.
	/// </summary>
	void ActivateIgniterColliders()
	{
		if (!CurrentlyInMinigame)
			return;

		if (InTubesCoolDown)
			return;

		for (int i = 0; i < GasTubes.Count; i++)
			GasTubes[i].IgniterActionObject.ActionObjectCollider.enabled = true;
	}

	void DeActivateIgniterColliders()
	{
		for (int i = 0; i < GasTubes.Count; i++)
			GasTubes[i].IgniterActionObject.ActionObjectCollider.enabled = false;
	}

	void PumpAnimator_AnimatorSnapEnd(ActionAnimatorTriggerMovableSimpleBase animatorLinerar, bool stoppedByUser)
	{
	}
}
