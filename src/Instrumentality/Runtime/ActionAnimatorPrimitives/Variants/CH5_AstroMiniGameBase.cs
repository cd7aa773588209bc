/*
 * Runs a crank-driven disc puzzle: turning the disc rotates a list of selector objects, each at
 * its own divided rate and direction. A crank trigger, or the REFLNODE shuffle, starts a coroutine
 * that spins the disc by a fixed angle over DurationMovement seconds. For that time stage
 * transitions are blocked, input is cancelled, snaps are cleared and the colliders are off. The
 * solved flag is taken from the disc phase in activateRun, before the spin, against two finish
 * ranges. After the spin the finish ranges come back as snaps, and if the puzzle is solved the
 * colliders stay off and further crank triggers are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CH5_AstroMiniGameBase : Base_MG_ActionAnimator {

	#region fields

	[Header("MiniGameProperties")]
	[SerializeField]
	private ActionAnimatorTriggerMovableAngular angularAnimatorDisc;
	[SerializeField]
	private PhaseInfo discFinishPI0;
	[SerializeField]
	private PhaseInfo discFinishPI1;
	[SerializeField]
	private ActionAnimatorTriggerMovableAngular angularAnimatorCrank;

	/// <summary>
	/// Stays true after a solved run, which permanently blocks new crank spins.
	/// </summary>
	private bool miniGameRunning = false;
	private bool gameIsFinished = false;

	[SerializeField]
	private float crankDownDefaultAngle = 270;

	[SerializeField]
	private float startingAngleToShuffle = 547f;

	/// <summary>
	/// Exposes the crank spin angle, default 270 degrees, to outside setters.
	/// </summary>
	public float REFLPROP_DefaultAngle { get { return crankDownDefaultAngle; } set { crankDownDefaultAngle = value; } }

	public float REFLPROP_StartingShuffleAngle { get { return startingAngleToShuffle; } set { startingAngleToShuffle = value; } }


	[SerializeField]
	private AnimationCurve phaseCurveRotation = AnimationCurve.Linear (0, 0, 1, 1);
	[SerializeField]
	private float DurationMovement = 3f;

	[Header("Main Selectors")]
	[SerializeField]
	private List<CH5_AstroSelector> selectorsList = new List<CH5_AstroSelector>();

	[Header("Colliders")]
	[SerializeField]
	private List<Collider> collidersList = new List<Collider>();
	#endregion


	/// <summary>
	/// Switches every listed collider on or off.
	/// </summary>
	private void enabledColiders(bool fEnabled){
		for (int i = 0; i < collidersList.Count; i++) {
			collidersList [i].enabled = fEnabled;
		}
	}

	#region Minigame solve stuff

	/// <summary>
	/// Reports the flag set in activateRun; once it is true, both handlers are unsubscribed, so the
	/// disc stops moving selectors and the crank stops starting spins.
	/// </summary>
	protected override bool IsMGFinished ()
	{
		var finishGame = false;
		if (gameIsFinished){
			finishGame = true;
			Logging.Log ("KONEC", LoggingTagsEnum.DEBUG);
			angularAnimatorDisc.AnimatorMovementDelta -= AngularAnimatorDisc_AnimatorMovementDelta;
			angularAnimatorCrank.ImmediateTriggerEvent -= AngularAnimatorCrank_ImmediateTriggerEvent;
		}
		return  finishGame;
	}

	private bool checkFinishMiniGame(){
		
		// Solved when the disc phase lies within either of the two finish ranges.
		var finishMiniSpos1 = PhaseInfo.IsInPhaseRange (angularAnimatorDisc.CurrentPhase, discFinishPI0);
		var finishMiniSpos2 = PhaseInfo.IsInPhaseRange (angularAnimatorDisc.CurrentPhase, discFinishPI1);
		
		if (finishMiniSpos1 || finishMiniSpos2) {
			return true;
		}
		return false;
	}
	#endregion

	#region events

	public override void Awake ()
	{
		base.Awake ();
		angularAnimatorDisc.AnimatorMovementDelta += AngularAnimatorDisc_AnimatorMovementDelta;
		angularAnimatorCrank.ImmediateTriggerEvent += AngularAnimatorCrank_ImmediateTriggerEvent;
	}

	/// <summary>
	/// The miniGameRunning guard keeps spins from overlapping while a coroutine is still turning
	/// the disc.
	/// </summary>
	void AngularAnimatorCrank_ImmediateTriggerEvent (ActionAnimatorTriggerBase animatorLinerar)
	{
		if (!miniGameRunning) {
			StartCoroutine (moveActionObjectByAngle (crankDownDefaultAngle, true));
		}

	}


	/// <summary>
	/// Each selector's z angle grows by delta divided by its rotationSpeedMultiple, negated when
	/// inverted: a delta of 9 with multiple 3 and invert set turns it by -3 degrees.
	/// </summary>
	void AngularAnimatorDisc_AnimatorMovementDelta (float movementDelta)
	{
		for (int i = 0; i < selectorsList.Count; i++) {
			selectorsList [i].selector.transform.localRotation = Quaternion.Euler (0, 0, selectorsList [i].selector.transform.localRotation.eulerAngles.z + (movementDelta / selectorsList [i].rotationSpeedMultiple)*(selectorsList[i].invertDirection?-1:1));
		}
	}
	#endregion

	#region Functionality

	/// <summary>
	/// activateRun runs first, so the solved flag reflects the disc phase before this spin, not
	/// after it.
	/// </summary>
	private IEnumerator moveActionObjectByAngle(float  angle,  bool checkEndMiniGame){
		//	STOP SPEED ANIMATOR and deactivate
		activateRun(checkEndMiniGame);

		//	compute rotation data
		float initRotation = angularAnimatorDisc.CurrentAngle;
		float endRotation = angularAnimatorDisc.CurrentAngle + angle;

		//	create couritine
		float ElapsedTime = 0;
		var lastMovement = initRotation;
		float currentMovement = 0;

		// Each frame sends the disc only the difference from the previous eased position. With
		// linear easing, 270 degrees over 3 s and 0.5 s frames, that is 45 degrees per frame, and
		// the steps add up to the full angle once the phase is clamped to 1.
		while (ElapsedTime < DurationMovement) {
			ElapsedTime += Time.deltaTime;
			var rawPhase = Mathf.Clamp01 (ElapsedTime / DurationMovement);

			currentMovement = Mathf.Lerp (initRotation, endRotation, phaseCurveRotation.Evaluate (rawPhase));
			angularAnimatorDisc.AddAngleToCurrentDeltaEvent(currentMovement-lastMovement);
			lastMovement = currentMovement;

			yield return new WaitForEndOfFrame ();
		}
		// Snaps and colliders are restored before the end check runs.
		deactivateRun();
		CheckEndMG ();
	}

	/// <summary>
	/// Turns the disc straight to the saved angle and sets the starting phase to |angle /
	/// EndAngle|. For example, 90 against an EndAngle of 360 gives 0.25, or 0.75 when counted from
	/// the end.
	/// </summary>
	public void REFLNODE_loadMiniGameState(float angle, bool fromTheEnd){
		angularAnimatorDisc.AddAngleToCurrentDeltaEvent (angle);
		var initPhase = Mathf.Abs (angle / angularAnimatorDisc.EndAngle);
		if (fromTheEnd) {
			initPhase = 1 - initPhase;
		}
		angularAnimatorDisc.InitPhase = initPhase;
		angularAnimatorDisc.SpecialInit ();
	}

	/// <summary>
	/// Animated shuffle by startingAngleToShuffle; with checkEndMiniGame false the solved flag
	/// keeps its previous value.
	/// </summary>
	public void REFLNODE_shuffleMiniGame(bool checkEndMiniGame){
		StartCoroutine (moveActionObjectByAngle (startingAngleToShuffle,checkEndMiniGame));
	}

	public void REFLNODE_turnOffEvents(){
		angularAnimatorDisc.AnimatorMovementDelta -= AngularAnimatorDisc_AnimatorMovementDelta;
		angularAnimatorCrank.ImmediateTriggerEvent -= AngularAnimatorCrank_ImmediateTriggerEvent;
	}


	/// <summary>
	/// Speed is zeroed and snapping is cleared, so during the spin the disc moves only by the
	/// coroutine's deltas.
	/// </summary>
	private void activateRun(bool checkEndMiniGame){
		//StageManager STOP
		MonoSingleton<StageManager>.Instance.CanTransitionStage = false;

		//AnimatorSpeed STOP
		MonoSingleton<InputActionManager>.Instance.CancelCurrentAll();
		angularAnimatorDisc.Snapping = false;
		angularAnimatorDisc.Snaps.Clear ();
		angularAnimatorDisc.SetSpeedAndDirection (0, 0);

		miniGameRunning = true;
		//Dactivate colliders
		enabledColiders (false);

		if (checkEndMiniGame) {
			gameIsFinished = checkFinishMiniGame();
		}
	}
	private void deactivateRun(){
		//StageManager START
		MonoSingleton<StageManager>.Instance.CanTransitionStage = true;

		//AnimatorSpeed START
		angularAnimatorDisc.Snaps.Add (discFinishPI0);
		angularAnimatorDisc.Snaps.Add (discFinishPI1);

		//Activate colliders
		if (!gameIsFinished) {
			miniGameRunning = false;
			enabledColiders (true);
		}
	}


	#endregion

	#region helper class
	/// <summary>
	/// A selector's rotationSpeedMultiple divides the disc delta, so 1 follows the disc and larger
	/// values turn it more slowly.
	/// </summary>
	[System.Serializable]
	private class CH5_AstroSelector{
		public GameObject selector;
		public int rotationSpeedMultiple;
		public bool invertDirection;
	}
	#endregion
}
