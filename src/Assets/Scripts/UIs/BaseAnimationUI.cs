/*
 * Opens and closes a UI panel through its Animator by driving a bool parameter and reading the
 * Opened and Closed states on layer 0. When an out-of-render transform is set, the panel can be
 * reparented there while closed and moved back to its recorded parent and position on open.
 * DelayedClosePanel runs a coroutine that waits until Closed has settled, then optionally
 * deactivates and parks the panel and raises DelayedCloseFinished.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BaseAnimationUI : MonoBehaviour
{
    [SerializeField]
    Animator _panelAnimator;
    Animator PanelAnimator
    {
        get
        {
            return _panelAnimator;
        }
        set
        {
            _panelAnimator = value;
        }
    }

    [SerializeField]
    Transform outOfRenderPanel;

    RectTransform panelRectTransform;

    Transform oldParent;

    Vector3 oldLocalPosition;

    Vector2 oldAnchoredPosition;

    [SerializeField]
    bool setPanelsOutOfRenderOnInit = false;

    /// <summary>
    /// The names are hashed once in Awake, since SetBool and the state comparisons take integer
    /// hashes.
    /// </summary>
    private static readonly String StringSwitchParam = "ChangeState";
    private static readonly String StringClosedStateName = "Closed";
    private static readonly String StringOpenedStateName = "Opened";

    private int SwitchParam;
    private int ClosedStateName;
    private int OpenedStateName;

    public void Awake()
    {
        SwitchParam = Animator.StringToHash(StringSwitchParam);
        ClosedStateName = Animator.StringToHash(StringClosedStateName);
        OpenedStateName = Animator.StringToHash(StringOpenedStateName);

        // The original parent and positions are recorded before any reparenting so
        // OpenAnimationPanel can restore them; this branch needs PanelAnimator to be assigned.
        if (outOfRenderPanel != null)
        {
            panelRectTransform = PanelAnimator.GetComponent<RectTransform>();

            oldParent = PanelAnimator.transform.parent;
            oldLocalPosition = panelRectTransform.localPosition;
            oldAnchoredPosition = panelRectTransform.anchoredPosition;

            if (setPanelsOutOfRenderOnInit)
            {
                PanelAnimator.transform.SetParent(outOfRenderPanel);
                // SetParent keeps the world position by default, so the local position is zeroed
                // to sit at the parking transform's origin.
                panelRectTransform.localPosition = Vector3.zero;
            }
        }
    }

    public void deactivateGUI()
    {
        PanelAnimator.gameObject.SetActive(false);
    }

    public void activateGUI()
    {
        PanelAnimator.gameObject.SetActive(true);
    }

    public delegate void AnimationUIEventHandler();

    public event AnimationUIEventHandler DelayedCloseFinished;

    public void DelayedClosePanel(bool shouldDeactivateGui = true, bool getPanelOutOfRenderPosition = false)
    {
        // An inactive or missing Animator would not advance to Closed, so the wait would never
        // end; in that case nothing runs and no event fires.
        if (panelIsActive())
        {
            StartCoroutine(DelayedClose(shouldDeactivateGui, getPanelOutOfRenderPosition));
        }
    }

    public void OpenAnimationPanel(bool returnParentOnTheRenderPosition = false)
    {
        // Restoration happens even when the panel is inactive. Scale is reset to one because
        // reparenting with the world transform kept may have changed it.
        if (returnParentOnTheRenderPosition && outOfRenderPanel != null)
        {
            PanelAnimator.transform.SetParent(oldParent);
            panelRectTransform.localPosition = oldLocalPosition;
            panelRectTransform.anchoredPosition = oldAnchoredPosition;
            panelRectTransform.localScale = GeneralMath.VECTOR3_ONE;
        }

        if (panelIsActive())
        {
            PanelAnimator.SetBool(SwitchParam, true);
        }
    }

    public void CloseAnimationPanel()
    {
        if (panelIsActive())
        {
            PanelAnimator.SetBool(SwitchParam, false);
        }
    }

    public bool panelInClosedState()
    {
        return PanelAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == ClosedStateName;
    }

    public bool panelInOpenedState()
    {
        return PanelAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == OpenedStateName;
    }

    public bool panelIsActive()
    {
        // True only when the Animator exists and both it and its GameObject are active and
        // enabled.
        return !(PanelAnimator == null || !PanelAnimator.isActiveAndEnabled);
    }

    public bool checkTransitionLayer(int layer)
    {
        return PanelAnimator.IsInTransition(layer);
    }

    IEnumerator DelayedClose(bool shouldDeactivateGui = true, bool getPanelOutOfRenderPosition = false)
    {
        PanelAnimator.SetBool(SwitchParam, false);

        bool closedStateReached = false;
        while (!closedStateReached)
        {
            // During a transition the current state still reports the state being left, so Closed
            // is only checked once the layer has settled.
            if (!PanelAnimator.IsInTransition(0))
            {
                closedStateReached = PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName(StringClosedStateName);
            }
            yield return null;
        }

        if (shouldDeactivateGui)
        {
            deactivateGUI();
        }

        if (getPanelOutOfRenderPosition && outOfRenderPanel != null)
        {
            PanelAnimator.transform.SetParent(outOfRenderPanel);
            panelRectTransform.localPosition = Vector3.zero;
        }

        // Listeners are called after deactivation and reparenting, so they see the panel in its
        // final closed place.
        if (DelayedCloseFinished != null)
        {
            DelayedCloseFinished();
        }
    }
}
