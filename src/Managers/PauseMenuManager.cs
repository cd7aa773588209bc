/*
 * Toggles the pause menu. Opening shows the pause panel, pushes the init panel, sets timeScale to
 * 0, pauses audio and raises the event with true. Closing destroys objects tagged ModalPanel,
 * starts a delayed close, empties the panel stack and restores time and audio. The flag and the
 * false event wait for the panel's DelayedCloseFinished callback, so PauseMenuShowed stays true
 * during the close animation. Init must run first to register the exclusion zone and subscribe to
 * that callback.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class PauseMenuManager : MonoSingleton<PauseMenuManager>
{
    public delegate void PauseMenuChangedEventHandler(bool pauseMenuShowed);

    /// <summary>
    /// Raised with true as soon as the menu opens, and with false only after the close animation
    /// finishes.
    /// </summary>
    public event PauseMenuChangedEventHandler PauseMenuChangedEvent;

    #region CONST

    private const string MODAL_PANEL = "ModalPanel";

    #endregion

    #region SERIALIZABLE

    [SerializeField]
    private Animator initPanel;

    [SerializeField]
    private RectTransform exclusionZonePanel;

    [SerializeField]
    private BaseAnimationUI pausePanel;

    #endregion

    #region PUBLIC

    public bool PauseMenuShowed
    {
        get { return pauseMenuShowed; }
    }

    #endregion

    #region PRIVATE

    #region FIELDS

    private bool pauseMenuShowed = false;

    #endregion

    #endregion

    #region MONO_SINGLETON

    public override void Init()
    {
        base.Init();

        MonoSingleton<InputManagerAdvanced>.Instance.RegisterNewGameZone(InputManagerAdvanced.GameZoneType.PausePanel, exclusionZonePanel);

        pausePanel.DelayedCloseFinished += PausePanel_DelayedCloseFinished;
    }

    private void PausePanel_DelayedCloseFinished()
    {
        pauseMenuShowed = false;
        if (PauseMenuChangedEvent != null)
            PauseMenuChangedEvent(false);
    }

    #endregion



    /// <summary>
    /// Always zeroes the camera movement trend; a call that matches neither branch does nothing
    /// else.
    /// </summary>
    public void PauseMenu()
    {
        MonoSingleton<CameraManager>.Instance.CameraMovementTrend = GeneralMath.VECTOR3_ZERO;

        if (!pauseMenuShowed && (!pausePanel.gameObject.activeInHierarchy || pausePanel.panelInClosedState()))
        {
            pauseMenuShowed = true;

            pausePanel.activateGUI();
            pausePanel.OpenAnimationPanel(false);
            MonoSingleton<UIPanelsManager>.Instance.OpenPanel_PUSH(initPanel);

            Time.timeScale = 0;
            MonoSingleton<AudioManager>.Instance.PauseAll(true);

            if (PauseMenuChangedEvent != null)
                PauseMenuChangedEvent(true);
        }
        else if (pausePanel.panelInOpenedState())
        {
            // Removes modal dialogs opened over the pause menu so none are left behind after it
            // closes.
            GameObject[] modalPanelPanes = GameObject.FindGameObjectsWithTag(MODAL_PANEL);
            for (int i = 0; i < modalPanelPanes.Length; i++) {
                GameObject.Destroy(modalPanelPanes[i]);
            }

            pausePanel.DelayedClosePanel(true, false);
            MonoSingleton<UIPanelsManager>.Instance.closedAllPanelsOnStack();

           
            // Time and audio resume when the close starts, not when its animation ends.
            Time.timeScale = 1;
            MonoSingleton<AudioManager>.Instance.UnPauseAll(true);
       
        }
    }

    /// <summary>
    /// Resets timeScale so destroying the manager while paused does not leave the game frozen.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        Time.timeScale = 1;
    }

}
