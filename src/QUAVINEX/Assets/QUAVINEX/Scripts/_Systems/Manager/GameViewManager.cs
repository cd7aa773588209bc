/*
 * Switches between the gameplay view and the inventory view. Each switch applies the inspector-set
 * clear flags, clear color and culling masks for the target view to CameraManager's current
 * primary camera, toggles occlusion culling, pauses or resumes 3D ambient sounds, and turns the
 * post effect off or back on. Each switch then raises GameViewChangedEvent. Each view has its own
 * set of camera values in the fields below.
 */
using UnityEngine;

public class GameViewManager : MonoSingleton<GameViewManager>
{
    public delegate void GameViewChangeDelegate(InGameViewEnum gameView);

    public event GameViewChangeDelegate GameViewChangedEvent;


    #region Private Variables
    [SerializeField]
    private LayerMask _secCameraSpecialObjects_GameView_CullMask;

    [SerializeField]
    private LayerMask _secCameraSpecialObjects_InvView_CullMask;

    [SerializeField]
    private LayerMask _secCameraTimeShiftObjects_GameView_CullMask;

    [SerializeField]
    private LayerMask _secCameraTimeShiftObjects_InvView_CullMask;

    [SerializeField]
    private LayerMask _primCamera_GameView_CullMask = 0;

    [SerializeField]
    private LayerMask _primCamera_InvView_CullMask = 0;

    [SerializeField]
    private CameraClearFlags _primCamera_GameView_ClearFlags = CameraClearFlags.Skybox;

    [SerializeField]
    private CameraClearFlags _primCamera_InvView_ClearFlags = CameraClearFlags.SolidColor;

    [SerializeField]
    private Color _primCamera_GameView_ClearFlagsColor = Color.black;

    [SerializeField]
    private Color _primCamera_InvView_ClearFlagsColor = Color.black;
    #endregion

    #region Properties
    public Color PrimCamera_InvView_ClearFlagsColor
    {
        get { return _primCamera_InvView_ClearFlagsColor; }
        set { _primCamera_InvView_ClearFlagsColor = value; }
    }

    public Color PrimCamera_GameView_ClearFlagsColor
    {
        get { return _primCamera_GameView_ClearFlagsColor; }
        set { _primCamera_GameView_ClearFlagsColor = value; }
    }

    public CameraClearFlags PrimCamera_InvView_ClearFlags
    {
        get { return _primCamera_InvView_ClearFlags; }
        set { _primCamera_InvView_ClearFlags = value; }
    }

    public CameraClearFlags PrimCamera_GameView_ClearFlags
    {
        get { return _primCamera_GameView_ClearFlags; }
        set { _primCamera_GameView_ClearFlags = value; }
    }

    public LayerMask SecCameraSpecialObjects_InvView_CullMask
    {
        get { return _secCameraSpecialObjects_InvView_CullMask; }
        set { _secCameraSpecialObjects_InvView_CullMask = value; }
    }

    public LayerMask SecCameraSpecialObjects_GameView_CullMask
    {
        get { return _secCameraSpecialObjects_GameView_CullMask; }
        set { _secCameraSpecialObjects_GameView_CullMask = value; }
    }

    public LayerMask PrimCamera_InvView_CullMask
    {
        get { return _primCamera_InvView_CullMask; }
        set { _primCamera_InvView_CullMask = value; }
    }

    public LayerMask PrimCamera_GameView_CullMask
    {
        get { return _primCamera_GameView_CullMask; }
        set { _primCamera_GameView_CullMask = value; }
    }

    public LayerMask SecCameraTimeShiftObjects_GameView_CullMask
    {
        get { return _secCameraTimeShiftObjects_GameView_CullMask; }
        set { _secCameraTimeShiftObjects_GameView_CullMask = value; }
    }

    public LayerMask SecCameraTimeShiftObjects_InvView_CullMask
    {
        get { return _secCameraTimeShiftObjects_InvView_CullMask; }
        set { _secCameraTimeShiftObjects_InvView_CullMask = value; }
    }

    /// <summary>
    /// The game starts in the gameplay view.
    /// </summary>
    private InGameViewEnum _currentGameViewState = InGameViewEnum.GamePlayView;
    public InGameViewEnum CurrentGameViewState
    {
        get
        {
            return _currentGameViewState;
        }
        private set
        {
            _currentGameViewState = value;
        }
    }
    #endregion

    /// <summary>
    /// Asking for the current view does nothing. The event argument is fixed for each branch:
    /// leaving GamePlayView reports InventoryView and leaving InventoryView reports GamePlayView,
    /// even when targetViewState is another value and no switch happened.
    /// </summary>
    public void ChangeGameView(InGameViewEnum targetViewState)
    {
        if (targetViewState == CurrentGameViewState)
        {
            return;
        }

        switch (CurrentGameViewState)
        {
            case InGameViewEnum.GamePlayView:
            {
                if (targetViewState == InGameViewEnum.InventoryView)
                {
                    ChangeFromGameViewToInventoryView();
                }

                if (GameViewChangedEvent != null)
                {
                    GameViewChangedEvent(InGameViewEnum.InventoryView);
                }
            }
            break;

            case InGameViewEnum.InventoryView:
            {
                if (targetViewState == InGameViewEnum.GamePlayView)
                {
                    ChangeFromInventoryViewToGameView();
                }

                if (GameViewChangedEvent != null)
                {
                    GameViewChangedEvent(InGameViewEnum.GamePlayView);
                }
            }
            break;

            // Any other current state only logs a warning and raises no event.
            default:
                {
                    Logging.LogWarning("GameViewManager changing game view to " + targetViewState.ToString() + " is not implemented!");
                }
                break;
        }
    }

    /// <summary>
    /// The state is set first. The camera changes apply only when a primary camera exists, while
    /// the audio pause and the post-effect change always run.
    /// </summary>
    private void ChangeFromGameViewToInventoryView()
    {
        CurrentGameViewState = InGameViewEnum.InventoryView;

        if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
        {
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraForInventoryBck.CameraComponent.useOcclusionCulling = false;
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraComponent.useOcclusionCulling = false;

            // Sets the primary camera's clear flags, clear color and culling mask together with
            // the culling masks of its two secondary cameras, which show special objects and
            // time-shift objects.
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.SetCamerasParams(PrimCamera_InvView_ClearFlags, PrimCamera_InvView_ClearFlagsColor, PrimCamera_InvView_CullMask, 
                SecCameraSpecialObjects_InvView_CullMask, SecCameraTimeShiftObjects_InvView_CullMask);
        }

        // pause out waterfalls sounds
        MonoSingleton<AudioManager>.Instance.Pause3DAmbientSounds();

        SaveDataFromGaveView();
    }

    private void ChangeFromInventoryViewToGameView()
    {
        CurrentGameViewState = InGameViewEnum.GamePlayView;

        if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
        {
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraForInventoryBck.CameraComponent.useOcclusionCulling = true;
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraComponent.useOcclusionCulling = true;

            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.SetCamerasParams(PrimCamera_GameView_ClearFlags, PrimCamera_GameView_ClearFlagsColor, PrimCamera_GameView_CullMask,
                SecCameraSpecialObjects_GameView_CullMask, SecCameraTimeShiftObjects_GameView_CullMask);

            // The flare layer is switched on only when returning to gameplay. The switch to
            // inventory does not change it.
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.FlareLayer.enabled = true;
        }

        // unpause out waterfalls sounds
        MonoSingleton<AudioManager>.Instance.UnPause3DAmbientSounds();


        LoadDataToGameView();
    }

    /// <summary>
    /// Only turns off the camera's post effect while the inventory is shown.
    /// </summary>
    private void SaveDataFromGaveView()
    {
        // optimization - it doesn't work with PostProcess+ChromaticAberration well
        if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
        {
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.Effect_TheHousePostEffect_Disabled();
        }
    }

    /// <summary>
    /// The post effect is turned back on only if the current quality preset has PostProcessOn set.
    /// </summary>
    private void LoadDataToGameView()
    {
        if (MonoSingleton<QualitySettingsManager>.Instance.CurrentQualitySettingsPreset.PostProcessOn == true)
        {
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.Effect_TheHousePostEffect_Enabled();
        }
    }
}
