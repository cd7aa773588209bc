/*
 * Defines AudioTypeEnum, which sorts audio into music, ambient and sound.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

public enum AudioTypeEnum
{
    Music = 0,
    Ambient = 1,
    Sound = 2,
}
