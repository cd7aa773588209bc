/*
 * Describes the lines of a multi-line linear setup. The serializable design form is edited in the
 * inspector, and the in-game form also holds object references to neighbouring lines. Exit areas
 * name a phase, a target animator and the phase at which to enter it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class MultiLinerarLineDesignDesc
{
    public bool NotAccessible;
    public ActionAnimatorTriggerMovableLinear linearAnimator;
    public string uniqueID = string.Empty;
    public List<MultiLinerarExitAreaDesc> exitAreas = new List<MultiLinerarExitAreaDesc>( );
    /// <summary>
    /// Neighbours are named by their uniqueID strings.
    /// </summary>
    public List<string> neighbors = new List<string>( );

}

public class MultiLinerarLineInGameDesc
{
    public bool NotAccessible;
    public ActionAnimatorTriggerMovableLinear linearAnimator;
    public string uniqueID = string.Empty;
    public List<MultiLinerarExitAreaDesc> exitAreas = new List<MultiLinerarExitAreaDesc>();
    public List<string> neighbors = new List<string>();
    /// <summary>
    /// This class is not marked Serializable, so Unity does not save these references.
    /// </summary>
    public List<MultiLinerarLineInGameDesc> neigborsReferences = new List<MultiLinerarLineInGameDesc>();
}

[Serializable]
public class MultiLinerarExitAreaDesc
{
    public PhaseInfo phaseInfo;
    public ActionAnimatorTriggerMovableLinear exitTo;
    public PhaseInfo exitToPhase;
}
