/*
 * Runs a timing minigame in which the player turns a pointer to match a second value that drifts
 * on its own, over a randomly generated profile of raised plateaus. On entry,
 * GenerateNewSolutionDefinition scatters random bumps, merges overlapping ones into plateaus and
 * turns them into an AnimationCurve. CreateNewSolutionTexture then bakes that curve into a one-row
 * alpha texture for the device shader, and a coroutine eases the tiles in. While the minigame
 * runs, Update reads the pointer, moves both tile rows along the curve and steers the drifting
 * value toward random targets. Sync time rises while the two values are close and falls otherwise,
 * and the finished fraction drives the device and window materials. EnteringTransitionPhase_Phase
 * is shared by both coroutines and Update and scales how far tiles are displaced.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CH5_TimeSyncMinigame : Base_MG_ActionAnimator
{

    [Header("Pointer")]
    public ActionAnimatorTriggerMovableAngular PointerAngularAnimator;

    [Header("Materials")]
    [SerializeField]
    private Material TimeSyncDeviceMaterial;
    [SerializeField]
    private Material TimeSyncWindowMaterial;

    /// <summary>
    /// Seconds spent in sync, kept between zero and RequiredSyncTime by the
    /// SynchronisationSolutionTime setter.
    /// </summary>
    private float _synchronisationSolutionTime;


    /// <summary>
    /// Drifting phase in the zero-to-one range that the player has to match; it moves toward
    /// PC_Control_Target.
    /// </summary>
    private float PC_Control;
    private float UserDistanceToPC;

    // Block Entering
    private float EnteringTransitionPhase_ElapsedTime;
    /// <summary>
    /// Transition progress from 0 (tiles resting on their start markers) to 1 (tiles fully
    /// displaced by the curve).
    /// </summary>
    private float EnteringTransitionPhase_Phase;

    // Cashed unity shader properties identificators
    private int CashedSolutionTexProp;
    private int CashedSolutionDoneProp;
    private int CashedSolutionAccuracyProp;
    private int CashedUserControlProp;
    private int CashedColorProp;
    private int CashedExpProp;
    private int CashedOpacityProp;
    private int CashedIntensityProp;


    /// <summary>
    /// Fraction of RequiredSyncTime reached, from 0 to 1; it indexes the window gradient and
    /// curves.
    /// </summary>
    private float syncDonePhase;


    [Header("Tiles")]
    [Range(1f, 100f)]
    [SerializeField]
    private int NumberOfTiles = 48;
    [Range(0f, 0.3f)]
    [SerializeField]
    private float TileMaxHeight = 0.015f;
    [SerializeField]
    private List<GameObject> DeviceTilesPC = new List<GameObject>();
    [SerializeField]
    private List<GameObject> DeviceTilesStartingPositionPC = new List<GameObject>();
    [SerializeField]
    private List<GameObject> DeviceTilesUser = new List<GameObject>();
    [SerializeField]
    private List<GameObject> DeviceTilesStartingPositionUser = new List<GameObject>();

    [Header("Enter / Exit")]
    [Range(0f, 2.5f)]
    [SerializeField]
    private float EnterSyncMGDuration = 0.5f;
    [Range(0f, 2.5f)]
    [SerializeField]
    private float ExitSyncMGDuration = .5f;

    // Solution Settings
    [SerializeField]
    private int _solutionBumpsMin = 3;
    [SerializeField]
    private int _solutionBumpsMax = 7;
    [SerializeField]
    private float _bumpRangeMin = 0.1f;
    [SerializeField]
    private float _bumpRangeMax = 0.25f;
    [SerializeField]
    private float _bumpSteep = 0.01f;

    /// <summary>
    /// Height profile sampled at a phase from 0 to 1: the value is 1 inside plateaus and 0 between
    /// them, with ramps _bumpSteep wide.
    /// </summary>
    private AnimationCurve SolutionDefinition = AnimationCurve.Linear(0, 0, 1, 1);
    private List<float> Bumps = new List<float>();
    private List<float> BumpStart = new List<float>();
    private List<float> BumpEnd = new List<float>();
    private List<float> BumpClearStart = new List<float>();
    private List<float> BumpClearEnd = new List<float>();

    private List<Keyframe> CurveKeyFrames = new List<Keyframe>();

    [Header("Minigame Controll")]
    [Range(0.001f, 1f)]
    [SerializeField]
    private float PC_ControlSpeed = 0.05f;
    private float PC_Control_Target = 0.5f;
    [Range(0f, 1f)]
    [SerializeField]
    private float ProximityForSolution = 0.05f;
    [Range(0f, 10f)]
    [SerializeField]
    private float RequiredSyncTime = 3f;
    private float User_Control = 0.5f;
    /// <summary>
    /// Property used for minigame interface purpose.
    /// </summary>
    public int SolutionBumpsMin
    {
        get { return _solutionBumpsMin; }
        // Clamped to the range from 1 to the current maximum, so with a maximum of 7 a value of 10
        // becomes 7 and a value of 0 becomes 1.
        set { _solutionBumpsMin = Mathf.Max(1, Mathf.Min(value, _solutionBumpsMax)); }
    }

    /// <summary>
    /// Property used for minigame interface purpose.
    /// </summary>
    public int SolutionBumpsMax
    {
        get { return _solutionBumpsMax; }
        set { _solutionBumpsMax = Mathf.Max(_solutionBumpsMin, value); }
    }

    /// <summary>
    /// Property used for minigame interface purpose.
    /// </summary>
    public float BumpRangeMin
    {
        get { return _bumpRangeMin; }
        // Kept between 0.1 and the current maximum width; the serialized field itself is not
        // clamped when edited in the inspector.
        set { _bumpRangeMin = Mathf.Max(0.1f, Mathf.Min(value, _bumpRangeMax)); }
    }

    /// <summary>
    /// Property used for minigame interface purpose.
    /// </summary>
    public float BumpRangeMax
    {
        get { return _bumpRangeMax; }
        set { _bumpRangeMax = Mathf.Max(_bumpRangeMin, value); }
    }

    /// <summary>
    /// Property used for minigame interface purpose.
    /// </summary>
    public float BumpSteep
    {
        get { return _bumpSteep; }
        // Ramp width is capped at a quarter of the minimum bump width, so a minimum of 0.1 gives
        // at most 0.025 and ramps never exceed the narrowest bump.
        set { _bumpSteep = Mathf.Clamp(value, 0f, _bumpRangeMin / 4f); }
    }

    [Header("WindowInitIntensity")]
    [SerializeField]
    private float InitDeviceWindowIntenisty = 0.08f;

    [Header("Animation During MG NonNormalized")]
    [SerializeField]
    private Gradient Anim_MG_WindowColorGradient = new Gradient();
    [SerializeField]
    private AnimationCurve Anim_MG_ExpCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
    [SerializeField]
    private AnimationCurve Anim_MG_OpacityCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);


    public float SynchronisationSolutionTime
    {
        get { return _synchronisationSolutionTime; }
        private set
        {
            // Clamping means time in sync stops counting at RequiredSyncTime and time out of sync
            // never drains below zero.
            _synchronisationSolutionTime = Mathf.Clamp(value, 0, RequiredSyncTime);
        }
    }


    private int PixelsWidth = 512;

    public override void Awake()
    {
        // Caching the property IDs avoids string lookups on later calls; the materials are then
        // reset to the state for zero progress.
        base.Awake();

        // Cashed material properties
        CashedSolutionTexProp = Shader.PropertyToID("_SolutionTex");
        CashedSolutionDoneProp = Shader.PropertyToID("_SolutionDone");
        CashedSolutionAccuracyProp = Shader.PropertyToID("_SolutionAccuracy");
        CashedUserControlProp = Shader.PropertyToID("_UserControl");
        CashedIntensityProp = Shader.PropertyToID("_Intensity");
        CashedColorProp = Shader.PropertyToID("_Color");
        CashedExpProp = Shader.PropertyToID("_Exp");
        CashedOpacityProp = Shader.PropertyToID("_Opacity");
        // initialize materials
        TimeSyncDeviceMaterial.SetFloat(CashedSolutionAccuracyProp, 0f);
        TimeSyncDeviceMaterial.SetFloat(CashedSolutionDoneProp, 0f);
        TimeSyncWindowMaterial.SetFloat(CashedIntensityProp, InitDeviceWindowIntenisty);
        TimeSyncWindowMaterial.SetColor(CashedColorProp, Anim_MG_WindowColorGradient.Evaluate(0f));
        TimeSyncWindowMaterial.SetFloat(CashedExpProp, Anim_MG_ExpCurve.Evaluate(0f));
        TimeSyncWindowMaterial.SetFloat(CashedOpacityProp, Anim_MG_OpacityCurve.Evaluate(0f));
    }

    /// <summary>
    /// Phase for tile i is its position around the ring plus PC_Control, wrapped once: with 48
    /// tiles, i = 12 gives 0.25, and a control of 0.9 makes that 1.15, which wraps to 0.15.
    /// </summary>
    private float EvalPC(int i) // return value 0 - 1
    {
        float n = (float)(i % NumberOfTiles) / (float)NumberOfTiles;
        n += PC_Control;
        if (n >= 1)
        {
            n--;
        }
        return SolutionDefinition.Evaluate(n);
    }

    /// <summary>
    /// Same ring lookup as EvalPC, but shifted by the player's control value.
    /// </summary>
    private float EvalUser(int i) // return value 0 - 1
    {
        float n = (float)(i % NumberOfTiles) / (float)NumberOfTiles;
        n += User_Control;
        if (n >= 1)
        {
            n--;
        }
        return SolutionDefinition.Evaluate(n);
    }

    /// <summary>
    /// Each tile is lowered along its start marker's up axis by curve value times TileMaxHeight,
    /// scaled by the transition phase: a value of 1 with a height of 0.015 at phase 0.5 moves it
    /// 0.0075 down. The start-marker lists must hold at least as many entries as the tile lists.
    /// </summary>
    private void UpdatePCAndUserTiles()
    {
        for (int i = 0; i < DeviceTilesPC.Count; i++)
        {
            Vector3 start = DeviceTilesStartingPositionPC[i].transform.position;

            Vector3 targetPos = DeviceTilesStartingPositionPC[i].transform.position - DeviceTilesStartingPositionPC[i].transform.up * EvalPC(i) * TileMaxHeight;
            DeviceTilesPC[i].transform.position = Vector3.Lerp(start, targetPos, EnteringTransitionPhase_Phase);
        }

        for (int i = 0; i < DeviceTilesUser.Count; i++)
        {
            Vector3 start = DeviceTilesStartingPositionUser[i].transform.position;

            Vector3 targetPos = DeviceTilesStartingPositionUser[i].transform.position - DeviceTilesStartingPositionUser[i].transform.up * EvalUser(i) * TileMaxHeight;
            DeviceTilesUser[i].transform.position = Vector3.Lerp(start, targetPos, EnteringTransitionPhase_Phase);
        }
    }


    public override void Update()
    {
        base.Update();
        // The order matters: the pointer is read first, then tiles are placed, then the drifting
        // value moves, and only then is the distance measured.
        if (CurrentlyInMinigame)
        {
            Update_UserControl();
            UpdatePCAndUserTiles();

            // MoveTowards lands exactly on the target, so the distance check below then falls
            // under 0.005 and a new random target is picked.
            PC_Control = Mathf.MoveTowards(PC_Control, PC_Control_Target, PC_ControlSpeed * Time.deltaTime);

            float dist = Mathf.Abs(PC_Control - PC_Control_Target);
            if ( dist < 0.005f)
            {
                FindNextPCTarget();
            }

            // Distance is a plain difference with no wrap-around, so values of 0.98 and 0.02 count
            // as 0.96 apart.
            UserDistanceToPC = Mathf.Abs(User_Control - PC_Control);

            if (UserDistanceToPC <= ProximityForSolution)
            {
                // Accuracy falls off linearly inside the window: with ProximityForSolution 0.05, a
                // distance of 0.02 gives 1 - 0.4 = 0.6.
                SynchronisationSolutionTime += Time.deltaTime;

                if (TimeSyncDeviceMaterial != null)
                { 
                    TimeSyncDeviceMaterial.SetFloat("_SolutionAccuracy", 1 - Mathf.Clamp01(UserDistanceToPC / ProximityForSolution));
                }
            }
            else
            {
                SynchronisationSolutionTime -= Time.deltaTime;

                if (TimeSyncDeviceMaterial != null)
                {
                    TimeSyncDeviceMaterial.SetFloat("_SolutionAccuracy", 0);
                }
            }

            // With RequiredSyncTime 3 and 1.5 s in sync, the phase is 0.5; the same phase drives
            // the done indicator and the window colour, exponent and opacity.
            syncDonePhase = Mathf.Clamp01(SynchronisationSolutionTime / RequiredSyncTime);
            // Update Done indicator
            TimeSyncDeviceMaterial.SetFloat("_SolutionDone", syncDonePhase);

            // Update Window Animation
            TimeSyncWindowMaterial.SetColor(CashedColorProp, Anim_MG_WindowColorGradient.Evaluate(syncDonePhase));
            TimeSyncWindowMaterial.SetFloat(CashedExpProp, Anim_MG_ExpCurve.Evaluate(syncDonePhase));
            TimeSyncWindowMaterial.SetFloat(CashedOpacityProp, Anim_MG_OpacityCurve.Evaluate(syncDonePhase));


            // Runs after every material update so the final frame's progress is shown before the
            // base class checks IsMGFinished.
            CheckEndMG();
        }
    }

    protected override bool IsMGFinished()
    {
        // Because the setter clamps at RequiredSyncTime, reaching that value exactly counts as
        // finished.
        return SynchronisationSolutionTime >= RequiredSyncTime;
    }

    public override void MinigameEnter()
    {
        // The curve must exist before EnterSynchronisationPhase, because that method bakes it into
        // the texture.
        base.MinigameEnter();
        GenerateNewSolutionDefinition();
        EnterSynchronisationPhase();

    }

    public override void MinigameExit()
    {
        base.MinigameExit();
        LeaveSynchronisationPhase();
    }

    protected override void SendEndGameSignal()
    {
        base.SendEndGameSignal();
        // After the base signal, the device shader loses its solution texture and its accuracy and
        // done values return to zero.
        TimeSyncDeviceMaterial.SetTexture(CashedSolutionTexProp, null);
        TimeSyncDeviceMaterial.SetFloat(CashedSolutionAccuracyProp, 0f);
        TimeSyncDeviceMaterial.SetFloat(CashedSolutionDoneProp, 0f);
    }

    private void FindNextPCTarget()
    {
        // Any phase from 0 to 1 can be chosen, so the drifting value may sweep across most of the
        // ring.
        PC_Control_Target = UnityEngine.Random.Range(0f, 1f);
    }

    // Public Method for game generation
    public void GenerateNewSolutionDefinition()
    {
        Bumps.Clear();
        BumpStart.Clear();
        BumpEnd.Clear();


        // The integer overload excludes its maximum, so settings of 3 and 7 give 3 to 6 bumps;
        // equal settings give exactly that count.
        int rocksCount = Random.Range(SolutionBumpsMin, SolutionBumpsMax);
        for (int i = 0; i < rocksCount; i++)
        {
            // Centres lie in the 0-to-1 range and half-widths are added either way, so starts can
            // be negative and ends can go past 1.
            float SyncRock = Random.Range(0f, 1f);
            float halfBumpWidth = Random.Range(BumpRangeMin, BumpRangeMax) / 2f;
            Bumps.Add(SyncRock);
            BumpStart.Add(SyncRock - halfBumpWidth);
            BumpEnd.Add(SyncRock + halfBumpWidth);
        }

        // Starts and ends are sorted separately; for an interval union this still pairs the k-th
        // start with the k-th end correctly.
        BumpStart.Sort();
        BumpEnd.Sort();

        BumpClearStart.Clear();
        BumpClearEnd.Clear();

        bool clearBumpStarted = false;
        float clearBumpStart = 0f;
        // A plateau opens at the first unclaimed start and closes at BumpEnd[i] once the next
        // start does not overlap it. With starts 0.1, 0.2, 0.6 and ends 0.3, 0.4, 0.7, index 1
        // closes [0.1, 0.4] and the last index closes [0.6, 0.7].
        for (int i = 0; i < BumpStart.Count; i++) // merge bumps to big plateaus / clear areas
        {
            if (!clearBumpStarted)
            {
                clearBumpStart = BumpStart[i];
                clearBumpStarted = true;
            }
            if (i == BumpStart.Count - 1)
            {
                BumpClearStart.Add(clearBumpStart);
                BumpClearEnd.Add(BumpEnd[i]);
                clearBumpStarted = false;
                continue;
            }

            if (BumpStart[i + 1] >= BumpEnd[i])
            {
                BumpClearStart.Add(clearBumpStart);
                BumpClearEnd.Add(BumpEnd[i]);
                clearBumpStarted = false;
            }
        }

        CurveKeyFrames.Clear();

        // Each plateau becomes a ramp up, a flat top at 1 and a ramp down. With a ramp of 0.01 and
        // a plateau [0.1, 0.4], the keys are (0,0), (0.1,0), (0.11,1), (0.39,1) and (0.4,0).
        // Plateaus touching either edge are pinned to 0 and 1 so that no key falls outside the
        // range.
        for (int i = 0; i < BumpClearStart.Count; i++)
        {
            if(BumpClearStart[i] < _bumpSteep)
            {
                CurveKeyFrames.Add(new Keyframe(0f, 0f));
                CurveKeyFrames.Add(new Keyframe(_bumpSteep, 1f));
            }else
            {
                if (i == 0) CurveKeyFrames.Add(new Keyframe(0f, 0f));
                CurveKeyFrames.Add(new Keyframe(BumpClearStart[i], 0f));
                CurveKeyFrames.Add(new Keyframe(BumpClearStart[i] + _bumpSteep, 1f));
            }

            if (BumpClearEnd[i] > 1 - _bumpSteep)
            {
                CurveKeyFrames.Add(new Keyframe(1 - _bumpSteep, 1f));
                CurveKeyFrames.Add(new Keyframe(1f, 0f));
            }
            else
            {
                CurveKeyFrames.Add(new Keyframe(BumpClearEnd[i] - _bumpSteep, 1f));
                CurveKeyFrames.Add(new Keyframe(BumpClearEnd[i], 0f));
                if (i == BumpClearStart.Count - 1)
                {
                    CurveKeyFrames.Add(new Keyframe(1f, 0f));
                }
            }
        }
        // Builds animation curve definition from bump definition
        SolutionDefinition = new AnimationCurve(CurveKeyFrames.ToArray());

        // Starts the drifting value half a ring away from the player: a pointer phase of 0.2 gives
        // a user value of 0.8 and a PC_Control of 1.3, which wraps to 0.3.
        PC_Control = 1f - PointerAngularAnimator.CurrentPhase + 0.5f;
        if (PC_Control > 1f) PC_Control--;
    }
    // Clears definition texture array, hiding the tiles.
    private void ClearSolutionTexture()
    {
        Texture2D clearSolutionTexture = new Texture2D(1, 1, TextureFormat.Alpha8, false);
        clearSolutionTexture.SetPixel(0, 0, new Color(0f, 0f, 0f, 0f));
        clearSolutionTexture.Apply();

        if (TimeSyncDeviceMaterial != null)
        {
            TimeSyncDeviceMaterial.SetTexture(CashedSolutionTexProp, clearSolutionTexture);
        }
        
    }
    // Regenerates the definition texture array, this array is then sampled by the shader for each tile.
    private void CreateNewSolutionTexture()
    {
        // Point filtering and repeat wrapping let the shader read each tile's height as a hard
        // step that loops around the ring.
        Texture2D solutionTexture = new Texture2D(PixelsWidth, 1, TextureFormat.Alpha8, false);
        solutionTexture.wrapMode = TextureWrapMode.Repeat;
        solutionTexture.filterMode = FilterMode.Point;

        for (int i = 0; i < PixelsWidth; i++)
        {
            // Each pixel samples the curve half a tile earlier (1/48/2 ≈ 0.0104 with 48 tiles), so
            // that sampling lines up with tile centres.
            float solutionSolution = SolutionDefinition.Evaluate(((float)i / (float)PixelsWidth) - (1f / NumberOfTiles / 2f));
            solutionTexture.SetPixel(i, 0, new Color(0, 0, 0, solutionSolution));
        }

        float last = SolutionDefinition.Evaluate(1);
        solutionTexture.SetPixel(PixelsWidth, 0, new Color(0, 0, 0, last));
        solutionTexture.Apply();

        if (TimeSyncDeviceMaterial != null)
        {   
            TimeSyncDeviceMaterial.SetTexture(CashedSolutionTexProp, solutionTexture);
        }
    }

    // Animation before minigame start
    private void EnterSynchronisationPhase()
    {
        CreateNewSolutionTexture();

        // Progress resets on each entry, before the first Update measures distance.
        SynchronisationSolutionTime = 0;

        // Reading the pointer here means User_Control and the shader hold the current value before
        // the first frame.
        Update_UserControl();

        // The coroutines are started and stopped by name, so the names must match the method
        // names; if tiles are already fully out, no animation runs.
        if (EnteringTransitionPhase_Phase != 1)
        {
            StopCoroutine("AnimRoutineTransitionFromOneToZero");
            StartCoroutine("AnimRoutineTransitionFromZeroToOne");
        }
    }

    // Animation After minigame finish
    private void LeaveSynchronisationPhase()
    {
        StopCoroutine("AnimRoutineTransitionFromZeroToOne");
        StartCoroutine("AnimRoutineTransitionFromOneToZero");
    }

    private IEnumerator AnimRoutineTransitionFromZeroToOne()
    {
        // The phase lerps from wherever it is, so entering during an unfinished exit resumes
        // smoothly. From 0.4 with a duration of 0.5, after 0.25 s the phase is lerp(0.4, 1, 0.5) =
        // 0.7.
        float PhaseStart = EnteringTransitionPhase_Phase;
        EnteringTransitionPhase_ElapsedTime = 0f;
        EnteringTransitionPhase_Phase = PhaseStart;

        float SyncWindowOpacityStart = TimeSyncWindowMaterial.GetFloat(CashedOpacityProp);

        // A zero duration snaps the phase to 1 without changing window opacity, and avoids
        // dividing by zero.
        if (EnterSyncMGDuration == 0)
        {
            EnteringTransitionPhase_Phase = 1;
            yield break;
        }

        while (EnteringTransitionPhase_Phase < 1f)
        {
            yield return null;

            EnteringTransitionPhase_ElapsedTime += Time.deltaTime;

            // Only opacity changes here; Update moves the tiles and sets the window colour and
            // exponent while the minigame is active.
            EnteringTransitionPhase_Phase = Mathf.Lerp(PhaseStart, 1f, Mathf.Clamp01(EnteringTransitionPhase_ElapsedTime / EnterSyncMGDuration));

            // update entering minigame only operation (window opacity)
            TimeSyncWindowMaterial.SetFloat(
                CashedOpacityProp,
                Mathf.Lerp(
                    SyncWindowOpacityStart,
                    Anim_MG_OpacityCurve.Evaluate(syncDonePhase),
                    EnteringTransitionPhase_Phase
                    )
                );
        }

        EnteringTransitionPhase_Phase = 1f;
    }

    /// <summary>
    /// Mirror of the enter routine. It records the window's current values and fades them to rest:
    /// colour and exponent toward their zero-progress values, and opacity toward the curve's value
    /// at 1.
    /// </summary>
    IEnumerator AnimRoutineTransitionFromOneToZero()
    {
        float PhaseStart = EnteringTransitionPhase_Phase;
        EnteringTransitionPhase_ElapsedTime = 0f;
        EnteringTransitionPhase_Phase = PhaseStart;


        Color SyncWindowColorStart = TimeSyncWindowMaterial.GetColor(CashedColorProp);
        float SyncWindowExpStart = TimeSyncWindowMaterial.GetFloat(CashedExpProp);
        float SyncWindowOpacityStart = TimeSyncWindowMaterial.GetFloat(CashedOpacityProp);

        Color SyncWindowColorFinal = Anim_MG_WindowColorGradient.Evaluate(0f);
        float SyncWindowExpFinal = Anim_MG_ExpCurve.Evaluate(0f);
        float SyncWindowOpacityFinal = Anim_MG_OpacityCurve.Evaluate(1f);

        // A zero duration snaps the phase to 0 and leaves the tiles and window where they were.
        if (ExitSyncMGDuration == 0)
        {
            EnteringTransitionPhase_Phase = 0f;
            yield break;
        }

        while (EnteringTransitionPhase_Phase > 0f)
        {
            yield return null;

            EnteringTransitionPhase_ElapsedTime += Time.deltaTime;

            float ExitingPhase = Mathf.Clamp01(EnteringTransitionPhase_ElapsedTime / ExitSyncMGDuration);

            EnteringTransitionPhase_Phase = Mathf.Lerp(PhaseStart, 0f, ExitingPhase);

            // Update moves tiles only while CurrentlyInMinigame is true, so this routine moves
            // them itself on each step of the exit.
            UpdatePCAndUserTiles();

            TimeSyncWindowMaterial.SetColor(CashedColorProp, Color.Lerp(SyncWindowColorStart, SyncWindowColorFinal, ExitingPhase));
            TimeSyncWindowMaterial.SetFloat(CashedExpProp, Mathf.Lerp(SyncWindowExpStart, SyncWindowExpFinal, ExitingPhase));
            TimeSyncWindowMaterial.SetFloat(CashedOpacityProp, Mathf.Lerp(SyncWindowOpacityStart, SyncWindowOpacityFinal, ExitingPhase));

            
        }

        EnteringTransitionPhase_Phase = 0f;
    }

    private void Update_UserControl()
    {
        // The control is the mirror of the pointer phase: a phase of 0.25 gives a control of 0.75.
        User_Control = 1f - PointerAngularAnimator.CurrentPhase;
        if (TimeSyncDeviceMaterial != null)
        {
            TimeSyncDeviceMaterial.SetFloat(CashedUserControlProp, User_Control);
        }
    }
}
