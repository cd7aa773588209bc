/*
 * Serializable enum giving a knob's orientation as horizontal or vertical.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public enum CH4_PavelBoardKnobOrientationEnum
{
    Horizontal = 0,
    Vertical = 1,
}
