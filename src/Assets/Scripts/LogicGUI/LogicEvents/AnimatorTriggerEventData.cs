/*
 * Event payload that names the animator that fired a trigger and the trigger kind; EventType
 * reports this class.
 */
using UnityEngine;
using System;

public class AnimatorTriggerEventData : BaseEventData
{
    public ActionAnimatorTriggerBase ActionAnimator;

    public AnimatorTriggerTypeEnum TriggerType;

    public override Type EventType
    {
        get { return typeof(AnimatorTriggerEventData); }
    }
}
