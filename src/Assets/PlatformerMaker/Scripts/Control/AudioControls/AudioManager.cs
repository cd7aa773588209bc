/*
 * Singleton that plays named audio items by spawning one AudioObject per playback and tracking it
 * by kind: a single music object, a single ambient object and a growable array of sound slots.
 * PlayAudio resolves the item by name, picks a sub-item, enforces the instance limit, instantiates
 * the item's override object or the default one, registers it and then starts it. Update polls
 * every tracked object each frame, destroying finished ones, clearing their references and calling
 * MusicEnded when music finishes. The editor region keeps _audioItems sorted by name so
 * ContainsItem can binary-search, and stores the selected item and sub-item indices in
 * AudioManagerSelection.
 */
using System;
using UnityEngine;

public class AudioManager : MonoSingleton<AudioManager>
{
    /// <summary>
    /// PlayAudio raises this with the new music clip's length in seconds, just before the clip
    /// starts.
    /// </summary>
    public delegate void AudioItemStartedEventHandler(float clipLenght);
    public event AudioItemStartedEventHandler MusicStarted;

    /// <summary>
    /// Required for any playback: PlayAudio logs an error and plays nothing when this is unset,
    /// even if the item has its own override.
    /// </summary>
    [SerializeField]
    private AudioObject _defaultAudioObject;

    private AudioObject _currentMusicAudioObject;
    private AudioObject _currentAmbientAudioObject;

    [SerializeField]
    private AudioManagerSelection _audioManagerSelection = new AudioManagerSelection();

    [SerializeField]
    private AudioItem[] _audioItems = new AudioItem[0];

    /// <summary>
    /// Sound slots start at five; a null entry counts as free, and AddToFirstNotNullPosition
    /// appends when every slot is taken.
    /// </summary>
    private AudioObject[] _currentSoundAudioObjects = new AudioObject[5];

    #region PublicProperties

    public AudioManagerSelection AudioManagerSelection
    {
        get { return _audioManagerSelection; }
        private set { _audioManagerSelection = value; }
    }

    public AudioItem[] AudioItems
    {
        get { return _audioItems; }
        private set { if (value == null) return; _audioItems = value; }
    }

    public AudioObject DefaultAudioObject
    {
        get { return _defaultAudioObject; }
        set { _defaultAudioObject = value; }
    }

    public int NumberOfAudioItems { get { return AudioItems.Length; } }

    public AudioObject CurrentAmbientAudioObject
    {
        get { return _currentAmbientAudioObject; }
        private set { _currentAmbientAudioObject = value; }
    }

    public AudioObject CurrentMusicAudioObject
    {
        get { return _currentMusicAudioObject; }
        private set { _currentMusicAudioObject = value; }
    }

    #endregion

    #region PrivateProperties

    private enum AudioType : int
    {
        Music = 0,
        Sound = 1,
        Ambient = 2
    }

    private AudioObject[] CurrentSoundAudioObjects
    {
        get
        {
            return _currentSoundAudioObjects;
        }
        set
        {
            if (value == null)
                return;

            _currentSoundAudioObjects = value;
        }
    }

    #endregion

    #region Unity

    public override void Update()
    {
        base.Update();

        // Stopped objects set AudioFinished only after their fade-out, so destruction here waits
        // for the fade to complete.
        if (_currentMusicAudioObject != null && _currentMusicAudioObject.AudioFinished)
        {
            Destroy(_currentMusicAudioObject.gameObject);
            _currentMusicAudioObject = null;
            MusicEnded();
        }

        if (_currentAmbientAudioObject != null && _currentAmbientAudioObject.AudioFinished)
        {
            Destroy(_currentAmbientAudioObject.gameObject);
            _currentAmbientAudioObject = null;
        }

        for (int i = 0; i < _currentSoundAudioObjects.Length; i++)
        {
            if (_currentSoundAudioObjects[i] != null && _currentSoundAudioObjects[i].AudioFinished)
            {
                Destroy(_currentSoundAudioObjects[i].gameObject);
                _currentSoundAudioObjects[i] = null;
            }
        }
    }

    #endregion

    #region Common

    /// <summary>
    /// exceptAmbient spares only the single ambient object; sound slots flagged Is3DAmbientSound
    /// are still paused, and Pause3DAmbientSounds and UnPause3DAmbientSounds handle those on their
    /// own.
    /// </summary>
    public void PauseAll(bool exceptAmbient = false)
    {
        if (_currentMusicAudioObject != null)
        {
            _currentMusicAudioObject.Pause();
        }

        if (!exceptAmbient)
        {
            if (_currentAmbientAudioObject != null)
            {
                _currentAmbientAudioObject.Pause();
            }
        }

        if (_currentSoundAudioObjects == null) return;

        for (int i = 0; i < _currentSoundAudioObjects.Length; i++)
        {
            if (_currentSoundAudioObjects[i] == null) continue;

            _currentSoundAudioObjects[i].Pause();
        }
    }

    public void UnPauseAll(bool exceptAmbient = false)
    {
        if (_currentMusicAudioObject != null)
        {
            _currentMusicAudioObject.UnPause();
        }

        if (!exceptAmbient)
        {
            if (_currentAmbientAudioObject != null)
            {
                _currentAmbientAudioObject.UnPause();
            }
        }

        if (_currentSoundAudioObjects == null) return;

        for (int i = 0; i < _currentSoundAudioObjects.Length; i++)
        {
            if (_currentSoundAudioObjects[i] == null) continue;

            _currentSoundAudioObjects[i].UnPause();
        }
    }

    public void Pause3DAmbientSounds()
    {
        if (_currentSoundAudioObjects == null) return;

        for (int i = 0; i < _currentSoundAudioObjects.Length; i++)
        {
            if (_currentSoundAudioObjects[i] == null || !_currentSoundAudioObjects[i].Is3DAmbientSound) continue;

            _currentSoundAudioObjects[i].Pause();
        }
    }

    public void UnPause3DAmbientSounds()
    {
        if (_currentSoundAudioObjects == null) return;

        for (int i = 0; i < _currentSoundAudioObjects.Length; i++)
        {
            if (_currentSoundAudioObjects[i] == null || !_currentSoundAudioObjects[i].Is3DAmbientSound) continue;

            _currentSoundAudioObjects[i].UnPause();
        }
    }

    /// <summary>
    /// Linear search on an exact, case-sensitive name match that returns the first match or null;
    /// unlike ContainsItem, it does not need the array sorted.
    /// </summary>
    private AudioItem GetAudioItem(string itemName)
    {
        for (int i = 0; i < _audioItems.Length; i++)
        {
            if (_audioItems[i] == null)
                continue;

            if (_audioItems[i].audioItemName.Equals(itemName))
            {
                return _audioItems[i];
            }
        }
        return null;
    }

    public AudioItem GetCurrentSelectedAudioItem()
    {
        int index = AudioManagerSelection.AudioItemIndex;
        // An out-of-range selection, for example index 0 after the last item was removed, yields
        // null instead of throwing.
        if (index < 0 || index >= _audioItems.Length)
            return null;

        return _audioItems[index];
    }

    public AudioSubItem GetCurrentSelectedAudioSubItem()
    {
        AudioItem audioItem = GetCurrentSelectedAudioItem();
        if (audioItem == null)
            return null;

        int index = AudioManagerSelection.AudioSubItemIndex;
        if (index < 0 || index >= audioItem.audioSubItems.Length)
            return null;

        return audioItem.audioSubItems[index];
    }

    private bool IsNotBelowMaxInstancesCount(string itemName, int maxInstances)
    {
        // A limit of 0 means unlimited, so the start is not blocked.
        if (maxInstances == 0)
            return false;

        // Counts the music object and every sound slot carrying this name, but not the ambient
        // object; with a limit of 2 and two matching sounds already playing, it returns true and
        // PlayAudio skips the new one.
        int itemsCount = 0;

        if (_currentMusicAudioObject != null && _currentMusicAudioObject.AudioItemName.Equals(itemName))
        {
            itemsCount++;
        }

        for (int i = 0; i < _currentSoundAudioObjects.Length; i++)
        {
            if (_currentSoundAudioObjects[i] != null && _currentSoundAudioObjects[i].AudioItemName.Equals(itemName))
            {
                itemsCount++;
            }

            if (itemsCount >= maxInstances)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region AudioManipulations

    /// <summary>
    /// Stores a new sound in the first null slot, reusing entries that Update has cleared, and
    /// appends it with ArraysUtil.Add when none is free.
    /// </summary>
    private void AddToFirstNotNullPosition(AudioObject newAudioObject)
    {
        for (int i = 0; i < _currentSoundAudioObjects.Length; i++)
        {
            if (_currentSoundAudioObjects[i] == null)
            {
                _currentSoundAudioObjects[i] = newAudioObject;
                return;
            }
        }
        ArraysUtil.Add(ref _currentSoundAudioObjects, newAudioObject);
    }

    private void PlayAudio(AudioType audioType, string itemName, Vector3 startPosition, Transform parent)
    {
        if (DefaultAudioObject != null)
        {
            AudioItem item = GetAudioItem(itemName);
            if (item != null)
            {
                AudioSubItem subItem = item.GetNextAudioSubItem();

                // Nothing plays when the picked sub-item has no clip or the instance limit is
                // reached; the pick happens before this check, so a Random item with a clipless
                // entry skips some starts without any message.
                if (subItem != null && subItem.subItemAudioClip != null && !IsNotBelowMaxInstancesCount(item.audioItemName, item.maxInstances))
                {
                    // Uses the item's own AudioObject prefab when one is set, otherwise the
                    // default, at startPosition with no rotation.
                    AudioObject newAudioObject = Instantiate(item.audioObjectOverride == null ? DefaultAudioObject : item.audioObjectOverride, startPosition, Quaternion.identity) as AudioObject;

                    if (parent != null)
                        newAudioObject.transform.parent = parent;

                    newAudioObject.name = "AudioObject: I: " + item.audioItemName + " , SI: " + subItem.subItemAudioClip.name;

                    switch (audioType)
                    {
                        case AudioType.Music:
                            // Only one music object is tracked: the previous one fades out and
                            // destroys itself and is no longer polled by Update.
                            if (_currentMusicAudioObject != null)
                            {
                                _currentMusicAudioObject.EndAudioAndDestroy();
                            }
                            _currentMusicAudioObject = newAudioObject;

                            if (MusicStarted != null)
                                MusicStarted(subItem.subItemAudioClip.length);

                            break;
                        case AudioType.Ambient:
                            if (_currentAmbientAudioObject != null)
                            {
                                _currentAmbientAudioObject.EndAudioAndDestroy();
                            }
                            _currentAmbientAudioObject = newAudioObject;
                            break;
                        case AudioType.Sound:
                            AddToFirstNotNullPosition(newAudioObject);
                            break;
                    }
                    // Started after registration so that Update tracks it from the first frame;
                    // the fade and volume settings come from the sub-item, while loop, item volume
                    // and scene persistence come from the item.
                    newAudioObject.StartAudio(subItem.subItemAudioClip, item.audioItemName, item.audioItemVolume, subItem.subItemVolume, item.loop, item.stopWhenSceneLoads, subItem.subItemFadeIn, subItem.subItemFadeOutOnStop);
                }
            }
        }
        else
        {
            Logging.LogError("AudioManager does not have AudioObject assigned!", LoggingTagsEnum.AUDIOMANAGER);
        }
    }

    /// <summary>
    /// Null or empty names are ignored; the one-argument overloads play at the origin with no
    /// parent.
    /// </summary>
    public void PlayAudioMusic(string itemName)
    {
        if (string.IsNullOrEmpty(itemName))
            return;

        PlayAudio(AudioType.Music, itemName, GeneralMath.VECTOR3_ZERO, null);
    }

    public void PlayAudioMusic(string itemName, Vector3 startPosition, Transform parent)
    {
        if (string.IsNullOrEmpty(itemName))
            return;

        PlayAudio(AudioType.Music, itemName, startPosition, parent);
    }

    /// <summary>
    /// The reference is cleared and MusicEnded runs immediately, while the object itself keeps
    /// fading out and then destroys itself.
    /// </summary>
    public virtual void StopAudioMusic()
    {
        if (_currentMusicAudioObject != null)
        {
            _currentMusicAudioObject.EndAudioAndDestroy();
            _currentMusicAudioObject = null;
            MusicEnded();
        }
    }

    /// <summary>
    /// Hook for subclasses, called when music finishes in Update or is stopped through
    /// StopAudioMusic, but not when new music replaces the current one; it does nothing here.
    /// </summary>
    protected virtual void MusicEnded()
    {

    }

    public virtual void PlayAudioAmbient(string itemName)
    {
        if (string.IsNullOrEmpty(itemName))
            return;

        PlayAudio(AudioType.Ambient, itemName, GeneralMath.VECTOR3_ZERO, null);
    }

    public void PlayAudioAmbient(string itemName, Vector3 startPosition, Transform parent)
    {
        if (string.IsNullOrEmpty(itemName))
            return;

        PlayAudio(AudioType.Ambient, itemName, startPosition, parent);
    }

    public virtual void StopAmbientAudio()
    {
        if (_currentAmbientAudioObject != null)
        {
            _currentAmbientAudioObject.EndAudioAndDestroy();
            _currentAmbientAudioObject = null;
        }
    }

    public virtual void PlayAudioSound(string itemName)
    {
        if (string.IsNullOrEmpty(itemName))
            return;

        PlayAudio(AudioType.Sound, itemName, GeneralMath.VECTOR3_ZERO, null);
    }

    public void PlayAudioSound(string itemName, Vector3 startPosition, Transform parent)
    {
        if (string.IsNullOrEmpty(itemName))
            return;

        PlayAudio(AudioType.Sound, itemName, startPosition, parent);
    }

    /// <summary>
    /// Ends every playing sound with this name but leaves it in its slot; Update destroys each one
    /// after its fade-out sets AudioFinished.
    /// </summary>
    public void StopAudioSound(string item)
    {
        if (string.IsNullOrEmpty(item))
            return;

        if (_currentSoundAudioObjects == null) return;

        for (int i = 0; i < _currentSoundAudioObjects.Length; i++)
        {
            if (_currentSoundAudioObjects[i] == null) continue;

            if (!_currentSoundAudioObjects[i].AudioFinished && _currentSoundAudioObjects[i].AudioItemName.Equals(item))
                _currentSoundAudioObjects[i].EndAudio();
        }
    }
    #endregion

    #region Editor

    /// <summary>
    /// Logs a warning naming each item and sub-item pair whose clip is missing, without changing
    /// anything.
    /// </summary>
    public void FindEmptySubItems()
    {
        if (AudioItems == null) return;
        if (AudioItems.Length == 0) return;

        for (int i = 0; i < AudioItems.Length; i++)
        {
            if (AudioItems[i] == null) continue;
            if (AudioItems[i].audioSubItems == null) continue;
            if (AudioItems[i].audioSubItems.LongLength == 0L) continue;

            for (int j = 0; j < AudioItems[i].audioSubItems.Length; j++)
            {
                if (AudioItems[i].audioSubItems[j].subItemAudioClip == null)
                {
                    Logging.LogWarning(AudioItems[i] + "/" + AudioItems[i].audioSubItems[j] + " has no AudiClip", LoggingTagsEnum.AUDIOMANAGER);
                }
            }
        }
    }

    public string[] GetAllAudioItemNames()
    {
        string[] names = new string[AudioItems.Length];
        for (int i = 0; i < AudioItems.Length; i++)
        {
            // Items that still have the placeholder name are listed as "---".
            names[i] = AudioItems[i].audioItemName.Equals(AudioItem.ItemStartingString) ? "---" : AudioItems[i].audioItemName;
        }
        return names;
    }

    public bool ContainsItem(string itemName, bool sortAllItems)
    {
        int index;
        return ContainsItem(itemName, out index, sortAllItems);
    }

    /// <summary>
    /// Binary search needs _audioItems sorted by name, so with sortAllItems false the caller must
    /// ensure that order; a negative index means not found. Only a sorting call moves the selection
    /// to the found item, because sorting can shift indices.
    /// </summary>
    public bool ContainsItem(string itemName, out int index, bool sortAllItems)
    {
        if (sortAllItems)
            Array.Sort(_audioItems);

        // A temporary item with only its name set serves as the search key, since BinarySearch
        // compares through AudioItem.CompareTo.
        AudioItem tmp = new AudioItem(this, null);
        tmp.audioItemName = itemName;

        index = Array.BinarySearch(_audioItems, tmp);

        if (index >= 0)
        {
            if (sortAllItems)
            {
                AudioManagerSelection.AudioItemIndex = index;
            }
            return true;
        }

        return false;
    }

    public void AddAudioItem(bool selectIfAlreadyThere, AudioClip audioClip)
    {
        // Names the new item after the clip, or keeps the placeholder name when the clip is null;
        // because placeholder names collide, only one unnamed item can exist at a time.
        AudioItem addItem = new AudioItem(this, audioClip);

        int index;
        if (ContainsItem(addItem.audioItemName, out index, true))
        {
            //the item was already within list
            if (selectIfAlreadyThere)
            {
                AudioManagerSelection.AudioItemIndex = index;
            }
            return;
        }

        ArraysUtil.Add(ref _audioItems, addItem);
        // Re-sorts after appending and selects the new item at its sorted position.
        Array.Sort(_audioItems);
        AudioManagerSelection.AudioItemIndex = Array.BinarySearch(_audioItems, addItem);
    }

    public void RemoveAudioItem(string itemName)
    {
        if (string.IsNullOrEmpty(itemName))
            return;

        int index;
        if (!ContainsItem(itemName, out index, true))
            return;

        // The index comes from the freshly sorted array, so it points at the entry just found; the
        // selection then resets to the first item.
        ArraysUtil.RemoveAt(ref _audioItems, index);
        AudioManagerSelection.AudioItemIndex = 0;
    }

    #endregion
}
