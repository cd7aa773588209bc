/*
 * Runs an hourglass puzzle driven by a crank. When the crank fires, it reads where each slidable
 * object sits on its linear track and maps those phases to one of four slots; if every object
 * lands in a slot, a turn starts. A turn rotates the hourglass frame for DurationRotation seconds
 * and flips hourGlassTop. It then runs parallel coroutines that move the push devices, turn the
 * iron switches, swing the barricade blocks and drive the gear lock toward a phase picked from the
 * correctly filled slots. The block and gear-lock coroutines each raise a finish flag, and
 * whichever ends second returns the blocks and re-enables input. The puzzle is solved once all
 * four slots hold the object whose finalPosition matches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turn state lives in the serialized lists and the isRunning, firstRunDone, hourGlassTop and
/// finish flags. Input is locked from deactivateRun until activateRun, so only one turn runs at a
/// time.
/// </summary>
public class CH5_HourGlassMiniGame : Base_MG_ActionAnimator
{
    #region EDITOR VALUES
    #region HourGlassEnum
    [System.Serializable]
    enum CH5_HourGlassActionObjectsPositions
    {
        LEFT,
        BEFORE_LEFT,
        BEFORE_RIGHT,
        RIGHT,
        NONE
    }
	#endregion
	#region InitialInfo
	[System.Serializable]
    class CH5_HourGlassMiniGameCorrectPhaseToObjectsPositions
    {
        public PhaseInfo phaseInfo;
        public CH5_HourGlassActionObjectsPositions actionObjectPosition;
    }

    [System.Serializable]
    class CH5_HourGlassMiniGameCorrectPositions
    {
        public ActionAnimatorTriggerMovableLinear animator;
        public List<CH5_HourGlassMiniGameCorrectPhaseToObjectsPositions> correctPhasesObjects = new List<CH5_HourGlassMiniGameCorrectPhaseToObjectsPositions>();
    }

    [System.Serializable]
    class CH5_HourGlassMiniGameActionObjectsInformations
    {
        [Header("Presypani duration + action objekt")]
        public ActionObject actionObject;
        public Collider collisionCollider;
        /// <summary>
        /// Seconds the sand runs for this hourglass. It divides the garble clip length to set the
        /// animator speed, and it bounds how long the push device and this slot's barricade move,
        /// so it must be nonzero.
        /// </summary>
        public float Duration;
        public CH5_HourGlassActionObjectsPositions finalPosition;
        public CH5_HourGlassActionObjectsPositions initPosition;

        [Header("Phase mezi cim jezdi lock")]
        public PhaseInfo mechA2LerpTo;
        /// <summary>
        /// Once the gear lock's phase passes this value while the object sits in its finalPosition,
        /// the barricade in that slot is frozen and snapped.
        /// </summary>
        public PhaseInfo shouldStayPhase;

        [HideInInspector]
        public CH5_HourGlassActionObjectsPositions lastPosition;

        [Header("Push on hourglasess + speed")]
        public GameObject pushTop;
        public GameObject pushBottom;

        [Header("SandAnimator")]
        public Animator sandAnimatorHourGlass;
        /// <summary>
        /// Local z units per second for the push device. Retracting uses three times this rate.
        /// </summary>
        public float speedPerSecond = 0.2f;
    }

    [System.Serializable]
    class CH5_HourGlassMiniMechBlockPositions
    {
        [Header("Barricade + speed")]
        public GameObject gameObjectMechBlock;
        public CH5_HourGlassActionObjectsPositions positionMechBlock;
        public float speedMovingPerPhase;
        [HideInInspector]
        public float lastPhase;
        [HideInInspector]
        public bool invertMove;
        [HideInInspector]
        public bool shouldStay;

        [Header("Lerp from + to and snap phase")]
        public GameObject lerpFrom;
        public GameObject lerpTo;
        public PhaseInfo snapTo;

        [Header("Iron switch")]
        public GameObject ironSwitch;
        public float rotationPerSecond;
        public bool invertRotation;
        /// <summary>
        /// Snap speed in phase units per second. snapToDeviation is the distance at which
        /// snapToObject stops and sets the exact phase.
        /// </summary>
        public float snapToSpeed = 0.4f;
        public float snapToDeviation = 0.001f;
    }

    [System.Serializable]
    class RotationObject
    {
        /// <summary>
        /// Awake captures initRotation, and endRotation is that rotation's Euler angles plus
        /// rotation. Each turn lerps between the two, alternating direction.
        /// </summary>
        public Transform transform;
        [HideInInspector]
        public Quaternion initRotation;
        [HideInInspector]
        public Quaternion endRotation;

        public Vector3 rotation = Vector3.zero;
    }

    [System.Serializable]
    class CH5_MechA2LockGearInfo
    {
        public GameObject movingObject;
		[HideInInspector]
		public float lastPhase;
		[HideInInspector]
		public bool invertMove;

        [Header("Moving Position")]
		public float speedPerPhase;
        public GameObject lerpFrom;
        public GameObject lerpTo;
        public PhaseInfo defaultPhase;

        [Header("Rotation")]
        public float AnglePerSecondOnlyWheel;
        public float AnglePerSecondwheelAndComponents;
		public bool invertRotation;
		public GameObject onlyWheel;
		public GameObject wheelAndComponents;
    }
	#endregion

	[Header("Animators")]
    [SerializeField] ActionAnimatorMultiLinearMultiActionObject multiLinearAnimator;
    [SerializeField] ActionAnimatorTriggerMovableAngular angularAnimatorCrank;

    [Header("CrankCollider")]
    [SerializeField] Collider crankCollider;

    [SerializeField] float DurationRotation;
    [SerializeField] AnimationClip garbleSandAnimClip;
    [SerializeField] AnimationClip rotateSandAnimClip;

    /// <summary>
    /// State names played on the sand animators. The Invert variants are used when hourGlassTop is
    /// false.
    /// </summary>
    static readonly string rotateSand = "SandGarbleRotate", rotateSandInvert = "SandGarbleRotateInvert";
    static readonly string garbleSand = "SandGarble", garbleSandInvert = "SandGarbleInvert";

    /// <summary>
    /// True from deactivateRun until activateRun. Crank triggers in that window only cancel input.
    /// </summary>
    bool isRunning;

    [Header("MechA2-LockGear Info")]
    [SerializeField] CH5_MechA2LockGearInfo mechA2LockGearInfo;

    /// <summary>
    /// finishMovingBlocks and finishMovingGearLock let whichever of the two coroutines ends last
    /// call finishMoving.
    /// </summary>
    bool finishMovingBlocks;
    bool finishMovingGearLock;
    /// <summary>
    /// The first accepted run skips retracting the push devices and switches, so retraction only
    /// follows a run that has moved them.
    /// </summary>
    bool firstRunDone;
    bool isShowingBBT;

    const string ROTATE_HOURGLASS = "hg_running_S";
    const string HIT_DESK = "hg_cogwheel_hit_S";

    [Header("CorrectPositions")]
    [SerializeField] List<CH5_HourGlassMiniGameCorrectPositions> correctPositions = new List<CH5_HourGlassMiniGameCorrectPositions>();
    [SerializeField] List<CH5_HourGlassMiniGameActionObjectsInformations> correctActionObjectsPositions = new List<CH5_HourGlassMiniGameActionObjectsInformations>();
    [SerializeField] List<CH5_HourGlassMiniMechBlockPositions> correctMechObjectPositions = new List<CH5_HourGlassMiniMechBlockPositions>();

    [Header("RotatingObjects")]
    [SerializeField] List<RotationObject> tranRotatingObjects = new List<RotationObject>();
    [SerializeField] AnimationCurve phaseCurveRotation = AnimationCurve.Linear(0, 0, 1, 1);
    /// <summary>
    /// Flips after every frame rotation. It picks the lerp direction, the animation variant and
    /// which push device moves.
    /// </summary>
    bool hourGlassTop = true;

    [Header("FinishInformations")]
    [SerializeField] float waitDuration = 3f;

    /// <summary>
    /// Rotations must be captured and lastPosition seeded before the crank can fire, so both happen
    /// right after subscribing.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        angularAnimatorCrank.ImmediateTriggerEvent += AngularAnimatorCrank_ImmediateTriggerEvent;
        initRotations();
        initPositionsActionObjects();
    }

    void initPositionsActionObjects()
    {
        for (int i = 0; i < correctActionObjectsPositions.Count; i++)
        {
            correctActionObjectsPositions[i].lastPosition = correctActionObjectsPositions[i].initPosition;
        }
    }

    void AngularAnimatorCrank_ImmediateTriggerEvent(ActionAnimatorTriggerBase animatorLinerar)
    {
        if (!isRunning)
        {
            // This call also writes lastPosition for each object it checks, even when it returns
            // false partway.
            if (checkCorrectRunCrankAndSetRightPositions())
            {
                // The coroutine runs synchronously up to its first yield, so deactivateRun locks
                // input before the rest of this handler runs. hourGlassTop is still the previous
                // turn's value here.
                StartCoroutine(startHourGlasses());
                SendMinigameCustomSignal("HourGlassMiniGameRunning");
                playAnimationsgRotateSand();
                if (firstRunDone)
                {
                    // Called before the flip with the current hourGlassTop, so it retracts the
                    // same device the last turn pushed down.
                    StartCoroutine(startMovingPushDevice(false, hourGlassTop));
                    StartCoroutine(startMovingIronSwitches(false));
                }
                else
                {
                    firstRunDone = true;
                }
            }
            else if (!isShowingBBT)
            {
                // The bad-run signal is suppressed while isShowingBBT is set.
                SendMinigameCustomSignal("HourGlassBadRun");
            }
        }
        // Runs on every trigger, accepted, rejected or ignored.
        InputActionManager.Instance.CancelCurrentAll();
    }

    /// <summary>
    /// Sets the flag that suppresses the bad-run signal.
    /// </summary>
    public void REFLNODE_enabledShowingBBT(bool enabled)
    {
        isShowingBBT = enabled;
    }

    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        base.InitActionAnimation(firstPointOnInputPlane, from);
    }

    public override void FinishingActionAnimation(ActionObject from)
    {
        base.FinishingActionAnimation(from);
    }

    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint, from);
    }

    /// <summary>
    /// The lerp direction swaps with hourGlassTop, so alternate turns swing the frame out and back.
    /// With a linear curve, a rawPhase of 0.5 gives the halfway rotation.
    /// </summary>
    void rotatesObject(float rawPhase)
    {
        for (int i = 0; i < tranRotatingObjects.Count; i++)
        {
            if (hourGlassTop)
            {
                tranRotatingObjects[i].transform.localRotation = Quaternion.Lerp(tranRotatingObjects[i].initRotation, tranRotatingObjects[i].endRotation, phaseCurveRotation.Evaluate(rawPhase));
            }
            else
            {
                tranRotatingObjects[i].transform.localRotation = Quaternion.Lerp(tranRotatingObjects[i].endRotation, tranRotatingObjects[i].initRotation, phaseCurveRotation.Evaluate(rawPhase));
            }
        }
    }

    #region CrankRotateWithObjects
    IEnumerator startHourGlasses()
    {
        deactivateRun();
        float ElapsedTime = 0;
        MonoSingleton<AudioManager>.Instance.PlayAudioSound(ROTATE_HOURGLASS);

        while (ElapsedTime < DurationRotation)
        {
            ElapsedTime += Time.deltaTime;
            // Clamping lands the last frame exactly on the end rotation. For example, with
            // DurationRotation 2 and ElapsedTime 2.03 the phase is 1.
            float rawPhase = Mathf.Clamp01(ElapsedTime / DurationRotation);

            rotatesObject(rawPhase);
            yield return new WaitForEndOfFrame();
        }

        // Flipped before the follow-up coroutines start, so they all see the new orientation.
        hourGlassTop = !hourGlassTop;

        playAnimationsgarbleSand();

        StartCoroutine(startMovingPushDevice(true, hourGlassTop));
        StartCoroutine(startMovingIronSwitches(true));
        StartCoroutine(startMovingMechs());
        // The target phase is computed now from the lastPosition values the crank check just set.
        StartCoroutine(startMovingMechA2Lock(getLerpPhaseByPositionsActionObjects()));
    }
    #endregion

    #region RotatingAndGarbleAnimations
    void playAnimationsgarbleSand()
    {
        for (int i = 0; i < correctActionObjectsPositions.Count; i++)
        {
            if (hourGlassTop)
            {
                // The speed stretches the clip over Duration seconds. For example, a 1.5 s clip
                // with Duration 6 gives speed 0.25.
                correctActionObjectsPositions[i].sandAnimatorHourGlass.speed = garbleSandAnimClip.length / correctActionObjectsPositions[i].Duration;
                correctActionObjectsPositions[i].sandAnimatorHourGlass.Play(garbleSand, 0, 0.0f);
            }
            else
            {
                correctActionObjectsPositions[i].sandAnimatorHourGlass.speed = garbleSandAnimClip.length / correctActionObjectsPositions[i].Duration;
                correctActionObjectsPositions[i].sandAnimatorHourGlass.Play(garbleSandInvert, 0, 0.0f);
            }
        }
    }

    void playAnimationsgRotateSand()
    {
        for (int i = 0; i < correctActionObjectsPositions.Count; i++)
        {
            if (hourGlassTop)
            {
                // Fits the rotate clip to the frame rotation time in the same way.
                correctActionObjectsPositions[i].sandAnimatorHourGlass.speed = rotateSandAnimClip.length / DurationRotation;
                correctActionObjectsPositions[i].sandAnimatorHourGlass.Play(rotateSand, 0, 0.0f);
            }
            else
            {
                correctActionObjectsPositions[i].sandAnimatorHourGlass.speed = rotateSandAnimClip.length / DurationRotation;
                correctActionObjectsPositions[i].sandAnimatorHourGlass.Play(rotateSandInvert, 0, 0.0f);
            }
        }
    }
    #endregion

    #region MovingMechBlocks
    /// <summary>
    /// Runs for the longest hourglass Duration. Each block moves only while its own slot's Duration
    /// exceeds the elapsed time. getDurationByPositon returns 0 for a slot with no object, so that
    /// block never moves, and a frozen block (shouldStay) is skipped.
    /// </summary>
    IEnumerator startMovingMechs()
    {
        float theLongestDuration = getLongestDuration();
        float ElapsedTime = 0;

        while (ElapsedTime < theLongestDuration)
        {
            ElapsedTime += Time.deltaTime;

            for (int i = 0; i < correctMechObjectPositions.Count; i++)
            {
                if (!correctMechObjectPositions[i].shouldStay)
                {
                    // Per-frame phase step. For example, speedMovingPerPhase 0.5 at 0.02 s per
                    // frame gives 0.01.
                    float rawPhaseMove = Time.deltaTime * correctMechObjectPositions[i].speedMovingPerPhase;
                    if (getDurationByPositon(correctMechObjectPositions[i].positionMechBlock) > ElapsedTime)
                    {
                        if (correctMechObjectPositions[i].invertMove)
                        {
                            correctMechObjectPositions[i].lastPhase -= rawPhaseMove;
                            // Reversal happens only after crossing the bound, so the phase can end
                            // up a little below 0 or above 1.
                            if (correctMechObjectPositions[i].lastPhase < 0)
                            {
                                correctMechObjectPositions[i].invertMove = false;
                            }
                        }
                        else
                        {
                            correctMechObjectPositions[i].lastPhase += rawPhaseMove;
                            if (correctMechObjectPositions[i].lastPhase > 1)
                            {
                                correctMechObjectPositions[i].invertMove = true;
                            }
                        }
                        correctMechObjectPositions[i].gameObjectMechBlock.transform.position = Vector3.Lerp(correctMechObjectPositions[i].lerpFrom.transform.position,
                                                                                        correctMechObjectPositions[i].lerpTo.transform.position, correctMechObjectPositions[i].lastPhase);
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }
        // If the gear lock already finished, this coroutine is the later one and starts the reset.
        finishMovingBlocks = true;

        if (finishMovingGearLock)
        {
            finishMoving();
        }
    }

    /// <summary>
    /// Pushes the active device down for its Duration after a turn. With movingDown false it
    /// retracts at triple speed for a third of the time, covering the same distance. For example,
    /// speed 0.2 and Duration 6 give 1.2 units down, and 0.6 × 2 s back. The hourGlassTop parameter
    /// hides the field.
    /// </summary>
    IEnumerator startMovingPushDevice(bool movingDown, bool hourGlassTop)
    {
        float theLongestDuration = getLongestDuration();
        float ElapsedTime = 0;
        if (!movingDown)
        {
            theLongestDuration /= 3;
        }

        while (ElapsedTime < theLongestDuration)
        {
            ElapsedTime += Time.deltaTime;
            for (int i = 0; i < correctActionObjectsPositions.Count; i++)
            {
                float rawPhaseMove = Time.deltaTime * correctActionObjectsPositions[i].speedPerSecond;
                float theDuration = correctActionObjectsPositions[i].Duration;
                if (!movingDown)
                {
                    rawPhaseMove *= 3;
                    theDuration /= 3;
                }
                if (theDuration > ElapsedTime)
                {
                    float moveTo;
                    if (movingDown)
                    {
                        // Which device moves and in which z direction depends on orientation and
                        // pass: the bottom device gains z going down, the top device loses z.
                        if (hourGlassTop)
                        {
                            moveTo = correctActionObjectsPositions[i].pushBottom.transform.localPosition.z + rawPhaseMove;
                        }
                        else
                        {
                            moveTo = correctActionObjectsPositions[i].pushTop.transform.localPosition.z - rawPhaseMove;
                        }
                    }
                    else
                    {
                        if (hourGlassTop)
                        {
                            moveTo = correctActionObjectsPositions[i].pushBottom.transform.localPosition.z - rawPhaseMove;
                        }
                        else
                        {
                            moveTo = correctActionObjectsPositions[i].pushTop.transform.localPosition.z + rawPhaseMove;
                        }
                    }

                    if (hourGlassTop)
                    {
                        correctActionObjectsPositions[i].pushBottom.transform.localPosition = new Vector3(correctActionObjectsPositions[i].pushBottom.transform.localPosition.x,
                                                                            correctActionObjectsPositions[i].pushBottom.transform.localPosition.y, moveTo);
                    }
                    else
                    {
                        correctActionObjectsPositions[i].pushTop.transform.localPosition = new Vector3(correctActionObjectsPositions[i].pushTop.transform.localPosition.x, 
                                                                        correctActionObjectsPositions[i].pushTop.transform.localPosition.y, moveTo);
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// movingDown rotates each switch by rotationPerSecond for its slot's Duration. Otherwise the
    /// loop time is the longest Duration divided by DurationRotation (T), and each switch stops
    /// after Duration/T at a T-times rate in the opposite direction, giving the same total angle.
    /// For example, longest 6 and DurationRotation 2 give T = 3, so a 6 s switch reverses in 2 s.
    /// </summary>
    IEnumerator startMovingIronSwitches(bool movingDown)
    {
        float theLongestDuration = getLongestDuration();
        float ElapsedTime = 0;
        theLongestDuration /= movingDown ? 1 : DurationRotation;

        while (ElapsedTime < theLongestDuration)
        {
            ElapsedTime += Time.deltaTime;

            for (int i = 0; i < correctMechObjectPositions.Count; i++)
            {
                if (getDurationByPositon(correctMechObjectPositions[i].positionMechBlock) / (movingDown? 1 : theLongestDuration) > ElapsedTime)
                {
                    float rotateTo;
                    float rawRotationPerFrame;
                    if (movingDown)
                    {
                        rawRotationPerFrame = Time.deltaTime * correctMechObjectPositions[i].rotationPerSecond;
                        rotateTo = correctMechObjectPositions[i].ironSwitch.transform.localRotation.eulerAngles.z + rawRotationPerFrame * 
                                   (correctMechObjectPositions[i].invertRotation ? -1 : 1);
                    }
                    else
                    {
                        rawRotationPerFrame = Time.deltaTime * correctMechObjectPositions[i].rotationPerSecond * theLongestDuration;
                        rotateTo = correctMechObjectPositions[i].ironSwitch.transform.localRotation.eulerAngles.z - rawRotationPerFrame *
                                   (correctMechObjectPositions[i].invertRotation ? -1 : 1);
                    }

                    // Rebuilds the rotation from Euler angles that are read back each frame,
                    // changing only z.
                    correctMechObjectPositions[i].ironSwitch.transform.localRotation = Quaternion.Euler(correctMechObjectPositions[i].ironSwitch.transform.localRotation.eulerAngles.x,
                                                                                                        correctMechObjectPositions[i].ironSwitch.transform.localRotation.eulerAngles.y, rotateTo);
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// After a one-second pause, it lowers every block with a positive lastPhase until none
    /// remains, then unlocks input. Frozen blocks return too, because only lastPhase is checked
    /// here.
    /// </summary>
    IEnumerator moveMechsToStartPosition()
    {
        float ElapsedTime = 0;
        bool isFinish = true;
        yield return new WaitForSeconds(1);

        while (isFinish)
        {
            ElapsedTime += Time.deltaTime;

            for (int i = 0; i < correctMechObjectPositions.Count; i++)
            {
                if (correctMechObjectPositions[i].lastPhase > 0)
                {
                    float rawPhaseMove = Time.deltaTime * correctMechObjectPositions[i].speedMovingPerPhase;
                    {
                        correctMechObjectPositions[i].lastPhase -= rawPhaseMove;
                        correctMechObjectPositions[i].gameObjectMechBlock.transform.position = Vector3.Lerp(correctMechObjectPositions[i].lerpFrom.transform.position,
                                                                                        correctMechObjectPositions[i].lerpTo.transform.position, correctMechObjectPositions[i].lastPhase);
                    }
                }
            }
            // Loops until checkStartPositionsOfMechObjects reports every phase at or below 0.
            isFinish = checkStartPositionsOfMechObjects() ? false : true;
            yield return new WaitForEndOfFrame();
        }
        activateRun();
    }

    /// <summary>
    /// True when no block has a positive lastPhase, including when the list is empty.
    /// </summary>
    bool checkStartPositionsOfMechObjects()
    {
        bool returnValue = true;
        for (int i = 0; i < correctMechObjectPositions.Count; i++)
        {
            if (correctMechObjectPositions[i].lastPhase > 0)
            {
                returnValue = false;
                break;
            }
        }
        return returnValue;
    }

    /// <summary>
    /// shouldStay is cleared first, so the next turn's swings can move the blocks again.
    /// </summary>
    private void finishMoving()
    {
        getBackShouldStay();
        StartCoroutine(moveMechsToStartPosition());
    }
    #endregion

    #region HelperFunction
    void deactivateRun()
    {
        crankCollider.enabled = false;
        isRunning = true;
        enabledColiders(false);
    }

    void enabledColiders(bool fEnabled)
    {
        for (int i = 0; i < correctActionObjectsPositions.Count; i++)
        {
            correctActionObjectsPositions[i].collisionCollider.enabled = fEnabled;
        }
    }

    /// <summary>
    /// Colliders stay disabled once the puzzle is solved. Flags and phases are reset in every case
    /// so the next turn starts from phase 0.
    /// </summary>
    void activateRun()
    {
        if (!checkFinishGame())
        {
            crankCollider.enabled = true;
            enabledColiders(true);
        }
        isRunning = false;
        finishMovingGearLock = false;
        finishMovingBlocks = false;
        clearAllLastPhases();
    }

    void clearAllLastPhases()
    {
        for (int i = 0; i < correctMechObjectPositions.Count; i++)
        {
            correctMechObjectPositions[i].lastPhase = 0;
        }
        // The gear lock also restarts at phase 0.
        mechA2LockGearInfo.lastPhase = 0;
    }

    void getBackShouldStay()
    {
        for (int i = 0; i < correctMechObjectPositions.Count; i++)
        {
            correctMechObjectPositions[i].shouldStay = false;
        }
    }

    /// <summary>
    /// Returns the Duration of the first object whose lastPosition is this slot, or 0 when no
    /// object is there.
    /// </summary>
    float getDurationByPositon(CH5_HourGlassActionObjectsPositions position)
    {
        float retutnValue = 0;
        for (int i = 0; i < correctActionObjectsPositions.Count; i++)
        {
            if (correctActionObjectsPositions[i].lastPosition == position)
            {
                retutnValue = correctActionObjectsPositions[i].Duration; 
                break;
            }
        }
        return retutnValue;
    }

    /// <summary>
    /// Uses the same first-match lookup, returning speedPerSecond or 0.
    /// </summary>
    float getSpeedPushByPosition(CH5_HourGlassActionObjectsPositions position)
    {
        float retutnValue = 0;
        for (int i = 0; i < correctActionObjectsPositions.Count; i++)
        {
            if (correctActionObjectsPositions[i].lastPosition == position)
            {
                retutnValue = correctActionObjectsPositions[i].speedPerSecond;
                break;
            }
        }
        return retutnValue;
    }

    /// <summary>
    /// Returns 0 for an empty list, which makes the moving loops exit at once.
    /// </summary>
    float getLongestDuration()
    {
        float longestDuration = 0;
        for (int i = 0; i < correctActionObjectsPositions.Count; i++)
        {
            if (correctActionObjectsPositions[i].Duration > longestDuration)
            {
                longestDuration = correctActionObjectsPositions[i].Duration;
            }
        }
        return longestDuration;
    }

    /// <summary>
    /// Only objects sitting at their finalPosition count. The result is the mechA2LerpTo of the
    /// rightmost object in an unbroken correct chain from LEFT. For example, with LEFT and
    /// BEFORE_LEFT correct, BEFORE_RIGHT wrong and RIGHT correct, leftPhase is returned. If LEFT is
    /// not correct, defaultPhase is used. When two objects share a final slot, the later one's
    /// phase wins.
    /// </summary>
    PhaseInfo getLerpPhaseByPositionsActionObjects()
    {
        PhaseInfo returnValue = null;
        bool most_Left = false;
        bool left = false;
        bool right = false;
        bool most_Right = false;

        PhaseInfo mostLeftPhase = null;
        PhaseInfo leftPhase = null;
        PhaseInfo rightPhase = null;
        PhaseInfo mostRightPhase = null;

        for (int i = 0; i < correctActionObjectsPositions.Count; i++)
        {
            switch (correctActionObjectsPositions[i].finalPosition)
            {
                case CH5_HourGlassActionObjectsPositions.LEFT:
					if (correctActionObjectsPositions[i].finalPosition == correctActionObjectsPositions[i].lastPosition)
					{
						most_Left = true;
						mostLeftPhase = correctActionObjectsPositions[i].mechA2LerpTo;
					}
                    break;
                case CH5_HourGlassActionObjectsPositions.BEFORE_LEFT:
					if (correctActionObjectsPositions[i].finalPosition == correctActionObjectsPositions[i].lastPosition)
					{
						left = true;
						leftPhase = correctActionObjectsPositions[i].mechA2LerpTo;
					}
					break;
                case CH5_HourGlassActionObjectsPositions.BEFORE_RIGHT:
					if (correctActionObjectsPositions[i].finalPosition == correctActionObjectsPositions[i].lastPosition)
					{
						right = true;
						rightPhase = correctActionObjectsPositions[i].mechA2LerpTo;
					}
					break;
                case CH5_HourGlassActionObjectsPositions.RIGHT:
					if (correctActionObjectsPositions[i].finalPosition == correctActionObjectsPositions[i].lastPosition)
					{
						most_Right = true;
						mostRightPhase = correctActionObjectsPositions[i].mechA2LerpTo;
					}
					break;
            }
        }

        if (most_Left && left && right && most_Right)
        {
            returnValue = mostRightPhase;
        }
        else if (most_Left && left && right)
        {
            returnValue = rightPhase;
        }
        else if (most_Left && left)
        {
            returnValue = leftPhase;
        }
        else if (most_Left)
        {
            returnValue = mostLeftPhase;
        }
        else
        {
            returnValue = mechA2LockGearInfo.defaultPhase;
        }
        return returnValue;
    }

    /// <summary>
    /// Moves the gear lock forward until it passes finishPhase, then back until below 0, and then
    /// ends. At the turnaround it calls CheckEndMG. If the puzzle is solved, it spins the wheels in
    /// place for waitDuration inside this coroutine before returning; otherwise it plays the hit
    /// sound.
    /// </summary>
    IEnumerator startMovingMechA2Lock(PhaseInfo finishPhase)
    {
        float ElapsedTime = 0;
        bool isFinish = true;

        while (isFinish)
        {
            ElapsedTime += Time.deltaTime;
            float rawPhaseMove = Time.deltaTime * mechA2LockGearInfo.speedPerPhase;

            if (mechA2LockGearInfo.invertMove)
            {
                mechA2LockGearInfo.lastPhase -= rawPhaseMove;
                if (mechA2LockGearInfo.lastPhase < 0)
                {
                    isFinish = false;
                    mechA2LockGearInfo.invertMove = false;
                    mechA2LockGearInfo.invertRotation = false;
                }
            }
            else
            {
                mechA2LockGearInfo.lastPhase += rawPhaseMove;
                // For example, speedPerPhase 0.5 and a finish phase of 0.6 take about 1.2 s out
                // and 1.2 s back.
                if (mechA2LockGearInfo.lastPhase > finishPhase.Phase)
                {
                    mechA2LockGearInfo.invertMove = true;
                    mechA2LockGearInfo.invertRotation = true;
                    CheckEndMG();

                    if (checkFinishGame())
                    {
                        float elapsedTimeFinish = 0;
                        while (waitDuration > elapsedTimeFinish)
                        {
                            elapsedTimeFinish += Time.deltaTime;

                            mechA2LockGearInfo.onlyWheel.transform.Rotate(Vector3.right, Time.deltaTime * mechA2LockGearInfo.AnglePerSecondOnlyWheel *
                                                                           (mechA2LockGearInfo.invertRotation ? -1 : 1), Space.Self);
                            mechA2LockGearInfo.wheelAndComponents.transform.Rotate(Vector3.right, Time.deltaTime * mechA2LockGearInfo.AnglePerSecondwheelAndComponents *
                                                                           (mechA2LockGearInfo.invertRotation ? -1 : 1), Space.Self);
                            yield return new WaitForEndOfFrame();
                        }
                    }
                    else
                    {
                        MonoSingleton<AudioManager>.Instance.PlayAudioSound(HIT_DESK);
                    }
                }
            }
            // Runs on both the forward and return trips, so barricades can freeze as the lock
            // passes their thresholds.
            checkShouldStayByPhase(mechA2LockGearInfo.lastPhase);

            mechA2LockGearInfo.movingObject.transform.position = Vector3.Lerp(mechA2LockGearInfo.lerpFrom.transform.position,
                                                                            mechA2LockGearInfo.lerpTo.transform.position, mechA2LockGearInfo.lastPhase);

            mechA2LockGearInfo.onlyWheel.transform.Rotate(Vector3.right, Time.deltaTime * mechA2LockGearInfo.AnglePerSecondOnlyWheel *
                                                                          (mechA2LockGearInfo.invertRotation ? -1 : 1), Space.Self);
            mechA2LockGearInfo.wheelAndComponents.transform.Rotate(Vector3.right, Time.deltaTime * mechA2LockGearInfo.AnglePerSecondwheelAndComponents *
                                                                          (mechA2LockGearInfo.invertRotation ? -1 : 1), Space.Self);

            yield return new WaitForEndOfFrame();
        }
        // If the blocks already finished, this coroutine is the later one and starts the reset.
        finishMovingGearLock = true;

        if (finishMovingBlocks)
        {
            finishMoving();
        }
    }

    /// <summary>
    /// For each object at its finalPosition whose shouldStayPhase the gear lock has passed, the
    /// barricade in that slot is frozen.
    /// </summary>
    void checkShouldStayByPhase(float checkPhase)
    {
        for (int i = 0; i < correctActionObjectsPositions.Count; i++)
        {
            if (checkPhase > correctActionObjectsPositions[i].shouldStayPhase.Phase && correctActionObjectsPositions[i].lastPosition == correctActionObjectsPositions[i].finalPosition)
            {
                setStayBarier(correctActionObjectsPositions[i].lastPosition);
            }
        }
    }

    /// <summary>
    /// The shouldStay guard starts at most one snap coroutine per block per turn, and it also makes
    /// startMovingMechs stop moving that block.
    /// </summary>
    void setStayBarier(CH5_HourGlassActionObjectsPositions position)
    {
        for (int i = 0; i < correctMechObjectPositions.Count; i++)
        {
            if (correctMechObjectPositions[i].positionMechBlock == position && !correctMechObjectPositions[i].shouldStay)
            {
                correctMechObjectPositions[i].shouldStay = true;
                StartCoroutine(snapToObject(correctMechObjectPositions[i]));
            }
        }
    }

    /// <summary>
    /// MoveTowards never overshoots the target. The loop stops within snapToDeviation and then
    /// places the block at the exact snap phase. For example, going from 0.8 to 0.5 at 0.4 per
    /// second takes about 0.75 s.
    /// </summary>
    IEnumerator snapToObject(CH5_HourGlassMiniMechBlockPositions mechBlock)
    {
        bool isFinish = true;

        while (isFinish)
        {
            mechBlock.lastPhase = Mathf.MoveTowards(mechBlock.lastPhase, mechBlock.snapTo.Phase, mechBlock.snapToSpeed * Time.deltaTime);
            mechBlock.gameObjectMechBlock.transform.position = Vector3.Lerp(mechBlock.lerpFrom.transform.position, mechBlock.lerpTo.transform.position, mechBlock.lastPhase);

            if (Mathf.Abs(mechBlock.lastPhase - mechBlock.snapTo.Phase) < mechBlock.snapToDeviation)
            {
                isFinish = false;
                mechBlock.gameObjectMechBlock.transform.position = Vector3.Lerp(mechBlock.lerpFrom.transform.position, mechBlock.lerpTo.transform.position, mechBlock.snapTo.Phase);
            }

            yield return new WaitForEndOfFrame();
        }
    }

    void initRotations()
    {
        for (int i = 0; i < tranRotatingObjects.Count; i++)
        {
            tranRotatingObjects[i].initRotation = tranRotatingObjects[i].transform.localRotation;
            // endRotation adds the configured offset to the current Euler angles. For example, (0,
            // 90, 0) plus (0, 0, 180) gives (0, 90, 180).
            tranRotatingObjects[i].endRotation = Quaternion.Euler(tranRotatingObjects[i].transform.localRotation.eulerAngles + tranRotatingObjects[i].rotation);
        }
    }

    /// <summary>
    /// Uses each tracked object's current line and phase. The first object outside every slot range
    /// returns false, which leaves the objects checked before it with updated lastPosition values.
    /// </summary>
    bool checkCorrectRunCrankAndSetRightPositions()
    {
        bool returnValue = true;

        for (int i = 0; i < multiLinearAnimator.mulLinearObjects.Count; i++)
        {
            CH5_HourGlassActionObjectsPositions position = isInCorrectPhaseAndAnimator(multiLinearAnimator.FindActionAnimatorInInGameListBytID(multiLinearAnimator.mulLinearObjects[i].LastLine), 
                                                                                       multiLinearAnimator.mulLinearObjects[i].LastPhase);
            if (position != CH5_HourGlassActionObjectsPositions.NONE)
            {
                setLastPositonActionObject(multiLinearAnimator.mulLinearObjects[i].actionObject, position);
            }
            else
            {
                returnValue = false;
                break;
            }
        }
        return returnValue;
    }

    /// <summary>
    /// The first object that Equals the argument gets the slot. If none matches, nothing changes.
    /// </summary>
    void setLastPositonActionObject(ActionObject actionObject, CH5_HourGlassActionObjectsPositions lastPosition)
    {
        for (int i = 0; i < correctActionObjectsPositions.Count; i++)
        {
            if (correctActionObjectsPositions[i].actionObject.Equals(actionObject))
            {
                correctActionObjectsPositions[i].lastPosition = lastPosition;
                break;
            }
        }
    }

    /// <summary>
    /// Returns the slot of the first range containing the phase on a matching animator. Returns
    /// NONE if the animator isn't listed or no range fits.
    /// </summary>
    CH5_HourGlassActionObjectsPositions isInCorrectPhaseAndAnimator(ActionAnimatorTriggerMovableLinear actionAnimator, float phase)
    {
        CH5_HourGlassActionObjectsPositions position = CH5_HourGlassActionObjectsPositions.NONE;
        for (int i = 0; i < correctPositions.Count; i++)
        {
            if (correctPositions[i].animator.Equals(actionAnimator))
            {
                for (int j = 0; j < correctPositions[i].correctPhasesObjects.Count; j++)
                {
                    if (PhaseInfo.IsInPhaseRange(phase, correctPositions[i].correctPhasesObjects[j].phaseInfo))
                    {
                        position = correctPositions[i].correctPhasesObjects[j].actionObjectPosition;
                        return position;
                    }
                }
            }
        }
        return position;
    }

    /// <summary>
    /// True only when each of the four slots has an object whose finalPosition is that slot and
    /// whose lastPosition equals it. Fewer than four such objects gives false.
    /// </summary>
    bool checkFinishGame()
    {
        bool finish = false;

        bool mostLeft = false;
        bool left = false;
        bool right = false;
        bool mostRight = false;

        for (int i = 0; i < correctActionObjectsPositions.Count; i++)
        {
			if (correctActionObjectsPositions[i].finalPosition == CH5_HourGlassActionObjectsPositions.LEFT && correctActionObjectsPositions[i].finalPosition == correctActionObjectsPositions[i].lastPosition)
			{
				mostLeft = true;
			}
			else if (correctActionObjectsPositions[i].finalPosition == CH5_HourGlassActionObjectsPositions.BEFORE_LEFT && correctActionObjectsPositions[i].finalPosition == correctActionObjectsPositions[i].lastPosition)
			{
				left = true;
			}
			else if (correctActionObjectsPositions[i].finalPosition == CH5_HourGlassActionObjectsPositions.BEFORE_RIGHT && correctActionObjectsPositions[i].finalPosition == correctActionObjectsPositions[i].lastPosition)
			{
				right = true;
			}
			else if (correctActionObjectsPositions[i].finalPosition == CH5_HourGlassActionObjectsPositions.RIGHT && correctActionObjectsPositions[i].finalPosition == correctActionObjectsPositions[i].lastPosition)
			{
				mostRight = true;
			}
        }
        if (mostLeft && left && right && mostRight)
        {
            finish = true;
        }
        return finish;
    }

    void resetMiniGame()
    {
        Logging.Log("TODO, jeste nevim co vse se bude vracet, nezapomenout ze mam init position na action objektech ulozenou uz", LoggingTagsEnum.DEBUG, LoggingPriorityEnum.DEBUG, LoggingColorsEnum.DEFAULT);
    }

    /// <summary>
    /// Reports completion with the same four-slot check.
    /// </summary>
    protected override bool IsMGFinished()
    {
        return checkFinishGame();
    }
    #endregion
}
#endregion
