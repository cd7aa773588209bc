/*
 * Event payload that names the movable animator that moved and the kind of movement; EventType
 * reports this class.
 */
using UnityEngine;
using System;

public class AnimatorMovementEventData : BaseEventData
{
    public ActionAnimatorTriggerMovableBase ActionAnimator;

    public AnimatorMovementTypeEnum MovementType;

    public override Type EventType
    {
        get { return typeof(AnimatorMovementEventData); }
    }
}
