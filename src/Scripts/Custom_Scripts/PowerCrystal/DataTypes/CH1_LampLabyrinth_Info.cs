/*
 * Enumerates four counter-clockwise angle steps, valued 0 to 3.
 */
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public enum CH1_LampLabyrinth_MG_Angle
{
    CCW0 = 0,
    CCW1 = 1,
    CCW2 = 2,
    CCW3 = 3
}
