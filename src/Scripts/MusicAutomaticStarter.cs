/*
 * Plays a random music item from a list at random intervals. A countdown starts at a random wait;
 * when it reaches zero a random name is sent to AudioManager, and the MusicStarted event resets
 * the countdown to the clip length plus a fresh random wait.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicAutomaticStarter : MonoBehaviour
{
    [Header("Pozor! Itemy musia mat spravne AUDIO OBJECTY !")]
    public List<string> MusicAudioItems = new List<string>();

    [Range(0f, 1000f)]
    public float MinWaitAfterLastMusic = 30f;

    [Range(0f, 1000f)]
    public float MaxWaitAfterLastMusic = 180f;
    private float PlayNextMusicIn = 5f;

    void Awake()
    {
        MonoSingleton<AudioManager>.Instance.MusicStarted += Instance_MusicStarted;
        PlayNextMusicIn = GetNextRandomSeconds();        
    }
    

    float GetNextRandomSeconds()
    {
        return Random.Range(MinWaitAfterLastMusic, MaxWaitAfterLastMusic);
    }

    // Update is called once per frame
    void Update()
    {
        PlayNextMusicIn -= Time.deltaTime;
        // If no music actually starts, for example with an empty list or an unknown name, the
        // countdown stays at or below zero and a play is attempted every frame.
        if (PlayNextMusicIn <= 0f)
        {
            PlayNextMusic();            
        }
    }

    void PlayNextMusic()
    {
        if (MusicAudioItems.Count <= 0) return;

        MonoSingleton<AudioManager>.Instance.PlayAudioMusic(MusicAudioItems[Random.Range(0, MusicAudioItems.Count)]);
    }


    void Instance_MusicStarted(float clipLenght)
    {
        // Example: a 120 s clip with a 45 s draw gives 165 s until the next track.
        PlayNextMusicIn = clipLenght + GetNextRandomSeconds();
    }

}
