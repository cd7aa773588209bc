/*
 * Event payload that carries one input call value; EventType reports this class.
 */
using UnityEngine;
using System;

public class InputCallEventData : BaseEventData
{
    public InputCallEnum inputCall;

    public override Type EventType
    {
        get { return typeof(InputCallEventData); }
    }
}
