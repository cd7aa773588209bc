/*
 * Event payload that carries the player's new power; EventType reports this class.
 */
using UnityEngine;
using System;

public class PlayerPowerEventData : BaseEventData
{
    public PlayerPowersEnum playerPower;
    
    public override Type EventType
    {
        get { return typeof(PlayerPowerEventData); }
    }
}
