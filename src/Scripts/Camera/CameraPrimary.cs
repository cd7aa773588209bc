using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class <c>CameraPrimary</c> containes implementation for nearly all the camera-related stuff.
/// It's an <c>MonoBehaviour</c> which shoud be atteched to the Camera in each scene.
/// </summary>
[RequireComponent(typeof(Camera))]
[RequireComponent(typeof(AudioListener))]
[RequireComponent(typeof(TheHousePostEffect))]
[RequireComponent(typeof(FlareLayer))]
[RequireComponent(typeof(Light))]
public class CameraPrimary : CameraBase
{
    /// <summary>
    /// Any of the three secondary cameras may be unassigned; the on and off methods below skip a
    /// null one.
    /// </summary>
    [SerializeField]
    private CameraSecondary _cameraForSpecialObjects;
    [SerializeField]
    private CameraSecondary _cameraForTimeShiftedObjects;
    [SerializeField]
    private CameraSecondary _cameraForInventoryBck;

    /// <summary>
    /// Created at runtime as children of the CameraManager and never serialized. The rendering
    /// camera is placed at the source and looks at the target.
    /// </summary>
    private GameObject _cameraTarget;
    private GameObject _cameraSource;


    /// <summary>
    /// VectorUpCurrent turns toward VectorUpTarget in each LateUpdate at the up speed;
    /// InstantTransition copies it across at once.
    /// </summary>
    private Vector3 _vectorUpCurrent = GeneralMath.VECTOR3_UP;
    private Vector3 _vectorUpTarget = GeneralMath.VECTOR3_UP;

    [SerializeField]
    private Transform _currentTarget;
    [SerializeField]
    private Transform _currentSource;

    [SerializeField]
    private CameraSpeedData _cameraSpeedData;  

    /// <summary>
    /// Fallbacks used when CameraSpeedData is null. Source and target speeds are in units per
    /// second and the up speed is in degrees per second. Example: with no speed data, a target 3
    /// units away takes 3 seconds to reach.
    /// </summary>
    private const float DefaultSourceSpeed = 1f;
    private const float DefaultTargetSpeed = 1f;
    private const float DefaultUpSpeed = 45;

    // Post process scripts
    private TheHousePostEffect _theHousePostEffect = null;

    // Light component attached to this camera
    private Light _cameraLight = null;

    // FlareLayer componnet attached to the camer - this is mandatory to have so flares can be shown
    private FlareLayer _flareLayer = null;

    /// <summary>
    /// Property for the Secondary Camera that is taking look after Inventory Bck objects
    /// - setter could be used to set the camera after some initialisation
    ///  - getter will return the Camera's reference
    /// </summary>
    public CameraSecondary CameraForInventoryBck
    {
        get
        {
            return _cameraForInventoryBck;
        }
        set
        {
            _cameraForInventoryBck = value;
        }
    }

    /// <summary>
    /// Property for the Secondary Camera that is taking look after Special Objects
    /// - setter could be used to set the camera after some initialisation
    ///  - getter will return the Camera's reference
    /// </summary>
    public CameraSecondary CameraForSpecialObjects
    {
        get
        {
            return _cameraForSpecialObjects;
        }
        set
        {
            _cameraForSpecialObjects = value;
        }
    }

    /// <summary>
    /// Property for the Secondary Camera that is taking look after TimeShifted Objects
    /// - setter could be used to set the camera after some initialisation
    ///  - getter will return the Camera's reference
    /// </summary>
    public CameraSecondary CameraForTimeShiftedObjects
    {
        get
        {
            return _cameraForTimeShiftedObjects;
        }
        set
        {
            _cameraForTimeShiftedObjects = value;
        }
    }

    /// <summary>
    /// Property for the Source for this FollowingCamera
    /// - setter could be used to set the source after some initialisation
    ///  - getter will return the source
    /// </summary>
    public GameObject CameraSource
    {
        // This routine is needed, because the _cameraSource can be deleted and when trying to get
        // it's transform.position or something like that the Unity Engine just throws an Exception
        get
        {
            // Check if the value initially assigned to this variable is NULL
            if (_cameraSource == null)
            {
                // Unity reports a destroyed object as null, so a deleted source is replaced by a
                // new one. The new object starts at the world origin and is then eased back toward
                // CurrentSource.
                InitialiseTargetAndSource();
            }

            return _cameraSource;
        }
        private set
        {
            _cameraSource = value;
        }
    }

    /// <summary>
    /// Property for the Target for this FollowingCamera
    /// - setter could be used to set the target after some initialisation
    ///  - getter will return the target
    /// </summary>
    public GameObject CameraTarget
    {
        // This routine is needed, because the _cameraTarget can be deleted and when trying to get
        // it's transform.position or something like that the Unity Engine just throws an Exception
        get
        {
            // Check if the value initially assigned to this variable is NULL
            if (_cameraTarget == null)
            {
                // Same replacement rule as CameraSource.
                InitialiseTargetAndSource();
            }

            return _cameraTarget;
        }
        private set
        {
            _cameraTarget = value;
        }
    }

    /// <summary>
    /// Property for the Source for this FollowingCamera
    /// - setter could be used to set the source after some initialisation
    ///  - getter will return the source
    /// </summary>
    public Transform CurrentSource
    {
        get
        {
            return _currentSource;
        }
        set
        {
            _currentSource = value;
        }
    }

    /// <summary>
    /// Property for the Target for this FollowingCamera
    /// - setter could be used to set the target after some initialisation
    ///  - getter will return the target
    /// </summary>
    public Transform CurrentTarget
    {
        get
        {
            return _currentTarget;
        }
        set
        {
            _currentTarget = value;
        }
    }


    /// <summary>
    /// Property for the current Up vector
    /// - setter could be used to set the current Up vector
    ///  - getter will return the current Up vector
    /// </summary>
    public Vector3 VectorUpCurrent
    {
        get
        {
            return _vectorUpCurrent;
        }
        set
        {
            _vectorUpCurrent = value;
        }
    }

    /// <summary>
    /// Property for the target Up vector for this FollowingCamera
    /// - setter could be used to set the target Up vector
    ///  - getter will return the target Up vector
    /// </summary>
    public Vector3 VectorUpTarget
    {
        get
        {
            return _vectorUpTarget;
        }
        set
        {
            _vectorUpTarget = value;
        }
    }

    /// <summary>
    /// Proptery for the CameraSpeedData Property
    ///  - getter will serve the Speed data for the source, target and up
    ///  - setter could be used to <c>CameraSpeedData</c> on the fly during the Gameplay (usually at the very beginning
    ///       of the scene)
    /// </summary>
    public CameraSpeedData CameraSpeedData
    {
        get
        {
            return _cameraSpeedData;
        }
        set
        {
            _cameraSpeedData = value;
        }
    }

    /// <summary>
    /// Proptery for the CameraLight Property
    ///  - getter will serve the Light stored on this camera
    /// </summary>
    public Light CameraLight
    {
        get
        {
            return _cameraLight;
        }
        private set
        {
            _cameraLight = value;
        }
    }

    /// <summary>
    /// Proptery for the ThehousePostEffect Property
    ///  - getter will serve anything that has been stored by the script previously
    ///  - setter will be the main implementation
    /// </summary>
    public TheHousePostEffect TheHousePostEffect
    {
        get
        {
            return _theHousePostEffect;
        }
        private set
        {
            _theHousePostEffect = value;
        }
    }

    /// <summary>
    /// Proptery for the FlareLayer Property
    ///  - getter will serve the FlareLayer for this camera camera
    /// </summary>
    public FlareLayer FlareLayer
    {
        get
        {
            return _flareLayer;
        }
        private set
        {
            _flareLayer = value;
        }
    }

    /// <summary>
    /// MonoBeahvio unity function - this will be called only if we are in the editor mode
    ///  - Will draw a small line from the source of the camera to the target
    /// </summary>
    void OnDrawGizmos()
    {
        // Limited to play mode because the getters would otherwise create CameraSource and
        // CameraTarget objects in the edited scene.
        if (Application.isPlaying)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(CameraSource.transform.position, CameraTarget.transform.position);
        }
    }

    /// <summary>
    /// MonoBehavior function called when the script instance is being loaded
    /// Grabs the needed components from this GameObject and stores them
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        // Initialise the Post process component attached to this Camera
        // This is needed, because we can attach effect through the UI inspector rather then attach PE's directly to the camera
        TheHousePostEffect = GetComponent<TheHousePostEffect>();

        // Initialise Camera light component
        CameraLight = GetComponent<Light>();

        // Initialise Flarelayer
        FlareLayer = GetComponent<FlareLayer>();
        
        // Subscribed only when a PauseMenuManager is present; without one, the fade canvas keeps
        // its order while paused.
        if (MonoSingleton<PauseMenuManager>.InstanceExistsInScene())
        {
            MonoSingleton<PauseMenuManager>.Instance.PauseMenuChangedEvent 
                += Instance_PauseMenuChangedEvent;
        }
       

        // Initialise the fading screen capabilities
        fadeCanvas = new GameObject("CameraFadeCanvas", typeof(Canvas)).GetComponent<Canvas>();
        // Overlay canvas at order 10 by default. StartCameraFading and the pause handler change
        // this later.
        fadeCanvas.sortingOrder = 10;
        fadeCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
        
        FadeImage = new GameObject("CameraFadeImage", typeof(Image)).GetComponent<Image>();
        FadeImage.transform.SetParent(fadeCanvas.transform);
        FadeImage.rectTransform.localPosition = GeneralMath.VECTOR3_ZERO;
        // Sized once from the screen size during Awake and centred under the canvas by the zero
        // local position.
        FadeImage.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        // Starts as Color.clear, so Update keeps the image disabled until a fade raises alpha
        // above 0.01.
        FadeImage.color = CurrentFadingColor;

        // Instantiate our dummie data structure that holds camera speed data
        TempSpeedData = ScriptableObject.CreateInstance<CameraSpeedData>();

        //Set the tag - this is the MAIN camera........
        tag = "MainCamera";

        // Initialises CameraSource and the CameraTarget
        InitialiseTargetAndSource();

        // After initialisation register with the singleton
        MonoSingleton<CameraManager>.Instance.RegisterPrimaryCamera(this);
    }

    private void Instance_PauseMenuChangedEvent(bool pauseMenuShowed)
    {
        if (pauseMenuShowed)
        {
            // Saved on show and restored on hide, so an order set by a fade while paused is undone
            // when the menu closes.
            FadeCanvasSortOrderbackup = fadeCanvas.sortingOrder;
            fadeCanvas.sortingOrder = 4;
        }
        else
        {
            fadeCanvas.sortingOrder = FadeCanvasSortOrderbackup;
        }

        
    }

    /// <summary>
    /// MonoBehavior function
    /// Grabs the post process component from this script and checks the user's settings
    /// Enables or disables postprocessing if necessary
    /// </summary>
    public override void Start()
    {
        // Runs after this object's Awake has cached TheHousePostEffect, which both branches use.
        base.Start();

        // Check if post processing s disabled or enabled
        if (MonoSingleton<QualitySettingsManager>.Instance.CurrentQualitySettingsPreset.PostProcessOn)
        {
            Effect_TheHousePostEffect_Enabled();
        }
        else
        {
            Effect_TheHousePostEffect_Disabled();
        }
    }

    /// <summary>
    /// MonoBehavior funcion which will the last one for the frame - <c>LateUpdate</c> override 
    /// This part contain the code for rendering the Both Target and Source Position for this camera,
    /// the HEADBOB script, Zoom in and Zoom out scripts
    /// </summary>
    public override void LateUpdate()
    {
        base.LateUpdate();
        // Run after animations in EVERY update - for some reason they messing up the camera
        // However we want this to be last in the Update because the other objects depend on the Camera location -
        // we want to have this last so the values for Target and Source do not get changed
        MonoSingleton<CameraManager>.Instance.UpdateCameraManager();
        
        // If there is transition in progress - this is for the smooth transition between GameMode, SceneChange Mode and
        // ReadingMode
        if (TransitionInProgress)
        {
            // TransitionTime is nonzero here because a zero time never starts a transition.
            // Example: a TransitionTime of 2 after 0.5 s gives t = 0.25.
            TransitionElapsedTime += Time.deltaTime;
            float t = TransitionElapsedTime / TransitionTime;
            if (t >= 1)
            {
                // Just set it as the final data and get rid of all kind of messy  stuff needed for transition
                if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
                {
                    // The final data is assigned directly rather than through TempSpeedData, which
                    // leaves the dummy free for the next transition. It goes to whichever primary
                    // camera the manager holds, not necessarily this instance.
                    MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraSpeedData = TransitionDataFinal;
                }
                
                TransitionInProgress = false;
                TransitionElapsedTime = 0f;
                TransitionTime = 0f;
                TransitionDataStart = null;
                TransitionDataFinal = null;
            }
            else
            {
                // Else lerp the values for each data separately in order to provide some smooth transition
                // The speed for this value will be set on the fly - not to alter the original values for Sorce and 
                // Target speeds and to avoid sudden speed jumps
                float valNormalized = TransitionCurve.Evaluate(t);
                // Only the maxima and the up speed are interpolated; the curves were copied from
                // the final data when the transition began. Mathf.Lerp clamps its factor to [0,
                // 1], so curve values outside that range hold the end values.
                TempSpeedData.SourceFollowSpeed.Max_X = Mathf.Lerp(
                    TransitionDataStart.SourceFollowSpeed.Max_X, TransitionDataFinal.SourceFollowSpeed.Max_X, valNormalized);
                TempSpeedData.SourceFollowSpeed.Max_Y = Mathf.Lerp(
                    TransitionDataStart.SourceFollowSpeed.Max_Y, TransitionDataFinal.SourceFollowSpeed.Max_Y, valNormalized);
                TempSpeedData.TargetFollowSpeed.Max_X = Mathf.Lerp(
                    TransitionDataStart.TargetFollowSpeed.Max_X, TransitionDataFinal.TargetFollowSpeed.Max_X, valNormalized);
                TempSpeedData.TargetFollowSpeed.Max_Y = Mathf.Lerp(
                    TransitionDataStart.TargetFollowSpeed.Max_Y, TransitionDataFinal.TargetFollowSpeed.Max_Y, valNormalized);
                TempSpeedData.VectorUpFollowSpeed = Mathf.Lerp(
                    TransitionDataStart.VectorUpFollowSpeed, TransitionDataFinal.VectorUpFollowSpeed, valNormalized);

                if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
                {
                    MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraSpeedData = TempSpeedData;
                }
            }
        }

        // Just check if the Zoom-Out effect is in progress
        checkZoomOutEffect();

        // Just check if the Head-Bob effect is in progress
        checkHeadBobEffect();

        // Move the source
        if (CurrentSource != null && MonoSingleton<StageManager>.Instance.CurrentStageControl != null && MonoSingleton<StageManager>.Instance.CurrentStageControl.ControledStage.NoSmoothingSource)
        {
            // NoSmoothingSource snaps the source every frame. A missing stage control falls
            // through to smoothing.
            CameraSource.transform.position = CurrentSource.position;
        }
        else
        {
            if (CurrentSource != null)
            {
                // A zero distance is skipped, which also avoids normalising a zero vector below.
                float distSource = Vector3.Distance(CameraSource.transform.position, CurrentSource.position);
                if (distSource != 0f)
                {
                    // The speed of the following  camera's Source depends  on the distance between 
                    // Source and its objective
                    // If (CameraSpeedData == NULL) the speed is determined by the defined constant
                    float speedSource = (CameraSpeedData == null) ? DefaultSourceSpeed : CameraSpeedData.SourceFollowSpeed.Evaluate(distSource);
                    // Speed is looked up by the current distance, so the step changes as the gap
                    // changes. Example: a speed of 8 at 60 frames per second moves about 0.13
                    // units per frame.
                    float distDelta = speedSource * Time.deltaTime;
                    // Snapping on the final step keeps the source from overshooting and
                    // oscillating around CurrentSource.
                    if (distSource <= distDelta)
                    {
                        // Snap position if distance to move exceeds the distance of objects
                        CameraSource.transform.position = CurrentSource.position;
                    }
                    else
                    {
                        // Get normalized direction to the source and move it by the distance
                        Vector3 direction = (CurrentSource.position - CameraSource.transform.position).normalized;
                        CameraSource.transform.position += direction * distDelta;
                    }
                }
            }
        }

        // Move the Target
        if (CurrentTarget != null && MonoSingleton<StageManager>.Instance.CurrentStageControl != null && MonoSingleton<StageManager>.Instance.CurrentStageControl.ControledStage.NoSmoothingTarget)
        {
            // Same rules as the source: snap when the stage disables smoothing, otherwise ease by
            // distance.
            CameraTarget.transform.position = CurrentTarget.position;
        }
        else
        {
            if (CurrentTarget != null)
            {
                float distTarget = Vector3.Distance(CameraTarget.transform.position, CurrentTarget.position);
                if (distTarget != 0f)
                {
                    // The speed of the following  camera's Target depends  on the distance between 
                    // Target and its objective
                    // If (CameraSpeedData == NULL) the speed is determined by the defined constant
                    float speedTarget = (CameraSpeedData == null) ? DefaultTargetSpeed : CameraSpeedData.TargetFollowSpeed.Evaluate(distTarget);
                    float distDelta = speedTarget * Time.deltaTime;
                    if (distTarget <= distDelta)
                    {
                        // Snap position if distance to move exceeds the distance of objects
                        CameraTarget.transform.position = CurrentTarget.position;
                    }
                    else
                    {
                        // Get normalized direction to the target and move it by the distance
                        Vector3 direction = (CurrentTarget.position - CameraTarget.transform.position).normalized;
                        CameraTarget.transform.position += direction * distDelta;
                    }
                }
            }
        }

        // Rotate the head
        // If (CameraSpeedData == NULL) the speed is determined by the defined constant
        float speedUp = (CameraSpeedData == null) ? DefaultUpSpeed : CameraSpeedData.VectorUpFollowSpeed;
            // The up speed is converted to radians per frame, and a magnitude delta of 0 keeps the
            // current vector's length. Example: 45 degrees per second at 60 frames per second
            // turns 0.75 degrees per frame.
            VectorUpCurrent = Vector3.RotateTowards(VectorUpCurrent, VectorUpTarget, speedUp * Mathf.Deg2Rad * Time.deltaTime, 0.0f);
        // The camera is placed before LookAt because LookAt aims from the current position. Both
        // calls use this frame's eased source and target.
        CameraComponent.transform.position = CameraSource.transform.position;
        CameraComponent.transform.LookAt(CameraTarget.transform, VectorUpCurrent);
       
    }

    public override void Update()
    {
        base.Update();
        
        // An alpha of 0.01 or less counts as clear, and the full-screen image is switched off. Its
        // colour is refreshed only while it is visible.
        if (CurrentFadingColor.a <= 0.01f)
        {
            FadeImage.enabled = false;
        }
        else
        {
            // The fade texture ise enabled - initialise all the parameters
            FadeImage.enabled = true;
            FadeImage.color = CurrentFadingColor;
        }
    }

    /// <summary>
    /// This function will
    /// - transition from the read UI <c>CameraSpeedData</c> to the secret <c>CameraSpeedData</c> when the game mode game camera
    /// does to and vise versa when the UI
    /// - if <c>transitionTime</c> is given the transition will be smooth because a timer is used during it,
    /// otherwise the transition will be abrupt
    /// </summary>
    /// <param name="transitionTime">The time needed smoothly transit</param>
    /// <param name="transitionCurve">The curve to follow for the smooth transition </param>
    /// <param name="cameraSpeedDataForTransition">The start <c>CameraSpeedData</c></param>
    /// <param name="cameraSpeedDataFinal">The Final <c>CameraSpeedData</c></param>
    public void StartCameraSpeedTransition(float transitionTime, AnimationCurve transitionCurve,
                                            CameraSpeedData cameraSpeedDataForTransition, CameraSpeedData cameraSpeedDataFinal)
    {
        // A zero time applies the final data immediately and ends any transition in progress. That
        // data may be null, in which case LateUpdate falls back to the default speeds.
        if (transitionTime == 0)
        {
            // Abrupt transition - just set the final CameraSpeedData
            TransitionInProgress = false;
            if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
            {
                MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraSpeedData = cameraSpeedDataFinal;
            }
        }
        else
        {
            // Smooth transition - firstly assign all required values
            if ((cameraSpeedDataForTransition != null) && (cameraSpeedDataFinal != null))
            {
                TransitionInProgress = true;
                TransitionElapsedTime = 0f;
                TransitionTime = transitionTime;
                TransitionDataStart = cameraSpeedDataForTransition;
                TransitionDataFinal = cameraSpeedDataFinal;
                TransitionCurve = transitionCurve;

                // Set the curves for the dummy <c>CameraSpeedData</c> from the final data
                TempSpeedData.SourceFollowSpeed.Curve = cameraSpeedDataFinal.SourceFollowSpeed.Curve;
                TempSpeedData.TargetFollowSpeed.Curve = cameraSpeedDataFinal.TargetFollowSpeed.Curve;
            }
            else
            {
                // If something bad happened set the camera without transition
                TransitionInProgress = false;
                if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
                {
                    MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraSpeedData = cameraSpeedDataFinal;
                }
            }
        }
    }

    /// <summary>
    /// Method for forcedly turning  on the camera looking after special objects
    /// </summary>
    public void TurnCameraForSpecialObjectsOn()
    {
        if (CameraForSpecialObjects != null)
        {
            CameraForSpecialObjects.TurnCameraComponentOn();
        }
    }

    /// <summary>
    /// Method for forcedly turning Off the camera looking after special objects
    /// </summary>
    public void TurnCameraForSpecialObjectsOff()
    {
        if (CameraForSpecialObjects != null)
        {
            CameraForSpecialObjects.TurnCameraComponentOff();
        }
    }

    /// <summary>
    /// Method for forcedly turning  on the camera looking after Time Shifted objects
    /// </summary>
    public void TurnCameraForTimeShiftedObjectsOn()
    {
        if (CameraForTimeShiftedObjects != null)
        {
            CameraForTimeShiftedObjects.TurnCameraComponentOn();
        }
    }

    /// <summary>
    /// Method for forcedly turning Off the camera looking after Time Shifted objects
    /// </summary>
    public void TurnCameraForTimeShiftedObjectsOff()
    {
        if (CameraForTimeShiftedObjects != null)
        {
            CameraForTimeShiftedObjects.TurnCameraComponentOff();
        }
    }

    /// <summary>
    /// Method for forcedly turning  on the camera looking after Inventory BCKs objects
    /// </summary>
    public void TurnCameraForInventoryBckOn()
    {
        if (CameraForInventoryBck != null)
        {
            CameraForInventoryBck.TurnCameraComponentOn();
        }
    }

    /// <summary>
    /// Method for forcedly turning Off the camera looking after Inventory BCKs objects
    /// </summary>
    public void TurnCameraForInventoryBcksOff()
    {
        if (CameraForInventoryBck != null)
        {
            CameraForInventoryBck.TurnCameraComponentOff();
        }
    }
    /// <summary>
    /// Method used to initialise the Source and the Target for this camera
    /// </summary>
    private void InitialiseTargetAndSource()
    {
        // Check for the target
        if (_cameraTarget == null)
        {
            // Only missing objects are recreated. Assigning the parent keeps world position, so a
            // new object sits at the world origin. As children of the manager, they are destroyed
            // with it.
            GameObject tempTarget = new GameObject("CameraTarget");
            tempTarget.transform.parent = MonoSingleton<CameraManager>.Instance.transform;
            CameraTarget = tempTarget;
        }

        // Check for the source
        if (_cameraSource == null)
        {
            GameObject tempSource = new GameObject("CameraSource");
            tempSource.transform.parent = MonoSingleton<CameraManager>.Instance.transform;
            CameraSource = tempSource;
        }        
    }

    /// <summary>
    /// A method useful when we want to apply a specific <c>StageLightData</c> on the camera instance
    /// </summary>
    /// <param name="stageLightData">The <c>StageLightData</c> to apply</param>
    public void ApplyLightData(StageLightData stageLightData)
    {
        if (stageLightData == null)
        {
            return;
        }

        // Apply the parameters to the Lightsource monobehaviour
        CameraLight.range = stageLightData.Range;
        CameraLight.color = stageLightData.Color;
        CameraLight.intensity = stageLightData.Intensity;
        CameraLight.bounceIntensity = stageLightData.BounceIntensity;
    }

    /// <summary>
    /// A method for grabbing parameters from the camera's Light component and filling an instance of <c>StageLightData</c>
    /// with the gained data from the Light Compoent
    /// </summary>
    /// <param name="stageLightData">The <c>StageLightData</c> to fill</param>
    public void FillLightDataFromCameraLight(StageLightData stageLightData)
    {
        if (stageLightData == null)
        {
            return;
        }

        // Fill our StageLightData variable that controls the instance's properties from
        // the actual LightSource monobehaviour's parameters
        stageLightData.Range = CameraLight.range;
        stageLightData.Color = CameraLight.color;
        stageLightData.Intensity = CameraLight.intensity;
        stageLightData.BounceIntensity = CameraLight.bounceIntensity;
    }      

    /// <summary>
    /// Sets the position for the follower camera - Source and Target - without any smoothing
    /// </summary>
    public void InstantTransition()
    {
        // Snaps the source, target and up vector with no easing. The camera transform itself
        // follows in the next LateUpdate.
        MonoSingleton<CameraManager>.Instance.UpdateCameraManager();
        if (CurrentSource != null)
        {
            CameraSource.transform.position = CurrentSource.position;
        }
        if (CurrentTarget != null)
        {
            CameraTarget.transform.position = CurrentTarget.position;
        }
        VectorUpCurrent = VectorUpTarget;
    }

    /// <summary>
    /// Method for settign the Fading Effect for the CameraFade - this will start a coroutine for the Camera fading
    /// The coroutine will change the color of the fade image during a specific amount of time 
    /// </summary>
    /// <param name="endColor">The final color for the fade texture</param>
    /// <param name="duration">The total time that coroutine will take</param>
    /// <param name="curve">The curve to follow during fading</param>
    /// <param name="sort">The sorting order from the canvas used for fading</param>
    public void StartCameraFading(Color endColor, float duration, AnimationCurve curve, int sort)
    {
        // Stops every coroutine on this component, so a running fade is cut off and the new one
        // starts from the colour it had reached.
        StopAllCoroutines();
        StartCoroutine(CameraFadingEffect(endColor, duration, curve, sort));
    }

    /// <summary>
    /// Coroutine for the camera fading
    /// </summary>
    /// <returns>IEnumerator</returns>
    IEnumerator CameraFadingEffect(Color endColor, float duration, AnimationCurve curve, int sort)
    {
        // Check for NULL referece for the canvas
        if (fadeCanvas != null)
        {
            // Set the passed sorting order
            fadeCanvas.sortingOrder = sort;
        }

        // Starting from the current colour lets an interrupted fade continue without a jump.
        Color startFadingColor = CurrentFadingColor;

        // A zero or negative duration jumps straight to endColor.
        if (duration > 0)
        {
            float elapsedTime = 0.0f;

            // Samples the curve for t up to 1. The frame that passes duration exits the loop, and
            // the assignment after it lands exactly on endColor. Example: duration 1 with 0.3 s
            // frames samples 0, 0.3, 0.6 and 0.9, then sets the end colour.
            while (elapsedTime <= duration)
            {
                CurrentFadingColor = Color.Lerp(startFadingColor, endColor, curve.Evaluate(elapsedTime / duration));

                elapsedTime += Time.deltaTime;
                yield return null; 
            }
        }

        CurrentFadingColor = endColor;
    }

    /// <summary>
    /// A method for turning the Bloom effect of The House
    /// </summary>
    /// <param name="enabled">If <c>true</c> the effect will turn on, otherwise it will be turned off</param>
    public void Effect_TheHouseEffect_BloomEnable(bool enabled)
    {
        TheHousePostEffect.UseBLOOM = enabled;
    }

    /// <summary>
    /// A method for turning the DepthOfField effect of The House
    /// </summary>
    /// <param name="enabled">If <c>true</c> the effect will turn on, otherwise it will be turned off</param>
    public void Effect_TheHouseEffect_DOFEnable(bool enabled)
    {
        TheHousePostEffect.UseDOF = enabled;
    }

    /// <summary>
    /// A method for intialising the <c>TheHousePostEffect</c> Bloom effect
    /// </summary>
    /// <param name="curve">The intensity curve</param>
    /// <param name="duration">The duration that the curve will be followed</param>
    /// <param name="intensity">Final intensity value</param>
    public void Effect_TheHouseEffectBloom_InitValues(AnimationCurve curve, float duration, float intensity)
    {
        TheHousePostEffect.setValuesForPostProcessEfectBloom(curve, duration, intensity);
    }

    /// <summary>
    /// A method for getting the Prefered Bloom Effect
    /// </summary>
    /// <returns>The prefered bloom intensity for the camera</returns>
    public float Effect_TheHouseEffectBloom_GetPreferedBloomIntensity()
    {
        return TheHousePostEffect.preferedBloomIntensity;
    }

    /// <summary>
    /// A method for intialising the <c>TheHousePostEffect</c> DepthOfField effect
    /// </summary>
    /// <param name="curve">The intensity curve</param>
    /// <param name="duration">The duration that the curve will be followed</param>
    /// <param name="finalDOFWidth">Final DOF width value</param>
    /// <param name="finalDOFOffset">Final DOF offset value</param>
    public void Effect_TheHouseEffectDOF_InitValues(AnimationCurve curve, float duration,
                                                    float finalDOFWidth, float finalDOFOffset)
    {
        TheHousePostEffect.setValuesForPostProcessEfectDepthOfField(curve, duration, finalDOFWidth, finalDOFOffset);
    }

    /// <summary>
    /// A method for enableing TheHouse Post Process effect component attached to this Camera
    /// </summary>
    public void Effect_TheHousePostEffect_Enabled()
    {
        // Simply call the PostEffectManager's "Routine" the will take care for all necessary stuff
        TheHousePostEffect.postEffectScriptEnabled();
    }

    /// <summary>
    /// A method for Disabling TheHouse Post Process effect component attached to this Camera
    /// </summary>
    public void Effect_TheHousePostEffect_Disabled()
    {
        // Simple call the PostEffectManger's "Routine" that will take care for all necessary stuff
        TheHousePostEffect.postEffectScriptDisabled();
    }

    /// <summary>
    /// A method for getting all the parameters needed for the Camera FieldOfView Effect
    /// </summary>
    /// <param name="fov">The FieldOfVive property</param> 
    public void Effect_FieldOfView_GetParameters(out float fov)
    {
        fov = CameraComponent.fieldOfView;
    }

    /// <summary>
    /// A method for settings to the FOV Effect
    /// </summary>
    /// <param name="fov">The FieldOfVive property</param> 
    public void Effect_FieldOfView_SetParameters(float fov)
    {
        // Applies the parameters to the Camera
        CameraComponent.fieldOfView = fov;
        CameraForSpecialObjects.CameraComponent.fieldOfView = fov;
        CameraForTimeShiftedObjects.CameraComponent.fieldOfView = fov;
        CameraForInventoryBck.CameraComponent.fieldOfView = fov;
    }

    /// <summary>
    /// Method for forcedly setting the parameters for the cameras attached to the game - ClearFlags, ClearFlagsColor
    ///     CullMask and CullMask for the other two cameras
    /// </summary>
    /// <param name="PrimCamera_ClearFlags">The current ClearFlags for the Primacy Cameras - must be passed again, otherwise the other camera will be falue to show during transition</param>
    /// <param name="PrimCamera_ClearFlagsColor">The current ClearFlagsColor for the Primacy Camera</param>
    /// <param name="PrimCamera_CullMask">The current CullMask for the Primacy Camera - must be passed again, otherwise the other camera will be falue to show during transition</param>
    /// <param name="SecCameraSpecObj_CullMask">The CullMask for the secondary camera looking after Special Objects</param>
    /// <param name="SecCameraTimeShifted_CullMask">The CullMask for the secondary camera looking after Time Shifted Objects</param>
    public void SetCamerasParams(CameraClearFlags PrimCamera_ClearFlags, Color PrimCamera_ClearFlagsColor, LayerMask PrimCamera_CullMask, LayerMask SecCameraSpecObj_CullMask, LayerMask SecCameraTimeShifted_CullMask)
    {

        // All this manually assigned becuase it turned out to be more cumbersome to create temp variables than just to assign them once again....
        CameraComponent.clearFlags = PrimCamera_ClearFlags;
        CameraComponent.backgroundColor = PrimCamera_ClearFlagsColor;
        CameraComponent.cullingMask = PrimCamera_CullMask;

        // The inventory background camera's mask is not changed here.
        if (CameraForSpecialObjects != null)
        {
            CameraForSpecialObjects.CameraComponent.cullingMask = SecCameraSpecObj_CullMask;
        }

        if (CameraForTimeShiftedObjects != null)
        {
            CameraForTimeShiftedObjects.CameraComponent.cullingMask = SecCameraTimeShifted_CullMask;
        }        
    }

    /// <summary>
    /// A method for modifing the an offset on the CameraSource's position
    /// </summary>
    /// <param name="size">Spheric shaped offset (UnityEngine.Random.insideUnitSphere like) with radius of 'size'</param>
    public void CameraNudge_SphericalSource(float size)
    {
        // Translate moves in the object's local space; nothing here rotates the source, so that
        // matches the world axes. The follow step in LateUpdate then pulls the source back toward
        // CurrentSource.
        Vector3 movementCoord = Random.insideUnitSphere * size;
        CameraSource.transform.Translate(movementCoord);
    }

    /// <summary>
    /// A method for modifing the an offset on the CameraTarget's position
    /// </summary>
    /// <param name="size">Spheric shaped offset (UnityEngine.Random.insideUnitSphere like) with radius of 'size'</param>
    public void CameraNudge_SphericalTarget(float size)
    {
        Vector3 movementCoord = Random.insideUnitSphere * size;
        CameraTarget.transform.Translate(movementCoord);
    }

    /// <summary>
    /// A method for initialising the HeadBob effect
    /// </summary>
    /// <param name="time">Timeout for the effect</param>
    /// <param name="speed">Translation speed</param>
    public void CameraHeadBob(float time, float speed)
    {
        // Lifts the source in each LateUpdate for the given seconds. Example: speed 2 for 0.5 s
        // raises it by up to one unit, less whatever the follow step pulls back in the same
        // frames.
        HeadBobEffectEnabled = true;
        HeadBobEffectElapsedTime = 0;
        timeHeadBobEffect = time;
        speedHeadBobEffect = speed;
    }

    /// <summary>
    /// A method for checking if the Head-Bob effect is in progress - if it's it will do all the necessary actions
    /// to simulate a head-bob movement
    /// </summary>
    void checkHeadBobEffect()
    {
        if (HeadBobEffectEnabled)
        {
            HeadBobEffectElapsedTime += Time.deltaTime;

            if (HeadBobEffectElapsedTime >= timeHeadBobEffect) // Head-Bob effect is done
            {
                HeadBobEffectEnabled = false;
                timeHeadBobEffect = 0;
                speedHeadBobEffect = 0;
            }
            else // Head-Bob effect is in progress
            {
                // Update the movement for the player
                Vector3 movementCoord = GeneralMath.VECTOR3_UP * Time.deltaTime * speedHeadBobEffect;
                CameraSource.transform.Translate(movementCoord);
            }
        }
    }

    /// <summary>
    /// A method for initialising the Zoom-Out effect
    /// </summary>
    /// <param name="time">Timeout for the effect</param>
    /// <param name="speed">Translation speed</param>
    public void CameraZoomOutEffect(float time, float speed)
    {
        ZoomOutEffectEnabled = true;
        ZoomEffectElapsedTime = 0;
        timeZoomEffect = time;
        speedZoomEffect = speed;
    }

    /// <summary>
    /// A method for checking if the Zoom-Out effect is in progress - if it's it will do all the necessary actions
    /// to simulate a Zoom-Out movement
    /// </summary>
    void checkZoomOutEffect()
    {
        if (ZoomOutEffectEnabled)
        {
            ZoomEffectElapsedTime += Time.deltaTime;

            if (ZoomEffectElapsedTime >= timeZoomEffect) // Zoom-Out effect is done
            {
                ZoomOutEffectEnabled = false;
                timeZoomEffect = 0;
                speedZoomEffect = 0;
            }
            else // Zoom-Out  effect is in progress
            {
                // Update the movement for the player
                Vector3 movementCoord = -(CameraTarget.transform.position - CameraSource.transform.position);
                movementCoord.Normalize();
                movementCoord = movementCoord * Time.deltaTime * speedZoomEffect;
                CameraSource.transform.Translate(movementCoord);
            }
        }
    }

    // Parameters of the Zoom-Out effect
    float timeZoomEffect;
    float speedZoomEffect;
    float ZoomEffectElapsedTime;
    bool ZoomOutEffectEnabled;

    // Parameters of the Head-Bob effect
    float timeHeadBobEffect;
    float speedHeadBobEffect;
    float HeadBobEffectElapsedTime;
    bool HeadBobEffectEnabled;

    // CAMERA TRANSITION 
    private bool TransitionInProgress;
    private float TransitionElapsedTime;
    private float TransitionTime;
    private CameraSpeedData TransitionDataStart;
    private CameraSpeedData TransitionDataFinal;
    private CameraSpeedData TempSpeedData;
    private AnimationCurve TransitionCurve;

    // Camera fading
    private Image FadeImage;
    private Color CurrentFadingColor = Color.clear;
    private Canvas fadeCanvas;
    /// <summary>
    /// Stays -1 until the pause menu first opens.
    /// </summary>
    private int FadeCanvasSortOrderbackup = -1;
}
