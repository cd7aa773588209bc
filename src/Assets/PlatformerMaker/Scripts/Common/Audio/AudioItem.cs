/*
 * Describes one named, playable audio entry: a set of clip variants (sub-items) that share volume,
 * loop, scene-persistence and instance-limit settings. AudioManager finds an item by name, calls
 * GetNextAudioSubItem to choose a variant, and passes both the item and variant settings to a new
 * AudioObject. The editor-region methods change the sub-item array in place and write the
 * resulting position into the owning manager's AudioManagerSelection, so the manager reference
 * must be set before they run. Items sort by name through CompareTo, and the manager's binary
 * searches rely on that order.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioItem : IComparable<AudioItem>
{
    #region PublicStatic

    public static readonly string ItemStartingString = "<- Edit to UNIQUE audio item name ->";

    #endregion

    #region Public

    public AudioObject audioObjectOverride;

    /// <summary>
    /// Zero means no limit; otherwise PlayAudio skips a start once this many music and sound
    /// objects with this item's name are playing.
    /// </summary>
    public int maxInstances;

    public bool loop = false;

    #endregion

    #region PrivateStatic

    private static System.Random _subItemPickModeRandom = new System.Random();

    #endregion

    #region Private

    [SerializeField]
    private AudioManager _audioManager;

    #endregion

    #region Constructors

    /// <summary>
    /// A null clip leaves the placeholder name and no sub-items; AudioManager.ContainsItem builds
    /// its search key this way.
    /// </summary>
    public AudioItem(AudioManager audioManager, AudioClip audioClip)
    {
        _audioManager = audioManager;

        if (audioClip != null)
        {
            audioItemName = audioClip.name;
            AddAudioSubItem(true, audioClip);
        }
    }

    #endregion

    #region Methods
    public bool ContainsEmptySubItem()
    {
        int index;
        return ContainsEmptySubItem(out index);
    }

    /// <summary>
    /// Finds the first sub-item without a clip; index stays -1 when there is none.
    /// </summary>
    private bool ContainsEmptySubItem(out int index)
    {
        index = -1;
        for (int i = 0; i < audioSubItems.Length; i++)
        {
            if (audioSubItems[i].subItemAudioClip == null)
            {
                index = i;
                return true;
            }
        }
        return false;
    }

    private bool ContainsSubItem(AudioSubItem subItem)
    {
        return ArraysUtil.Contains(audioSubItems, subItem);
    }

    public string[] GetAllAudioSubItemNames()
    {
        string[] names = new string[audioSubItems.Length];
        for (int i = 0; i < audioSubItems.Length; i++)
        {
            // Produces labels such as "CLIP 2 : footstep", using the Unset placeholder for entries
            // that have no clip.
            names[i] = "CLIP " + i + " : " + (audioSubItems[i].subItemAudioClip == null ? AudioSubItem.Unset : audioSubItems[i].subItemAudioClip.name);
        }
        return names;
    }

    public override string ToString()
    {
        return audioItemName;
    }
    #endregion

    #region Editor

    public void AddAudioSubItem(bool selectIfAlreadyThere, AudioClip audioClip)
    {
        AudioSubItem addItem = new AudioSubItem(audioClip);

        int index;
        // Only clipless entries are deduplicated: an existing empty slot is selected instead of
        // adding a second one, while real clips are appended even if already present.
        if (addItem.subItemAudioClip == null && ContainsEmptySubItem(out index))
        {
            //the item was already within list
            if (selectIfAlreadyThere)
            {
                _audioManager.AudioManagerSelection.AudioSubItemIndex = index;
            }
            return;
        }

        ArraysUtil.Add(ref audioSubItems, addItem);
        _audioManager.AudioManagerSelection.AudioSubItemIndex = ArraysUtil.IndexOf(audioSubItems, addItem);
    }

    public void RemoveAudioSubItem(AudioSubItem subItem)
    {
        if (subItem == null) return;

        if (!ContainsSubItem(subItem))
            return;

        ArraysUtil.Remove(ref audioSubItems, subItem);
        // Selection falls back to the first entry, which may not exist if the array is now empty;
        // the manager's selection getters return null for an out-of-range index.
        _audioManager.AudioManagerSelection.AudioSubItemIndex = 0;
    }
    #endregion

    /// <summary>
    /// Returns null when there are no sub-items; Disabled always takes the first entry, and Random
    /// picks uniformly among all entries, including clipless ones, which PlayAudio then declines to
    /// play.
    /// </summary>
    public AudioSubItem GetNextAudioSubItem()
    {
        if (NumberOfAudioSubItems <= 0)
            return null;

        switch (subItemPickMode)
        {
            case SubItemPickModeEnum.Disabled:
                return audioSubItems[0];
            case SubItemPickModeEnum.Random:
                if (_subItemPickModeRandom == null)
                    Logging.LogError("Random  je null", LoggingTagsEnum.AUDIOMANAGER);

                return audioSubItems[_subItemPickModeRandom.Next(0, audioSubItems.Length)];
            default:
                return audioSubItems[0];
        }
    }

    public int NumberOfAudioSubItems { get { return audioSubItems.Length; } }

    #region Serializable

    public string audioItemName = ItemStartingString;

    public float audioItemVolume = 1.0F;

    public bool stopWhenSceneLoads = true;

    public SubItemPickModeEnum subItemPickMode = SubItemPickModeEnum.Random;

    public AudioSubItem[] audioSubItems = new AudioSubItem[] { };

    #endregion

    #region IComparable<AudioItem>

    /// <summary>
    /// Orders items by name with string.CompareTo, which Array.Sort and Array.BinarySearch in
    /// AudioManager depend on; other must not be null.
    /// </summary>
    public int CompareTo(AudioItem other)
    {
        return audioItemName.CompareTo(other.audioItemName);
    }
    #endregion
}
