/*
 * Serializable wrappers that combine the current phases of several simple animators into one true
 * or false condition.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AnimatorAndPhasesWrap {
  public ActionAnimatorTriggerMovableSimpleBase Animator;
  public PhaseInfo Phase;
  /// <summary>
  /// When false, the entry is inverted and counts as true while the animator is outside the phase
  /// range.
  /// </summary>
  public bool CorValue = true;
}

[System.Serializable]
public class GroupAnimatorAndPhasesWrap {
  public List<AnimatorAndPhasesWrap> Group = new List<AnimatorAndPhasesWrap>();
  public bool UseAnd = true;

  /// <summary>
  /// Each entry counts as true when the in-range test of its animator's phase equals CorValue. With
  /// UseAnd every entry must be true; without it any single entry is enough. An empty group gives
  /// true with UseAnd and false without it, and a null list gives false.
  /// </summary>
  public bool Evaluate() {
    if ( Group == null ) {
      return false;
    }

    bool val = UseAnd ? true : false;
    for ( int i = 0 ; i < Group.Count ; i++ ) {
      if ( UseAnd ) {
        bool tmpVal = PhaseInfo.IsInPhaseRange( Group[i].Animator.CurrentPhase, Group[i].Phase ) == Group[i].CorValue;
        val = val && tmpVal;
      }
      else {
        bool tmpVal = PhaseInfo.IsInPhaseRange( Group[i].Animator.CurrentPhase, Group[i].Phase ) == Group[i].CorValue;
        val = val || tmpVal;
      }
    }
    return val;
  }


}
