/*
 * Runs a board mini-game in which each switch is dragged along a line until its finish animator
 * fires. Awake stores each switch's original parent and subscribes one handler to each switch's
 * "before finish" animator and one to its "finish" animator. While the "before finish" animator's
 * phase is inside beforeFinish_1, the switch follows its action object and its line stays
 * accessible; outside that range it snaps back. When a finish animator fires, that switch is
 * marked finished and locked. The game is complete once every switch is finished.
 */
using System.Collections.Generic;
using UnityEngine;

public class CH3_BoardMiniGame : Base_MG_ActionAnimator {
    [Header ("MultiLinear")]
    [SerializeField]
    private ActionAnimatorMultiLinearMultiActionObject multiLinearAnim;

    /// <summary>
    /// Inspector entry for one switch: the object the player drags, the switch transform, its two
    /// trigger animators and the line ID passed to multiLinearAnim.
    /// </summary>
    [System.Serializable]
    private class SwitchComponent {
        [Header ("ActionObject")]
        public ActionObject actionObject;

        [Header ("MovingSwitch")]
        public Transform tSwitch;

        [Header ("LinearAnimatorFinish")]
        public ActionAnimatorTriggerMovableLinear linearAnimatorFinish;

        [Header ("LinearAnimatorBeforeFinish")]
        public ActionAnimatorTriggerMovableLinear linearAnimatorBFinish;

        [Header ("LineID")]
        public string uniqueID;

        /// <summary>
        /// Filled in Awake, so the switch can be returned to where it started after being
        /// reparented to its action object.
        /// </summary>
        [HideInInspector]
        public Transform oldParent;
        /// <summary>
        /// Set only in serveEndAnimator. It gates REFLNODE_setColliders and IsMGFinished.
        /// </summary>
        [HideInInspector]
        public bool isFinish = false;
    }

    /// <summary>
    /// Phase range of the "before finish" animator inside which the switch is attached to its
    /// action object.
    /// </summary>
    [Header ("Phases")]
    [SerializeField]
    private PhaseInfo beforeFinish_1;
    [SerializeField]
    private List<SwitchComponent> switchComp = new List<SwitchComponent> ();

    /// <summary>
    /// saveOldParents must run before any trigger event can reparent a switch; otherwise oldParent
    /// would record the action object instead.
    /// </summary>
    public override void Awake () {
        base.Awake ();
        setFinishEvent ();
        saveOldParents ();
    }

    private void saveOldParents () {
        for (int i = 0; i < switchComp.Count; i++) {
            switchComp[i].oldParent = switchComp[i].tSwitch.parent;
        }
    }

    private void setFinishEvent () {
        for (int i = 0; i < switchComp.Count; i++) {
            switchComp[i].linearAnimatorFinish.ImmediateTriggerEvent += LinearAnimator_ImmediateTriggerEvent;
            switchComp[i].linearAnimatorBFinish.ImmediateTriggerEvent += LinearAnimatorBFinish_ImmediateTriggerEvent;
        }
    }

    /// <summary>
    /// Both the animator and its animated object must match the entry, so an event only affects the
    /// switch it belongs to.
    /// </summary>
    private void LinearAnimatorBFinish_ImmediateTriggerEvent (ActionAnimatorTriggerBase animatorLinerar) {
        for (int i = 0; i < switchComp.Count; i++) {
            if (switchComp[i].linearAnimatorBFinish.Equals (animatorLinerar) && switchComp[i].actionObject.Equals (animatorLinerar.AnimatedActionObject)) {
                // In range, the switch is parented under the moving object and its line is made
                // accessible. Out of range, it goes back to its saved parent with a zero local
                // offset and its line is blocked.
                if (PhaseInfo.IsInPhaseRange (switchComp[i].linearAnimatorBFinish.CurrentPhase, beforeFinish_1)) {
                    switchComp[i].tSwitch.SetParent (switchComp[i].actionObject.transform);
                    multiLinearAnim.SetNotAccessible (switchComp[i].uniqueID, false);
                } else {
                    switchComp[i].tSwitch.SetParent (switchComp[i].oldParent);
                    switchComp[i].tSwitch.localPosition = Vector3.zero;
                    multiLinearAnim.SetNotAccessible (switchComp[i].uniqueID, true);
                }
            }
        }
    }

    /// <summary>
    /// All current input actions are cancelled before the switch is locked, so the drag ends at the
    /// finish point.
    /// </summary>
    private void LinearAnimator_ImmediateTriggerEvent (ActionAnimatorTriggerBase animatorLinerar) {
        InputActionManager.Instance.CancelCurrentAll ();
        serveEndAnimator (animatorLinerar);
        CheckEndMG ();
    }

    private void serveEndAnimator (ActionAnimatorTriggerBase animatorLinear) {
        for (int i = 0; i < switchComp.Count; i++) {
            if (switchComp[i].linearAnimatorFinish.Equals (animatorLinear)) {
                switchComp[i].isFinish = true;
                switchComp[i].actionObject.ActionObjectCollider.enabled = false;
                multiLinearAnim.SetNotAccessible (switchComp[i].uniqueID, true);
            }
        }
    }

    /// <summary>
    /// Turns colliders back on only for switches that are not finished, so finished switches can
    /// never be grabbed again.
    /// </summary>
    public void REFLNODE_setColliders () {
        for (int i = 0; i < switchComp.Count; i++) {
            if (!switchComp[i].isFinish)
                switchComp[i].actionObject.ActionObjectCollider.enabled = true;
        }
    }

    /// <summary>
    /// Returns true only when every entry has isFinish set, and also returns true for an empty
    /// list.
    /// </summary>
    protected override bool IsMGFinished () {
        bool isFinished = true;

        for (int i = 0; i < switchComp.Count; i++) {
            if (!switchComp[i].isFinish) {
                isFinished = false;
                break;
            }
        }

        return isFinished;
    }
}
