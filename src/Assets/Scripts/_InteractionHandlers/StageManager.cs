/*
 * Controls which stage is active and how the view moves between stages. Start caches every
 * StageControl in the scene and restores the saved links to previous stages. It then subscribes to
 * input, signals the logic handler on this object, and waits one frame before entering the saved
 * stage or the starting one. SetNewStage is the path for each change of stage. It checks
 * permission, resolves the transition data, starts the camera speed and light transitions, and
 * sends StageLeave to the old stage. It then sets the camera view, sends StageEnter to the new
 * stage, may save, and raises the callbacks. Update advances the light blend that StartTransition
 * prepared, and clicks outside UI zones are forwarded to the current stage's logic handler.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Zajistuje prechod mezi stage, drzi referenci na nejaktualnejsi stage, museji s nim komunikovat instance Stage vsech typu, pomoci abstraktniho
/// handleru InteractionHandler. Dale vsechny callbacky jdou skrze tento skript.
/// </summary>
[RequireComponent(typeof(GraphicalLogicHandler))]
[AddComponentMenu("drabeVik/Managers/StageManager")]
public class StageManager : MonoSingleton<StageManager>
{
    #region Callbacks

    /// <summary>
    /// Callback, ktery se vola okamzite po zmene pohledu, kterou iniciuje metoda SetNewStage.
    /// </summary>
    public event SimpleManagerDelegate AfterNewStageEnter;

    /// <summary>
    /// Callback, ktery se vola na konci metody SetNewState. Hned jak je to mozne.
    /// </summary>
    public event StageDelegate NewStageEnter;

    /// <summary>
    /// Hlaseni o zahajeni hry
    /// </summary>
    public event SimpleManagerDelegate LoadingFinishedEvent;

    #endregion

    #region StageAudio

    /// <summary>
    /// Names of the audio items for zooming in and out, settable in the inspector and exposed
    /// through the two properties below.
    /// </summary>
    [SerializeField]
    string _zoomInAudioItem = "ui_zoom_in_S";
    [SerializeField]
    string _zoomOutAudioItem = "ui_zoom_out_S";

    public string ZoomOutAudioItem
    {
        get
        {
            return _zoomOutAudioItem;
        }
        set
        {
            _zoomOutAudioItem = value;
        }
    }

    public string ZoomInAudioItem
    {
        get
        {
            return _zoomInAudioItem;
        }
        set
        {
            _zoomInAudioItem = value;
        }
    }
    #endregion

    #region ChangeStagePermission
    /// <summary>
    /// These two message objects are reused for every send: the code overwrites their internalCall
    /// or inputCall field just before passing them to NewEvent, instead of allocating a new object
    /// per event.
    /// </summary>
    InternalCallEventData _internalCallData = new InternalCallEventData();
    InputCallEventData _inputCallData = new InputCallEventData();

    /// <summary>
    /// Udava, zda je mozne prechazet mezi stage klici na metody <code>SetNewStage</code>.
    /// </summary>

    bool _canTransitionStage = true;
    /// <summary>
    /// When false, SetNewStage returns false right after its debug log and before any camera, light
    /// or event work, so every stage change is refused, including the one made at start-up.
    /// </summary>
    public bool CanTransitionStage
    {
        get
        {
            return _canTransitionStage;
        }
        set
        {
            _canTransitionStage = value;
        }
    }

    bool _canUseInputClicksInStage = true;
    /// <summary>
    /// When false, the four input handlers drop clicks, double clicks, right clicks and click-downs
    /// before they reach the current stage's logic handler; stage changes themselves are still
    /// allowed.
    /// </summary>
    public bool CanUseInputClicksInStage
    {
        get
        {
            return _canUseInputClicksInStage;
        }
        set
        {
            _canUseInputClicksInStage = value;
        }
    }
    #endregion

    #region DefinedData

    /// <summary>
    /// I obsah techto prom. je potreba zachovat si v checkpointmanageru (persistent).
    /// </summary>
    /// 
    [SerializeField]
    StageControl _startingStageControl; // startovni stage 
    /// <summary>
    /// Stage entered when there is no persistent info, the stored name is empty or no cached stage
    /// has that name; it is entered with ignoreGraph and an instant transition, so no transition
    /// from another stage is needed.
    /// </summary>
    public StageControl StartingStageControl
    {
        get
        {
            return _startingStageControl;
        }
        set
        {
            _startingStageControl = value;
        }
    }

    [SerializeField]
    PersistentStageInfo _persistentInfoAboutCurrentStage;
    /// <summary>
    /// Holds the stored stage name: read one frame after Start to choose the first stage and
    /// written by WriteToToPersistentStageInfoAsset; when null, both the restore and the saving of
    /// the current stage are skipped.
    /// </summary>
    public PersistentStageInfo PersistentInfoAboutCurrentStage
    {
        get
        {
            return _persistentInfoAboutCurrentStage;
        }
        set
        {
            _persistentInfoAboutCurrentStage = value;
        }
    }

    [SerializeField]
    PersistentPreviousStagesInfo _persistentInfoAboutPreviousStage;
    /// <summary>
    /// Maps a stage name to the name of its previous stage; restored in Start through
    /// initPreviousStages and updated whenever SetNewStage or
    /// WriteToPersistentPreviousStageInfoAsset assigns a new PreviousStage.
    /// </summary>
    public PersistentPreviousStagesInfo PersistentInfoAboutPreviousStages
    {
        get
        {
            return _persistentInfoAboutPreviousStage;
        }
        set
        {
            _persistentInfoAboutPreviousStage = value;
        }
    }
    #endregion

    #region RunningValues

    /// <summary>
    /// Cachovane koncove verze stage controlu, kvuli collision detection
    /// </summary>
    StageControl[] AllStageControlFromScene;

    /// <summary>
    /// Reference na momentalne pouzivany stage control, ze ktereho se bere cilova stage, pro setnewstage a pripadne dalsi informace pro nej
    /// </summary>
    [SerializeField]
    StageControl _currentStageControl;
    /// <summary>
    /// The setter is private, so only SetNewStage changes the current stage; it stays null until
    /// the first successful change, which happens at the earliest one frame after Start.
    /// </summary>
    public StageControl CurrentStageControl
    {
        get
        {
            return _currentStageControl;
        }
        private set
        {
            _currentStageControl = value;
        }
    }

    /// <summary>
    /// interni struktura pro posilani zprav
    /// </summary>
    InternalCallEventData InternalCallData
    {
        get
        {
            return _internalCallData;
        }
        set
        {
            _internalCallData = value;
        }
    }

    /// <summary>
    /// vstupni struktura pro posilani zprav Stage
    /// </summary>
    InputCallEventData InputCallData
    {
        get
        {
            return _inputCallData;
        }
        set
        {
            _inputCallData = value;
        }
    }

    /// <summary>
    /// Pomocne promenne pro zmeny svetla
    /// </summary>
    bool LightTransitionInProgress;
    /// <summary>
    /// State of the light blend: elapsed time counts up from zero in Update, LightTransitionTime is
    /// the blend length, and their ratio is the progress fed to the curve; the temp and sampled
    /// assets are created once in Start and reused as scratch, while TransitionLightTo is the
    /// target and is cleared when the blend ends.
    /// </summary>
    float LightTransitionElapsedTime;
    float LightTransitionTime;
    StageLightData TransitionLightTo;
    StageLightData TransitionLightTemp;
    StageLightData TransitionLightSampledFromScene;
    AnimationCurve TransitionCurveLight;
    #endregion

    #region AwakeToStart

    /// <summary>
    /// The order here matters: the StageControl cache must exist before previous stages are
    /// restored, and entering the first stage is pushed one frame later so other scripts can finish
    /// their own Start first.
    /// </summary>
    public override void Start()
    {
        base.Start();
        //Light transition - alokace
        TransitionLightTemp = ScriptableObject.CreateInstance<StageLightData>();
        // The scratch light assets are created once here; every frame of a blend Update writes
        // into TransitionLightTemp instead of creating a new asset.
        TransitionLightSampledFromScene = ScriptableObject.CreateInstance<StageLightData>();
        // Collected once at start; every lookup by stage name searches only this array, so
        // StageControl objects created or activated later are not found by name.
        AllStageControlFromScene = FindObjectsOfType<StageControl>();


        if (PersistentInfoAboutPreviousStages != null)
        {
            // Runs after the cache is filled because initPreviousStages resolves both names
            // through findStageControlByName.
            initPreviousStages(PersistentInfoAboutPreviousStages.savedPreviousStages);
        }     

      // All four input events go to handlers that forward them to whatever stage is current at the
      // time of the click, so they are safe to receive before the first stage is set only because
      // each handler checks CurrentStageControl for null.
      MonoSingleton<InputManagerAdvanced>.Instance.Clicked += this.Input_Clicked;
      MonoSingleton<InputManagerAdvanced>.Instance.DoubleClicked += this.Input_DoubleClicked;
      MonoSingleton<InputManagerAdvanced>.Instance.RightClicked += this.Instance_RightClicked;
      MonoSingleton<InputManagerAdvanced>.Instance.ClickedDown += this.Input_ClickedDown;

        // The signal goes to the GraphicalLogicHandler on this same object, not to a stage's
        // handler, since no stage has been entered yet.
        SendCurrentStageControllCustomSignal("sys_stageManagerStarted");
        // posleme eventHandleru signal, ze je resource loading hotov 
        if (LoadingFinishedEvent != null)
        {
            // Raised before any stage is set, so subscribers see CurrentStageControl as null at
            // this point.
            LoadingFinishedEvent();

        }

        //acts as init for all optimization components, that want to optimize their behaviour based 
        //on the state of these components.
        MonoSingleton<ComponentsManager>.Instance.RefreshOptimizationComponents();

        //stall for one frame, so other scripts can register to all optimization management before stage is set,
        //and thus they can use optimization from the getgo
        StartCoroutine(StallStageInitForOneFrame());
    }

    /// <summary>
    /// The yield resumes on the next frame. The fallbacks run in order: no persistent info, an
    /// empty stored name, or a stored name that matches no cached stage all lead to the starting
    /// stage. Example: a stored name with no matching StageControl makes
    /// TrySetNewStageByNameOfStage return false, so the starting stage is entered instead.
    /// </summary>
    IEnumerator StallStageInitForOneFrame()
    {
        yield return null;

        if (PersistentInfoAboutCurrentStage == null)
        {
            TrySetNewStageByStartingStageControl();
        }
        else
        {
            if (string.IsNullOrEmpty(PersistentInfoAboutCurrentStage.StoredStageName))
            {
                TrySetNewStageByStartingStageControl();
            }

            else
            {
                if (!TrySetNewStageByNameOfStage(PersistentInfoAboutCurrentStage.StoredStageName))
                {
                    TrySetNewStageByStartingStageControl();

                }
            }
        }
    }


    /// <summary>
    /// Each key is a stage name and each value the name of its previous stage; both are looked up
    /// in the cache and the key's control gets the value control's Stage as PreviousStage. Pairs
    /// where either name is not found are skipped without notice.
    /// </summary>
    public void initPreviousStages(DictionaryStrKeyStringValue savedPreviousStage)
    {
        for (int i = 0; i < savedPreviousStage.Count; i++)
        {
            KeyValuePair<string, string> actualStageAndPreviousStage = savedPreviousStage.ElementAt(i);
            StageControl actualStageControl = findStageControlByName(actualStageAndPreviousStage.Key);
            StageControl previousStageControl = findStageControlByName(actualStageAndPreviousStage.Value);
            if (actualStageControl == null || previousStageControl == null)
            {
                continue;
            }
            actualStageControl.PreviousStage = previousStageControl.ControledStage;
        }

    }


    /// <summary>
    /// Returns false for an empty name or when no cached control's stage has this name. Once a
    /// match is found it calls SetNewStage and returns true, whatever SetNewStage itself returned.
    /// </summary>
    bool TrySetNewStageByNameOfStage(string stgName)
    {

        if (string.IsNullOrEmpty(stgName))
        {
            return false;
        }

        for (int i = 0; i < AllStageControlFromScene.Length; i++)
        {
            if (AllStageControlFromScene[i] == null)
            {
                continue;
            }
            if (AllStageControlFromScene[i].ControledStage == null)
            {
                continue;
            }
            if (AllStageControlFromScene[i].ControledStage.StageName == stgName)
            {
                // Entered with ignoreGraph and an instant transition, with the camera placed at
                // the default horizontal and vertical angles of the stage's CameraConstraint.
                SetNewStage(AllStageControlFromScene[i], true, true, AllStageControlFromScene[i].ControledStage.CameraConstraint.HorizontalDefault, AllStageControlFromScene[i].ControledStage.CameraConstraint.VerticalDefault);
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// A linear search where the first control whose stage name matches wins; null entries and
    /// controls without a stage are skipped, and null is returned when nothing matches.
    /// </summary>
    StageControl findStageControlByName(string stageName)
    {
        StageControl sc = null;
        for (int i = 0; i < AllStageControlFromScene.Length; i++)
        {
            if (AllStageControlFromScene[i] == null)
            {
                continue;
            }
            if (AllStageControlFromScene[i].ControledStage == null)
            {
                continue;
            }
            if (AllStageControlFromScene[i].ControledStage.StageName == stageName)
            {
                sc = AllStageControlFromScene[i];
                break;
            }
        }

        return sc;
    }


    /// <summary>
    /// Each guard quietly does nothing when a link is missing, and in that case no stage is entered
    /// at all; a starting stage without a CameraConstraint is never entered.
    /// </summary>
    void TrySetNewStageByStartingStageControl()
    {
        if (StartingStageControl != null)
        {
            if (StartingStageControl.ControledStage != null)
            {
                if (StartingStageControl.ControledStage.CameraConstraint != null)
                {
                    SetNewStage(StartingStageControl, true, true, StartingStageControl.ControledStage.CameraConstraint.HorizontalDefault, StartingStageControl.ControledStage.CameraConstraint.VerticalDefault);
                }
            }

        }
    }
    #endregion

    #region OnUpdate
    public override void Update()
    {
        base.Update();
        if (LightTransitionInProgress)
        {
            LightTransitionElapsedTime += Time.deltaTime;
            // Progress of the blend. Example: a 2-second blend after 0.5 s of elapsed time gives
            // 0.25, and the curve value at 0.25 becomes the lerp factor for every light property.
            float cameraSpeedItpTVal = LightTransitionElapsedTime / LightTransitionTime;
            if (cameraSpeedItpTVal >= 1)
            {
                // Once progress reaches 1, the exact target light is applied once and the blend
                // state is reset, so the last frame does not stop at a sampled in-between value.
                if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
                {
                    MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.ApplyLightData(TransitionLightTo);
                }
                LightTransitionInProgress = false;
                LightTransitionElapsedTime = 0.0f;
                LightTransitionTime = 0.0f;
                TransitionLightTo = null;
            }
            else
            {
                // All four properties are interpolated from the light sampled when the blend began
                // toward the target by the same curve value; Mathf.Lerp and Color.Lerp clamp the
                // factor to 0..1, so curve values outside that range do not overshoot.
                TransitionLightTemp.Range = Mathf.Lerp(TransitionLightSampledFromScene.Range, TransitionLightTo.Range, TransitionCurveLight.Evaluate(cameraSpeedItpTVal));
                TransitionLightTemp.Color = Color.Lerp(TransitionLightSampledFromScene.Color, TransitionLightTo.Color, TransitionCurveLight.Evaluate(cameraSpeedItpTVal));
                TransitionLightTemp.Intensity = Mathf.Lerp(TransitionLightSampledFromScene.Intensity, TransitionLightTo.Intensity, TransitionCurveLight.Evaluate(cameraSpeedItpTVal));
                TransitionLightTemp.BounceIntensity = Mathf.Lerp(TransitionLightSampledFromScene.BounceIntensity, TransitionLightTo.BounceIntensity, TransitionCurveLight.Evaluate(cameraSpeedItpTVal));
                if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
                {
                    MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.ApplyLightData(TransitionLightTemp);
                }
            }
        }

    }
    #endregion

    #region SetNewStageLocal

    /// <summary>
    /// Looks up the current stage's PreviousStage by name and goes through the graph (ignoreGraph
    /// false), so the move only succeeds if the current stage has a transition whose destination is
    /// that stage; it is not instant.
    /// </summary>
    public void SetPreviousStage()
    {
        SetNewStage(findStageControlByName(CurrentStageControl.PreviousStage.StageName), false, false);
    }

    /// <summary>
    /// Metoda, pomoci ktere se meni stage. Pouziti v mistech, kde se zmeni stage. Od nich se muzou volat callbacky na update logic graf
    /// a dalsi.
    /// </summary>
    /// <param name="stageControl"></param>
    /// <param name="ignoreGraph"></param>
    /// <param name="instantTransition"></param>
    /// <param name="instantHorizontal"></param>
    /// <param name="instantVerical"></param>
    /// <returns></returns>
    public bool SetNewStage(StageControl stageControl, bool ignoreGraph = false, bool instantTransition = false, float instantHorizontal = 0, float instantVerical = 0)
    {

        #region StagesForPrint4InfoAbout
        // These names are used only for the debug log; each stays an empty string when its
        // control, stage or name is missing.
        string actualStage = string.Empty;
        string nextStage = string.Empty;
        if (CurrentStageControl != null && CurrentStageControl.ControledStage != null && CurrentStageControl.ControledStage.StageName != null)
        {
            actualStage = CurrentStageControl.ControledStage.StageName;
        }
        if (stageControl != null && stageControl.ControledStage != null && stageControl.ControledStage.StageName != null)
        {
            nextStage = stageControl.ControledStage.StageName;
        }
        Logging.LogBugReport("Actual stage is: " + actualStage + " and moving to stage: " + nextStage, LoggingTagsEnum.PROGRESSNODE, LoggingPriorityEnum.DEBUG);
        #endregion


        // Checked after the log line, so refused attempts still appear in the debug log.
        if (!CanTransitionStage)
        {
            return false;
        }


        // nemuzeme menit stage, pokud je stage control nebo ControledStage null (dostali jsme se timto do zacykleni v nejakem dorabkovem bugu)
        if (stageControl == null)
        {

            // A null control or a control without a stage ends the method before any state or
            // camera change.
            return false;
        }
        if (stageControl.ControledStage == null)
        {

            return false;
        }

        // Transition data - ponecham jako null, kvuli logice trouby pokud se neprepina pres graf
        bool UseDefaultSettings = false;
        // Defaults used when no transition supplies values: null speed data, a null curve and a
        // time of zero. A time of zero makes StartTransition apply the destination light at once
        // instead of blending it.
        CameraSpeedData TransitionCameraSpeedData = null;
        CameraSpeedData FinalCameraSpeedData = null;
        float TransitionTime = 0.0f;
        AnimationCurve TransitionCurve = null;
        StageLightData DestinationStageLightData = null;

        // cache pro pamet 
        bool found = false;
        // With ignoreGraph the current stage's transitions are not consulted at all, so this
        // branch also works when no stage is current yet. Default camera settings are used, and
        // the final speed comes from the graph's global data or from the stage's own
        // FinalSpeedData. There is no transition speed data and the time stays zero.
        if (ignoreGraph)
        {
            found = true;
            UseDefaultSettings = true;
            if (stageControl.ControledStage.UseGlobalSpeedDataAsFinal)
            {
                FinalCameraSpeedData = stageControl.ControledStage.ParentGraph.GlobalCameraSpeedData;
            }
            else
            {
                FinalCameraSpeedData = stageControl.ControledStage.FinalSpeedData;
            }
            DestinationStageLightData = stageControl.ControledStage.StageLightData;

        }
        else
        {
            // vyhledame v predchozi stage, jestli prechod je naprogramovan, tady probiha komunikace s LogicNodeGraf zvlast pro vsechny typy stage (muze se zmenit)
            for (int i = 0; i < CurrentStageControl.ControledStage.Transitions.Count; i++)
            {
                // The first transition of the current stage whose Destination is the target stage
                // is used. If none matches, found stays false and the method returns false before
                // anything changes.
                if (CurrentStageControl.ControledStage.Transitions[i].Destination == stageControl.ControledStage)
                {
                    UseDefaultSettings = CurrentStageControl.ControledStage.Transitions[i].UseDefaultSettings;
                    if (CurrentStageControl.ControledStage.Transitions[i].UseGlobalSpeedData)
                    {
                        // Global speed data is taken from the destination stage's parent graph,
                        // not from the current stage's graph.
                        TransitionCameraSpeedData = stageControl.ControledStage.ParentGraph.GlobalCameraSpeedData;
                    }
                    else
                    {
                        TransitionCameraSpeedData = CurrentStageControl.ControledStage.Transitions[i].CameraSpeedData;
                    }
                    if (CurrentStageControl.ControledStage.Transitions[i].Destination.UseGlobalSpeedDataAsFinal)
                    {
                        FinalCameraSpeedData = stageControl.ControledStage.ParentGraph.GlobalCameraSpeedData;
                    }
                    else
                    {
                        FinalCameraSpeedData = CurrentStageControl.ControledStage.Transitions[i].Destination.FinalSpeedData;
                    }
                    TransitionTime = CurrentStageControl.ControledStage.Transitions[i].TransitionTime;
                    TransitionCurve = CurrentStageControl.ControledStage.Transitions[i].TransitionCurve;
                    DestinationStageLightData = CurrentStageControl.ControledStage.Transitions[i].Destination.StageLightData;

                         // CopyPreviousStage carries the current control's PreviousStage forward
                         // to the target, and it wins even when the transition also names a
                         // PreviousStage. Otherwise a non-null transition PreviousStage is
                         // assigned. Either way the pair is then persisted by stage name.
                         if (CurrentStageControl.ControledStage.Transitions[i].PreviousStage != null || CurrentStageControl.ControledStage.Transitions[i].CopyPreviousStage == true )
                    {
                        if(CurrentStageControl.ControledStage.Transitions[i].CopyPreviousStage == true)
                        {
                               stageControl.PreviousStage = CurrentStageControl.PreviousStage;
                        }
                        else
                        {
                               stageControl.PreviousStage = CurrentStageControl.ControledStage.Transitions[i].PreviousStage;
                        }
                        
                        if (PersistentInfoAboutPreviousStages != null)
                        {
                            PersistentInfoAboutPreviousStages.savePreviousStage(stageControl.ControledStage.StageName,stageControl.PreviousStage.StageName);
                        }
                     
                    }

                    // The break means any later transition with the same destination is ignored.
                    found = true;
                    break;
                }
            }
        }

        // pokud prechod neni naprogramovany, nemuzeme provest zmenu stage
        if (!found)
        {
            return false;
        }

        // spustime vlastni zmenu pohledu, transition speed data ovlivnujici pohled mozna, 

        StartTransition(TransitionTime, TransitionCurve, TransitionCameraSpeedData, FinalCameraSpeedData, DestinationStageLightData);


        // StageLeave is sent after the camera and light transitions have started but before the
        // view and CurrentStageControl change, so handlers of the leave event still see the old
        // stage as current.
        if (CurrentStageControl != null)
        {
            InternalCallData.internalCall = InternalCallEnum.StageLeave;
            CurrentStageControl.LogicHandler.NewEvent(InternalCallData);
        }
        // po spoustenem vlastni prechodu pohledu, vyvolame zmenu pohledu cilove stage
        switch (stageControl.ControledStage.CameraInfo.CameraType)
        {
            // The camera type chooses the CameraManager call and the stage type chooses the object
            // or curve overload; the Local and World cases differ only in the first bool argument.
            // A pairing not listed here, such as a curve pair under an AroundTarget camera, leaves
            // the view unchanged.
            case CameraTypeEnum.AroundTargetLocal:
                if (stageControl.ControledStage.StageType == StageTypeEnum.SingleObject)
                {
                    MonoSingleton<CameraManager>.Instance.SetNewView_AroundTarget(true, stageControl.SingleObject, stageControl.ControledStage.CameraConstraint, UseDefaultSettings, stageControl.ControledStage.CameraInfo.CurrentCameraDistance, stageControl.ControledStage.CameraInfo.AnglePerHeight, stageControl.ControledStage.CameraInfo.TargetOffset, stageControl.ControledStage.CameraInfo.SourceOffset);
                }
                else if (stageControl.ControledStage.StageType == StageTypeEnum.SingleCurve)
                {
                    MonoSingleton<CameraManager>.Instance.SetNewView_AroundTarget(true, stageControl.TargetCurve, stageControl.ControledStage.TargetPhaseAnimationData, stageControl.ControledStage.CameraConstraint, UseDefaultSettings, stageControl.ControledStage.CameraInfo.CurrentCameraDistance, stageControl.ControledStage.CameraInfo.AnglePerHeight, stageControl.ControledStage.CameraInfo.TargetOffset, stageControl.ControledStage.CameraInfo.SourceOffset);
                }

                break;
            case CameraTypeEnum.AroundTargetWorld:
                if (stageControl.ControledStage.StageType == StageTypeEnum.SingleObject)
                {
                    MonoSingleton<CameraManager>.Instance.SetNewView_AroundTarget(false, stageControl.SingleObject, stageControl.ControledStage.CameraConstraint, UseDefaultSettings, stageControl.ControledStage.CameraInfo.CurrentCameraDistance, stageControl.ControledStage.CameraInfo.AnglePerHeight, stageControl.ControledStage.CameraInfo.TargetOffset, stageControl.ControledStage.CameraInfo.SourceOffset);
                }
                else if (stageControl.ControledStage.StageType == StageTypeEnum.SingleCurve)
                {
                    MonoSingleton<CameraManager>.Instance.SetNewView_AroundTarget(false, stageControl.TargetCurve, stageControl.ControledStage.TargetPhaseAnimationData, stageControl.ControledStage.CameraConstraint, UseDefaultSettings, stageControl.ControledStage.CameraInfo.CurrentCameraDistance, stageControl.ControledStage.CameraInfo.AnglePerHeight, stageControl.ControledStage.CameraInfo.TargetOffset, stageControl.ControledStage.CameraInfo.SourceOffset);
                }
                break;
            case CameraTypeEnum.AroundSourceLocal:
                if (stageControl.ControledStage.StageType == StageTypeEnum.SingleObject)
                {
                    MonoSingleton<CameraManager>.Instance.SetNewView_AroundSource(true, stageControl.SingleObject, stageControl.ControledStage.CameraConstraint, UseDefaultSettings, stageControl.ControledStage.CameraInfo.CurrentCameraDistance, stageControl.ControledStage.CameraInfo.AnglePerHeight, stageControl.ControledStage.CameraInfo.TargetOffset, stageControl.ControledStage.CameraInfo.SourceOffset);
                }
                else if (stageControl.ControledStage.StageType == StageTypeEnum.SingleCurve)
                {
                    MonoSingleton<CameraManager>.Instance.SetNewView_AroundSource(true, stageControl.SourceCurve, stageControl.ControledStage.SourcePhaseAnimationData, stageControl.ControledStage.CameraConstraint, UseDefaultSettings, stageControl.ControledStage.CameraInfo.CurrentCameraDistance, stageControl.ControledStage.CameraInfo.AnglePerHeight, stageControl.ControledStage.CameraInfo.TargetOffset, stageControl.ControledStage.CameraInfo.SourceOffset);
                }
                break;
            case CameraTypeEnum.AroundSourceWorld:
                if (stageControl.ControledStage.StageType == StageTypeEnum.SingleObject)
                {
                    MonoSingleton<CameraManager>.Instance.SetNewView_AroundSource(false, stageControl.SingleObject, stageControl.ControledStage.CameraConstraint, UseDefaultSettings, stageControl.ControledStage.CameraInfo.CurrentCameraDistance, stageControl.ControledStage.CameraInfo.AnglePerHeight, stageControl.ControledStage.CameraInfo.TargetOffset, stageControl.ControledStage.CameraInfo.SourceOffset);
                }
                else if (stageControl.ControledStage.StageType == StageTypeEnum.SingleCurve)
                {
                    MonoSingleton<CameraManager>.Instance.SetNewView_AroundSource(false, stageControl.SourceCurve, stageControl.ControledStage.SourcePhaseAnimationData, stageControl.ControledStage.CameraConstraint, UseDefaultSettings, stageControl.ControledStage.CameraInfo.CurrentCameraDistance, stageControl.ControledStage.CameraInfo.AnglePerHeight, stageControl.ControledStage.CameraInfo.TargetOffset, stageControl.ControledStage.CameraInfo.SourceOffset);
                }
                break;
            // Both FromSourceToTarget cases call SetNewView_FromSourceToTargetLocal, passing true
            // for the local type and false for the world type, with phase data only for the ends
            // that are curves.
            case CameraTypeEnum.FromSourceToTargetLocal:
                if (stageControl.ControledStage.StageType == StageTypeEnum.SourceCurveTargetCurve)
                {
                    MonoSingleton<CameraManager>.Instance.SetNewView_FromSourceToTargetLocal(true, stageControl.SourceCurve, stageControl.TargetCurve, stageControl.ControledStage.SourcePhaseAnimationData, stageControl.ControledStage.TargetPhaseAnimationData);
                }
                else if (stageControl.ControledStage.StageType == StageTypeEnum.SourceCurveTargetObject)
                {
                    MonoSingleton<CameraManager>.Instance.SetNewView_FromSourceToTargetLocal(true, stageControl.SourceCurve, stageControl.TargetObject, stageControl.ControledStage.SourcePhaseAnimationData);
                }
                else if (stageControl.ControledStage.StageType == StageTypeEnum.SourceObjectTargetCurve)
                {
                    MonoSingleton<CameraManager>.Instance.SetNewView_FromSourceToTargetLocal(true, stageControl.SourceObject, stageControl.TargetCurve, stageControl.ControledStage.TargetPhaseAnimationData);
                }
                else if (stageControl.ControledStage.StageType == StageTypeEnum.SourceObjectTargetObject)
                {
                    MonoSingleton<CameraManager>.Instance.SetNewView_FromSourceToTargetLocal(true, stageControl.SourceObject, stageControl.TargetObject);
                }
                break;
            case CameraTypeEnum.FromSourceToTargetWorld:
                if (stageControl.ControledStage.StageType == StageTypeEnum.SourceCurveTargetCurve)
                {
                    MonoSingleton<CameraManager>.Instance.SetNewView_FromSourceToTargetLocal(false, stageControl.SourceCurve, stageControl.TargetCurve, stageControl.ControledStage.SourcePhaseAnimationData, stageControl.ControledStage.TargetPhaseAnimationData);
                }
                else if (stageControl.ControledStage.StageType == StageTypeEnum.SourceCurveTargetObject)
                {
                    MonoSingleton<CameraManager>.Instance.SetNewView_FromSourceToTargetLocal(false, stageControl.SourceCurve, stageControl.TargetObject, stageControl.ControledStage.SourcePhaseAnimationData);
                }
                else if (stageControl.ControledStage.StageType == StageTypeEnum.SourceObjectTargetCurve)
                {
                    MonoSingleton<CameraManager>.Instance.SetNewView_FromSourceToTargetLocal(false, stageControl.SourceObject, stageControl.TargetCurve, stageControl.ControledStage.TargetPhaseAnimationData);
                }
                else if (stageControl.ControledStage.StageType == StageTypeEnum.SourceObjectTargetObject)
                {
                    MonoSingleton<CameraManager>.Instance.SetNewView_FromSourceToTargetLocal(false, stageControl.SourceObject, stageControl.TargetObject);
                }
                break;

        }

        // jestlize vstoupime do stageControl z -> a posledni stage je znama, pak zmena stage, jak se pise v poznamce, je zmena ze stage a do stage prechazime v kodu
        Stage tempOldStage = null;
        // The old stage is captured before CurrentStageControl is overwritten so it can be passed
        // to NewStageEnter; it is null on the first entry.
        if (CurrentStageControl != null)
        {
            tempOldStage = CurrentStageControl.ControledStage;
        }


        // instant trasition snadno polopaticky, je v premene instantTransition, kterou nastavuje metoda, zavolana z nodu v LogicNodeGraph, tehda je prechod rychly
        if (instantTransition)
        {
            // The angles are written into CameraData before InstantTransition is called; without a
            // primary camera the instant placement and the angles are both skipped.
            if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
            {
                MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle = instantHorizontal;
                MonoSingleton<CameraManager>.Instance.CameraData.VerticalAngle = instantVerical;
                MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.InstantTransition();
            }
        }


        // zde nastavime novy aktualni stage control
        CurrentStageControl = stageControl;

        // po nastaveni aktualniho stageControlu, zavolame nad nim event stageEnter
        InternalCallData.internalCall = InternalCallEnum.StageEnter;
        // StageEnter is sent only after CurrentStageControl points to the new stage, so enter
        // handlers see it as current.
        CurrentStageControl.LogicHandler.NewEvent(InternalCallData);

        // at zarucene mame, ze jasne checkpointy se ukladaji skrze stageEnter, coz predtim rovnou prime volani SetNewStage nekontrolovalo
        if (CurrentStageControl.ControledStage.SaveStageOnEnter && !CurrentStageControl.IsInventoryItemStage)
        {
            // The save happens here, on entry, so every path into a stage marked SaveStageOnEnter
            // stores it; stages of inventory items are never stored this way.
            WriteToToPersistentStageInfoAsset();
        }


        // posleme eventHandleru callback, o tom, ze stage byla zmenena 
        if (NewStageEnter != null)
        {
            // NewStageEnter receives the old and new stages and AfterNewStageEnter follows it;
            // both run after StageEnter and after any save.
            NewStageEnter(tempOldStage, CurrentStageControl.ControledStage);

        }

        if (AfterNewStageEnter != null)
        {
            AfterNewStageEnter();
        }

        return true;
    }

    /// <summary>
    /// Stores the given stage's name, or the current stage's name when none is given, then asks the
    /// PersistenceManager to save the stage block. It returns without saving when there is no
    /// persistent asset or, with no stage given, no current stage.
    /// </summary>
    public void WriteToToPersistentStageInfoAsset(Stage storingStage = null)
    {
        if (PersistentInfoAboutCurrentStage == null)
        {
            return;
        }
        if (storingStage == null)
        {

            if (CurrentStageControl == null)
            {
                return;
            }
            if (CurrentStageControl.ControledStage == null)
            {
                return;
            }
            PersistentInfoAboutCurrentStage.StoredStageName = CurrentStageControl.ControledStage.StageName;
        }


        else
        {
            PersistentInfoAboutCurrentStage.StoredStageName = storingStage.StageName;

        }

        MonoSingleton<PersistenceManager>.Instance.SaveStageBlock();

    }

    /// <summary>
    /// Sets the named next stage's PreviousStage to the given stage, or, when previousStage is
    /// null, copies the current control's PreviousStage; the pair of names is then persisted if the
    /// asset exists.
    /// </summary>
    public void WriteToPersistentPreviousStageInfoAsset(Stage nextStage, Stage previousStage)
    {
        StageControl nextStageControll = findStageControlByName(nextStage.StageName);

        if (previousStage == null)
        {       
            nextStageControll.PreviousStage = CurrentStageControl.PreviousStage;
        }

        else
        {
            nextStageControll.PreviousStage = previousStage;

        }

        if (PersistentInfoAboutPreviousStages != null)
        {
            PersistentInfoAboutPreviousStages.savePreviousStage(nextStageControll.ControledStage.StageName, nextStageControll.PreviousStage.StageName);
        }      
    }


    #endregion

    #region TransitionLocal
    /// <summary>
    /// Tato metoda je spustena v okamziku, kdy je zajisteno, ze stage bude zmenena, na zaklade tohoto volani, muze byt proveden graf nebo jiny prechod. 
    /// Na strane CameraManageru se meni podrobne informace o pohledu kamery, pro zpracovani ve vlastnim update, prepocitani vertikalnich a horizontalnich
    /// long distance a dalsich.
    /// </summary>
    /// <param name="transitionTime"></param>
    /// <param name="transitionCurve"></param>
    private void StartTransition(float transitionTime, AnimationCurve transitionCurve, CameraSpeedData cameraSpeedDataForTransition, CameraSpeedData cameraSpeedDataFinal, StageLightData lightTo)
    {

        // The camera speed transition is started whenever there is a primary camera, regardless of
        // the transition time or the light target.
        if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
        {
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.StartCameraSpeedTransition(transitionTime, transitionCurve, cameraSpeedDataForTransition, cameraSpeedDataFinal);
        }


        // je potreba zabranit nasledne lerpovani 
        if (transitionTime == 0.0f)
        {
            // A zero time applies the target light at once and returns, so Update never runs a
            // blend with a zero duration.
            if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
            {
                MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.ApplyLightData(lightTo);
            }
            return;
        }
        // With no target light and a non-zero time no new blend starts, and a blend already in
        // progress keeps running toward its earlier target.
        if (lightTo == null)
        {
            return;
        }
        // A new blend restarts the elapsed time and takes its start values from the light
        // currently on the camera, so a blend interrupted halfway continues from where the light
        // is, not from the old start. Without a camera the previously sampled values are reused.
        LightTransitionInProgress = true;
        LightTransitionElapsedTime = 0.0f;
        LightTransitionTime = transitionTime;
        TransitionCurveLight = transitionCurve;
        if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
        {
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.FillLightDataFromCameraLight(TransitionLightSampledFromScene);
        }
        TransitionLightTo = lightTo;

    }
    #endregion

    #region InputCalls
    /// <summary>
    /// Metoda, ktera volá eventy na LogicNodeGraph, ktera registruje InputManager, ze je prave stisknuty (klik, pomer) - jiny nez gui 
    /// </summary>
    /// <param name="info"></param>
  private void Input_Clicked(InputInfoAdvanced info)
  { 
    // Clicks that land in a UI zone are dropped first, so clicking on the interface never reaches
    // the stage's logic.
    if (info.ZoneFlags.ContainsUIZone())
    {
      return;
    }

    if (!CanUseInputClicksInStage)
    {
      return;
    }

    if (CurrentStageControl != null)
    {
      this.InputCallData.inputCall = InputCallEnum.Click;
      CurrentStageControl.LogicHandler.NewEvent(InputCallData);
    }
  }

  /// <summary>
  /// Callback pri qeve doubleklik.
  /// </summary>
  /// <param name="info"></param>
  private void Input_DoubleClicked(InputInfoAdvanced info)
  {
    // Same filtering as a single click, sent to the stage's logic handler as a DoubleClick input
    // call.
    if (info.ZoneFlags.ContainsUIZone())
    {
      return;
    }

    if (!CanUseInputClicksInStage)
    {
      return;
    }

    if (CurrentStageControl != null)
    {
      this.InputCallData.inputCall = InputCallEnum.DoubleClick;
      CurrentStageControl.LogicHandler.NewEvent(InputCallData);
    }
  }

  /// <summary>
  /// The right-click event passes the zone flags directly rather than an input info object, but the
  /// filtering is the same as for the other clicks.
  /// </summary>
  private void Instance_RightClicked(InputManagerAdvanced.ZoneFlagsWrap zoneFlags)
  {
    if (zoneFlags.ContainsUIZone())
    {
      return;
    }

    if (!CanUseInputClicksInStage)
    {
      return;
    }

    if (CurrentStageControl != null)
    {
      this.InputCallData.inputCall = InputCallEnum.RightClick;
      CurrentStageControl.LogicHandler.NewEvent(InputCallData);
    }      
  }

  /// <summary>
  /// Sends the press itself as ClickDown, in addition to the Click event that the input manager
  /// raises separately.
  /// </summary>
  private void Input_ClickedDown(InputInfoAdvanced info)
  {
    if (info.ZoneFlags.ContainsUIZone())
    {
      return;
    }

    if (!CanUseInputClicksInStage)
    {
      return;
    }

    if (CurrentStageControl != null)
    {
      this.InputCallData.inputCall = InputCallEnum.ClickDown;
      CurrentStageControl.LogicHandler.NewEvent(InputCallData);
    }      
  }
  #endregion

  #region Types

    /// <summary>
    /// Signatures of the three callbacks: the simple ones take no arguments, and the stage one
    /// receives the old stage, which may be null, and the new stage.
    /// </summary>
    public delegate void SimpleManagerDelegate();
    public delegate void StageDelegate(Stage oldStage, Stage newStage);

    #endregion 

    #region UtilityLocalMethods



    /// <summary>
    /// Sends a new CustomSignalEventData to the GraphicalLogicHandler on this same object, which
    /// RequireComponent adds, and not to the current stage's handler; without that component
    /// nothing is sent.
    /// </summary>
    void SendCurrentStageControllCustomSignal(string custSignal)
    {
        GraphicalLogicHandler logicNodeGraphFound = GetComponent<GraphicalLogicHandler>();

        if (logicNodeGraphFound == null)
        {
            return;
        }


        CustomSignalEventData customCallData = new CustomSignalEventData();
        customCallData.CustomSignal = custSignal;

        logicNodeGraphFound.NewEvent(customCallData);
    }

    #endregion


}
