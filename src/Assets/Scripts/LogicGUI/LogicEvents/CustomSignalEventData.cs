/*
 * Event payload that carries a custom signal string; EventType reports this class.
 */
using UnityEngine;
using System;

public class CustomSignalEventData : BaseEventData
{
    public string CustomSignal = string.Empty;

    public override Type EventType
    {
        get { return typeof(CustomSignalEventData); }
    }
}
