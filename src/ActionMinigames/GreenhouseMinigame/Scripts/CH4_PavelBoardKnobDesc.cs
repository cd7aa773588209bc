/*
 * Pairs a knob with the board movement direction recorded on entry; that direction is kept at
 * runtime only.
 */
using System;
using UnityEngine;

[Serializable]
public class CH4_PavelBoardKnobDesc
{
    public CH4_PavelBoardKnob Knob;
    [NonSerialized]
    public float direction;
}
