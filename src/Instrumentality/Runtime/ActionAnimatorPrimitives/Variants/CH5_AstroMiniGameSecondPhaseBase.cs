/*
 * Drives several independent selector discs from one crank, each with its own curve, duration,
 * angles and target snap phase. The crank handler is subscribed only by REFLNODE_turnOnEvents. A
 * trigger, or REFLNODE_shuffleMiniGame, calls activateRun and then starts one rotation coroutine
 * per selector, all running at the same time. runningMovements counts the live coroutines; only
 * the last one to finish restores snaps, stage transitions and colliders and requests the end
 * check. The solved flag is taken in activateRun from whether every disc is already inside its
 * snap phase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CH5_AstroMiniGameSecondPhaseBase : Base_MG_ActionAnimator {
	
	#region fields

	[SerializeField]
	private ActionAnimatorTriggerMovableAngular angularAnimatorCrank;

	private bool miniGameRunning = false;
	private bool gameIsFinished = false;
	/// <summary>
	/// Incremented once for each started coroutine and decremented as each one finishes; reaching
	/// zero marks the end of the whole run.
	/// </summary>
	private int runningMovements = 0;

	[Header("Main Selectors")]
	[SerializeField]
	private List<CH5_AstroSelector> selectorsList = new List<CH5_AstroSelector>();

	[Header("Colliders")]
	[SerializeField]
	private List<Collider> collidersList = new List<Collider>();
	#endregion

	#region Minigame solve stuff

	protected override bool IsMGFinished ()
	{
		var finishGame = false;
		if (gameIsFinished){
			finishGame = true;
		}
		return  finishGame;
	}

	/// <summary>
	/// True only if every selector's disc is within its own snapPhase; an empty list counts as
	/// solved.
	/// </summary>
	private bool checkFinishMiniGame(){
		var isFinishedGame = true;
		for (int i = 0; i < selectorsList.Count; i++) {
			if (!PhaseInfo.IsInPhaseRange (selectorsList [i].angularAnimatorDisc.CurrentPhase, selectorsList [i].snapPhase)) {
				isFinishedGame = false;
				break;
			}
		}
		return isFinishedGame;
	}
	#endregion

	#region events

	public override void Awake ()
	{
		base.Awake ();
	}


	/// <summary>
	/// Ignored while a run is active or after a solved run, since miniGameRunning then stays true.
	/// </summary>
	void AngularAnimatorCrank_ImmediateTriggerEvent (ActionAnimatorTriggerBase animatorLinerar)
	{
		if (!miniGameRunning) {
			//Inicialize Minigame
			activateRun ();

			//play all artifiacts minigame
			for(int i = 0; i < selectorsList.Count; i++){
				// The counter is raised before each start because a coroutine runs up to its first
				// yield inside StartCoroutine; one with a DurationMovement of 0 or less finishes
				// there and decrements at once.
				runningMovements++;
				StartCoroutine(moveActionObjectByAngle(selectorsList[i].DurationMovement, selectorsList[i].phaseCurveRotation, selectorsList[i].angularAnimatorDisc, selectorsList[i].RotationDefaultAngle));
			}
		}
	}
	#endregion

	#region Functionality

	/// <summary>
	/// For each disc, adds startingAngleAnimator directly and sets the starting phase to
	/// |startingAngleAnimator / EndAngle|, for example 270 / 360 = 0.75.
	/// </summary>
	public void REFLNODE_loadMiniGameState(){
		for(int i = 0; i < selectorsList.Count; i++){
			selectorsList [i].angularAnimatorDisc.AddAngleToCurrentDeltaEvent (selectorsList[i].startingAngleAnimator);
			var initPhase = Mathf.Abs (selectorsList[i].startingAngleAnimator / selectorsList[i].angularAnimatorDisc.EndAngle);
			selectorsList [i].angularAnimatorDisc.InitPhase = initPhase;
			selectorsList [i].angularAnimatorDisc.SpecialInit ();
		}
	}

	/// <summary>
	/// Animated shuffle of all discs at once, reusing the same counter and end-of-run path as the
	/// crank.
	/// </summary>
	public void REFLNODE_shuffleMiniGame(){
		activateRun ();
		for (int i = 0; i < selectorsList.Count; i++) {
			runningMovements++;
			StartCoroutine (moveActionObjectByAngle (selectorsList [i].DurationMovement, selectorsList [i].phaseCurveRotation, selectorsList [i].angularAnimatorDisc, selectorsList [i].startingAngleToShuffle));
		}
	}

	public void REFLNODE_addInstantShuffle(){
		for (int i = 0; i < selectorsList.Count; i++) {
			var shuffleAngle = 0f;
			// Full turns are removed only when the ratio exceeds 1: 547 gives 187 and 720 gives 0,
			// but exactly 360 stays 360 and negative angles are left as they are.
			if (selectorsList [i].startingAngleToShuffle / 360 > 1) {
				var integerCoeficient = (int)(selectorsList [i].startingAngleToShuffle / 360);
				shuffleAngle = selectorsList [i].startingAngleToShuffle - (360 * integerCoeficient);	
			} else {
				shuffleAngle = selectorsList [i].startingAngleToShuffle;
			}
			selectorsList [i].angularAnimatorDisc.AddAngleToCurrentDeltaEvent (shuffleAngle);
			// The starting phase comes from the disc's resulting CurrentAngle, not from the
			// shuffle angle alone.
			var initPhase = Mathf.Abs (selectorsList[i].angularAnimatorDisc.CurrentAngle / selectorsList[i].angularAnimatorDisc.EndAngle);
			selectorsList [i].angularAnimatorDisc.InitPhase = initPhase;
			selectorsList [i].angularAnimatorDisc.SpecialInit ();
		}
	}

	public void REFLNODE_turnOnEvents(){
		angularAnimatorCrank.ImmediateTriggerEvent += AngularAnimatorCrank_ImmediateTriggerEvent;
	}

	/// <summary>
	/// Same per-frame delta easing as a single-disc spin, but with the selector's own duration,
	/// curve and disc, so several can run side by side.
	/// </summary>
	private IEnumerator moveActionObjectByAngle(float  DurationMovement, AnimationCurve phaseCurveRotation, ActionAnimatorTriggerMovableAngular angularAnimatorSelector, float angle){
		
		//	compute rotation data

		float initRotation = angularAnimatorSelector.CurrentAngle;
		float endRotation = angularAnimatorSelector.CurrentAngle + angle;
		//	create couritine
		float ElapsedTime = 0;
		var lastMovement = initRotation;
		float currentMovement = 0;

		while (ElapsedTime < DurationMovement) {
			ElapsedTime += Time.deltaTime;
			var rawPhase = Mathf.Clamp01 (ElapsedTime / DurationMovement);

			currentMovement = Mathf.Lerp (initRotation, endRotation, phaseCurveRotation.Evaluate (rawPhase));
			angularAnimatorSelector.AddAngleToCurrentDeltaEvent(currentMovement-lastMovement);
			lastMovement = currentMovement;

			yield return new WaitForEndOfFrame ();
		}
		// Only the last coroutine to finish restores state and runs the end check.
		runningMovements--;
		if (runningMovements == 0) {
			deactivateRun();
			CheckEndMG ();
		}
	}
		

	/// <summary>
	/// Blocks stage transitions, cancels input, strips snapping and speed from every disc and hides
	/// colliders, then records whether the discs were already solved.
	/// </summary>
	private void activateRun(){
		//StageManager STOP
		MonoSingleton<StageManager>.Instance.CanTransitionStage = false;

		//AnimatorSpeed STOP
		MonoSingleton<InputActionManager>.Instance.CancelCurrentAll();

		for (int i = 0; i < selectorsList.Count; i++) {
			selectorsList [i].angularAnimatorDisc.Snapping = false;
			selectorsList [i].angularAnimatorDisc.Snaps.Clear ();
			selectorsList [i].angularAnimatorDisc.SetSpeedAndDirection (0, 0);
		}

		miniGameRunning = true;
		//Dactivate colliders
		enabledColiders (false);

		gameIsFinished = checkFinishMiniGame();
	}
	/// <summary>
	/// Every disc gets its snapPhase back as a snap target, and colliders return only if the puzzle
	/// is unsolved.
	/// </summary>
	private void deactivateRun(){
		//StageManager START
		MonoSingleton<StageManager>.Instance.CanTransitionStage = true;

		for (int i = 0; i < selectorsList.Count; i++) {
			//AnimatorSpeed START
			selectorsList [i].angularAnimatorDisc.Snaps.Add (selectorsList [i].snapPhase);
		}

		//Activate colliders
		if (!gameIsFinished) {
			miniGameRunning = false;
			enabledColiders (true);
		}
	}

	private void enabledColiders(bool fEnabled){
		for (int i = 0; i < collidersList.Count; i++) {
			collidersList [i].enabled = fEnabled;
		}
	}
		

	#endregion

	#region helper class
	/// <summary>
	/// snapPhase is both the solved range and the snap target restored after each run.
	/// </summary>
	[System.Serializable]
	private class CH5_AstroSelector{
		[Header("AngularAnimatorSelector")]
		public ActionAnimatorTriggerMovableAngular angularAnimatorDisc;
		[Header("Snap info")]
		public PhaseInfo snapPhase;
		[Header("Couritine info")]
		public AnimationCurve phaseCurveRotation = AnimationCurve.Linear (0, 0, 1, 1);
		public float DurationMovement = 3f;
		[Header("Rotations info")]
		public float RotationDefaultAngle = 270;
		public float startingAngleToShuffle = 270f;
		public float startingAngleAnimator = 270;
	}

	#endregion
}
