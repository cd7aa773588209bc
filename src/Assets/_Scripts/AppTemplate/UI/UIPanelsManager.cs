/*
 * Keeps a stack of UI panels driven by Animators with an "Open" bool, so that only the top panel
 * is shown and every change between panels is animated. Start opens the first panel: one panel if
 * a current profile exists, another if there is none. Opening a panel pushes and activates it at
 * once. A coroutine then plays the previous top's close to its "Closed" state, deactivates it,
 * sets the new panel's Open to true and selects its first usable control. Closing does the same in
 * reverse with the panel underneath. The EventSystem is disabled while a close animation plays,
 * and a flag stops the stack-trimming overload from starting a second swap. The parameter hashes
 * are computed in Start, so Start must run before any panel is opened.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIPanelsManager : MonoSingleton<UIPanelsManager>
{
    // Pro indentifikaci datových element
    private const string OpenParamName = "Open";

    // Pro indentifikaci animačních stavu
    private const string StringClosedStateName = "Closed";
    private const string StringOpenedStateName = "Opened";
    /// <summary>
    /// Hash of "Closed". The coroutine compares it with the short name hash of the current state on
    /// layer 0.
    /// </summary>
    private int ClosedStateName;

    /// <summary>
    /// Panel opened in Start when ProfileManager already has a current profile.
    /// </summary>
    [SerializeField] private Animator _uiOpenOnInit;
    /// <summary>
    /// Panel opened in Start instead when there is no current profile.
    /// </summary>
    [SerializeField] private Animator _uiOpenOnFirstRunApplication;

    public ModalPanel ModalPanelPrefab;
    ModalPanel ModalPanelInstance;

    public LocalisationKey MP_ModalPanel_Time_HeadKey;
    public LocalisationKey MP_ModalPanel_Time_TextKey;

    [SerializeField]
    private EventSystem eventsSystem;

    /// <summary>
    /// The top entry is the visible panel. Entries below it stay in the stack but their GameObjects
    /// are deactivated.
    /// </summary>
    private Stack<Animator> _uiStack = new Stack<Animator>();

    /// <summary>
    /// Pomocná proměnná pro uložení Id parametru animačního stavu Visible/UnVisible
    /// </summary>
    private int OpenParameterId;

    /// <summary>
    /// informace o tom jestli prave probiha odebirani panelu ze stacku
    /// </summary>
    private bool panelOnStackIsRemoving;

    //----

    public Animator UIOpenOnInit
    {
        get
        {
            return _uiOpenOnInit;
        }
        set
        {
            _uiOpenOnInit = value;
        }
    }

    public Animator UIOpenFirstRunApllication
    {
        get
        {
            return _uiOpenOnFirstRunApplication;
        }
        set
        {
            _uiOpenOnFirstRunApplication = value;
        }
    }

    public delegate void PanelsManagerPanel();
    /// <summary>
    /// Raised by the swap coroutine after the outgoing panel has been deactivated and just before
    /// the incoming panel's Open is set.
    /// </summary>
    public event PanelsManagerPanel openPanelAnimation;
    /// <summary>
    /// Raised by the swap coroutine before the outgoing panel's Open is cleared.
    /// </summary>
    public event PanelsManagerPanel closePanelAnimation;

    public override void Start()
    {
        OpenParameterId = Animator.StringToHash(OpenParamName);
        ClosedStateName = Animator.StringToHash(StringClosedStateName);

        if (MonoSingleton<ProfileManager>.Instance.CurrentProfile != null)
        {
            OpenPanel_PUSH(UIOpenOnInit);
        }
        else
        {
            OpenPanel_PUSH(UIOpenFirstRunApllication);
        }

    }

    //---------------------------------------------------------

    public void OpenPanel_PUSH(Animator anim)
    {
        if (anim == null)
        {
            return;
        }

        // With a panel already open, the new one is pushed and activated now, but its Open stays
        // false until the coroutine has closed the previous one. With an empty stack it opens
        // immediately, with no animation to wait for.
        if (_uiStack.Count  > 0)
        {
            Animator previous = _uiStack.Peek();

            activateAndPushAnimator(anim, true);

            StartCoroutine(DisablePanelDeleyedAndActivateNewOne(previous, anim));
        }
        else
        {
            activateAndPushRunAnimator(anim);
        }
    }

    public int countStack()
    {
        return _uiStack.Count;
    }

    //-------------------------------------

    void ModalPanelInstance_infromThatItIsActive_confirm()
    {
        // Unsubscribes first, so a repeated confirm click cannot open the panel a second time. The
        // modal is destroyed after 3 seconds and the reference is dropped.
        ModalPanelInstance.modalPanelconfirmClick -= (ModalPanelInstance_infromThatItIsActive_confirm);

        OpenPanel_PUSH(UIOpenOnInit);

        Destroy(ModalPanelInstance.gameObject, 3.0f);

        ModalPanelInstance = null;
    }

    public Animator StackPeek()
    {
        // Stack.Peek throws InvalidOperationException when no panel is open.
        return _uiStack.Peek();
    }

    //----

    public void OpenPanel_PUSH(Animator anim, Animator deleteUntil)
    {
        if (anim == null)
        {
            return;
        }

        if (_uiStack.Count > 0)
        {


            // While a swap started here is still running, the whole call is ignored and anim is
            // not pushed. The coroutine clears the flag.
            if (!panelOnStackIsRemoving)
            {
                panelOnStackIsRemoving = true;

                Animator previous = _uiStack.Peek();
                //musime smazat obraz stacku od daneho panelu

                Animator remove = null;

                // Pops entries up to and including deleteUntil, without deactivating them. The
                // count is taken before the loop, so Pop never runs on an empty stack. If
                // deleteUntil is absent, every entry is popped. Example: with A, B, C (C on top)
                // and deleteUntil B, the loop pops C and then B, and A remains under the new
                // panel. C is still the panel the coroutine closes.
                if (deleteUntil != null)
                {
                    //projedeme stack a vsechny polozky co mel pred timto panelem je odebereme z kolekce, doufam ze zbyde jen chtena polozka
                    for (int i = 0, lenght = _uiStack.Count; i < lenght; i++)
                    {
                        remove = _uiStack.Pop();

                        if (remove.Equals(deleteUntil))
                        {
                            break;
                        }
                    }
                }


                activateAndPushAnimator(anim, true);

                StartCoroutine(DisablePanelDeleyedAndActivateNewOne(previous, anim));
            }
        }
        else
        {
            activateAndPushRunAnimator(anim);
        }
    }

    public void ClosePanel_POP()
    {
        if (UIStack.Count == 0)
        {
            return;
        }

        // Zavřu current okno pro (animaci a následné schování z hierarchie)
        Animator anim = UIStack.Pop();

        // The panel below is already in the stack, so it is activated without a second push and
        // then opened once the popped panel finishes closing.
        if (_uiStack.Count > 0)
        {
            Animator previous = _uiStack.Peek();

            activateAndPushAnimator(previous, false);
            StartCoroutine(DisablePanelDeleyedAndActivateNewOne(anim, previous));
        }
        else
        {
            // The last panel closes without waiting for its animation.
            anim.SetBool(OpenParameterId, false);
            anim.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// IEnumerator, který vypne otevřený dialog po skončení animace
    /// </summary>
    /// <param name="anim"></param>
    /// <returns></returns>
    IEnumerator DisablePanelDeleyedAndActivateNewOne(Animator anim, Animator newAnim)
    {
        // Both branches disable input through the EventSystem for the length of the close
        // animation. The second branch also logs when a selection is already in progress.
        if (!eventsSystem.alreadySelecting)
        {
            eventsSystem.enabled = false;
        }
        else
        {
            eventsSystem.enabled = false;
            Logging.Log("Moznost bugu pokud odkomentuju ten system.enabled ale nevim jake jine reseni, unity je v pici z toho. Nevim jak jinak vyresit takze bud vypnout ten enabled nad timto logem, ale coz sice odstrani error od unity ale je tam moznost bugu protoze neni vypnuty event system. A nebo to nechat tak a jebat a nebo jinak ale netusim jak jinak", LoggingTagsEnum.DEBUG, LoggingPriorityEnum.DEBUG, LoggingColorsEnum.DEFAULT, 11);
        }

        if (closePanelAnimation != null)
        {
            closePanelAnimation.Invoke();
        }

        //vypnutí pod panelu
        anim.SetBool(OpenParameterId, false);

        // Polls once per frame until layer 0 is out of any transition and its state is "Closed".
        // The controller needs such a state reachable with Open false. Without it the loop never
        // ends, and input stays disabled with the flag still set.
        bool closedStateReached = false;
        while (!closedStateReached)
        {
            if (!anim.IsInTransition(0))
            {
                closedStateReached = anim.GetCurrentAnimatorStateInfo(0).shortNameHash == ClosedStateName;
            }

            yield return null;
        }

        anim.gameObject.SetActive(false);
        //enabled up panelu
        eventsSystem.enabled = true;

        if (openPanelAnimation != null)
        {
            openPanelAnimation.Invoke();
        }

        newAnim.SetBool(OpenParameterId, true);
        panelOnStackIsRemoving = false;

        // Moves the selection into the newly opened panel.
        GameObject go = FindFirstEnabledSelectable(newAnim.gameObject);
        SetSelected(go);
    }

    public void closedAllPanelsOnStack()
    {
        // Deactivates every panel in the stack without animation. Their Open parameters are left
        // as they were.
        for (int a = 0, count = _uiStack.Count; a < count; a++)
        {
            Animator anim = _uiStack.Pop();
            anim.gameObject.SetActive(false);
        }
        _uiStack.Clear();
    }

    private void activateAndPushRunAnimator(Animator anim)
    {
        _uiStack.Push(anim);
        anim.gameObject.SetActive(true);
        anim.SetBool(OpenParameterId, true);

        GameObject go = FindFirstEnabledSelectable(anim.gameObject);
        SetSelected(go);
    }

    /// <summary>
    /// push is false when the panel being shown is already in the stack.
    /// </summary>
    private void activateAndPushAnimator(Animator anim,bool push)
    {
        if (push)
            _uiStack.Push(anim);

        anim.gameObject.SetActive(true);
    }

    private static GameObject FindFirstEnabledSelectable(GameObject gameObject)
    {
        GameObject go = null;
        // The true argument also collects inactive children, but IsActive filters them out. The
        // first active, interactable match in hierarchy order wins, and the result is null if none
        // qualifies.
        var selectables = gameObject.GetComponentsInChildren<Selectable>(true);
        for (int i = 0; i < selectables.Length; ++i)
        {
            if (selectables[i].IsActive() && selectables[i].IsInteractable())
            {
                go = selectables[i].gameObject;
                break;
            }
        }
        return go;
    }

    private void SetSelected(GameObject go)
    {
        // The selection is kept only when the current input module is a StandaloneInputModule.
        // With any other module it is cleared straight away.
        EventSystem.current.SetSelectedGameObject(go);
        var standaloneInputModule = EventSystem.current.currentInputModule as StandaloneInputModule;
        if (standaloneInputModule != null)
            return;

        EventSystem.current.SetSelectedGameObject(null);
    }

    private Stack<Animator> UIStack
    {
        get
        {
            return _uiStack;
        }
        set
        {
            // A null assignment is ignored, so the stack reference is never null.
            if (value == null)
                return;
            _uiStack = value;
        }
    }
}
