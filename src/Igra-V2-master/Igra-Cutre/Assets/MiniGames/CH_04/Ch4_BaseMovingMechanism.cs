/*
 * Holds the Inspector-serialised state of one rotatable mechanism: its angular animator, the last
 * phase it rested in and three lists of phase ranges for the X, Y and C positions. Public
 * properties expose each field for reading and replacement, and nothing else acts on them here.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Ch4_BaseMovingMechanism {

    public enum Phase {
        X,
        Y,
        C,
    }
    /// <summary>
    /// Because this field is serialised, its starting value comes from the Inspector, and code can
    /// read or overwrite it through LastUsedPhase.
    /// </summary>
    [SerializeField]
    private Phase lastUsedPhase;

    [SerializeField]
    private ActionAnimatorTriggerMovableAngular angularAnimator;

    /// <summary>
    /// Each list may hold several ranges that all count as the same resting position.
    /// </summary>
    [SerializeField]
    private List<PhaseInfo> phasesX = new List<PhaseInfo> ();
    [SerializeField]
    private List<PhaseInfo> phasesY = new List<PhaseInfo> ();
    [SerializeField]
    private List<PhaseInfo> phasesC = new List<PhaseInfo> ();

    public ActionAnimatorTriggerMovableAngular AngularAnimator {
        get {
            return angularAnimator;
        }
        set {
            angularAnimator = value;
        }
    }
    public Phase LastUsedPhase {
        get {
            return lastUsedPhase;
        }
        set {
            lastUsedPhase = value;
        }
    }
    public List<PhaseInfo> PhasesX {
        get {
            return phasesX;
        }
        set {
            phasesX = value;
        }
    }
    public List<PhaseInfo> PhasesC {
        get {
            return phasesC;
        }
        set {
            phasesC = value;
        }
    }
    public List<PhaseInfo> PhasesY {
        get {
            return phasesY;
        }
        set {
            phasesY = value;
        }
    }
}
