/*
 * Event payload that carries one internal call value; EventType reports this class.
 */
using UnityEngine;
using System;

public class InternalCallEventData : BaseEventData
{
    public InternalCallEnum internalCall;

    public override Type EventType
    {
        get { return typeof(InternalCallEventData); }
    }
}
