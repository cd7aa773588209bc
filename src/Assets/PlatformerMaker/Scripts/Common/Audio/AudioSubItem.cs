/*
 * One clip choice inside an audio item, with its own volume multiplier and fade-in and fade-out
 * durations in seconds; AudioManager passes these to AudioObject.StartAudio when this entry is
 * picked, and a null clip means the entry is not played.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioSubItem
{
    #region PublicStatic

    public static readonly string Unset = "<- Waiting to be set ->";

    #endregion

    #region Public

    public float subItemFadeIn;

    public float subItemFadeOutOnStop;

    public float subItemVolume = 1.0F;

    #endregion

    #region Constructors

    public AudioSubItem(AudioClip audioClip)
    {
        subItemAudioClip = audioClip;
    }

    #endregion

    #region Methods
    public override string ToString()
    {
        return subItemAudioClip == null ? "NoAudioSubItem" : subItemAudioClip.name;
    }
    #endregion

    #region Serializable
    public AudioClip subItemAudioClip;
    #endregion
}
