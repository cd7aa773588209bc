/*
 * Holds one player's profile: name, numbered data folder, current scene, language, hint and cursor
 * switches, and a bit set of progress flags. The setters for name, folder, scene and language
 * ignore null or empty input so their defaults remain, while the flags and the three spare strings
 * take any value. ProfileManager creates these objects, writes them line by line to its list file
 * and reads them back through these properties.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

[System.Serializable]
public class ProfileData
{
    public static readonly string DefaultProfileName = "Apprentice";
    public static readonly string DefaultUnityScene = "Introduction";

    private string _profileName = DefaultProfileName;
    /// <summary>
    /// Folder names are decimal numbers handed out by ProfileManager; "0" stays in place when no
    /// folder name is set.
    /// </summary>
    private string _folderName = "0";
    private string _unityScene = DefaultUnityScene;
    private string _language = "EN";
    private bool hintsEnable = true;
    private bool _softwareCursorActivated = false;
    private bool loadMainMenu = false;
    private ProfileDataFlagsEnum _profileDataFlags;

    private string _addProfileString1 = string.Empty;
    private string _addProfileString2 = string.Empty;
    private string _addProfileString3 = string.Empty;

    /// <summary>
    /// Each member is a distinct bit, so several can be combined in one value and stored as a
    /// single int.
    /// </summary>
    [System.Serializable]
    [System.Flags]
    public enum ProfileDataFlagsEnum
    {
        None = 0,
        GameCompleted = 1 << 0,
        FirstRun = 1 << 1,
        ShowTotalPlayTime = 1 << 2,
        ShowRateUs = 1 << 3,
        Introduction_Finish = 1 << 4,
        Chapter1_Finish = 1 << 5,
        Chapter2_Finish = 1 << 6,
        Chapter3a_Finish = 1 << 7,
        Chapter3b_Finish = 1 << 8,
        Chapter4_Finish = 1 << 9,
        Chapter5_Finish = 1 << 10,
        Chapter6_Finish = 1 << 11,
        LoadAchievementScene = 1 << 12,
        ResetAchievementInconsistencyFix = 1 << 13
    }

    public ProfileData(){}

    /// <summary>
    /// Empty arguments leave the matching default in place because the property setters ignore
    /// them.
    /// </summary>
    public ProfileData(string profileName, string folderName, string unityScene, string language)
    {
        this.ProfileName = profileName;
        this.FolderName = folderName;
        this.UnityScene = unityScene;
        this.ProfileLanguage = language;
    }

    public string ProfileName
    {
        get { return _profileName; }
        set 
        { 
            if (string.IsNullOrEmpty(value)) return;
            _profileName = value;
        }
    }

    public string FolderName
    {
        get { return _folderName; }
        set 
        { 
            if (string.IsNullOrEmpty(value)) return;
            _folderName = value;
        }
    }

    public string UnityScene
    {
        get { return _unityScene; }
        set 
        { 
            if (string.IsNullOrEmpty(value)) return;
            _unityScene = value;
        }
    }

    public bool HintsEnable
    {
        set { hintsEnable = value; }
        get { return hintsEnable; }
    }

    public bool LoadMainMenu
    {
        set { loadMainMenu = value; }
        get { return loadMainMenu; }
    }

    public bool SoftwareCursorActivated
    {
        set { _softwareCursorActivated = value; }
        get { return _softwareCursorActivated; }
    }

    public string ProfileLanguage
    {
        get { return _language; }
        set 
        { 
            if (string.IsNullOrEmpty(value)) return;
            _language = value;
        }
    }

    public ProfileDataFlagsEnum ProfileDataFlags
    {
        get { return _profileDataFlags; }
        set { _profileDataFlags = value; }
    }

    /// <summary>
    /// Add strings to serialization to expand data
    /// </summary>
    public string AddProfileString1
    {
        get { return _addProfileString1; }
        set { _addProfileString1 = value; }
    }

    public string AddProfileString2
    {
        get { return _addProfileString2; }
        set { _addProfileString2 = value; }
    }

    public string AddProfileString3
    {
        get { return _addProfileString3; }
        set { _addProfileString3 = value; }
    }

    public bool IsSetProfileDataFlag(ProfileDataFlagsEnum checkValue)
    {
        // None would match any value, because anything AND 0 equals 0, so it is reported as not
        // set.
        if (checkValue == 0) return false;

        // True only when every bit in checkValue is set: with flags 3 (GameCompleted|FirstRun),
        // checking GameCompleted|ShowRateUs (9) gives 3 & 9 = 1, which is not 9, so false.
        return ((_profileDataFlags & checkValue) == checkValue);
    }

    /// <summary>
    /// Sets the given bits when val is true and clears them otherwise, leaving other bits alone;
    /// for example, clearing FirstRun from 3 leaves 1.
    /// </summary>
    public void SetBitOnProfileDataFlag(ProfileDataFlagsEnum whatToSet, bool val = true)
    {
        if (val)
        {
            _profileDataFlags |= whatToSet;
        }
        else
        {
            _profileDataFlags &= ~whatToSet;
        }
    }
}
