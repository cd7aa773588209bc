/*
 * Keeps the list of player profiles and tracks which one is active. It saves that list, together
 * with audio volumes, to one file under the app's persistent data path, and keeps per-profile
 * files that hold arbitrary component data. Init must set the Profiles path before Start loads the
 * list, since every read and write builds its paths from it. Most successful changes rewrite the
 * whole list file, which begins with a SHA-256 hash line of the text that follows; loading
 * recomputes that hash and, on a mismatch or any parse error, deletes all profile data and starts
 * empty. Component files use the same hash-then-body layout inside the active profile's numbered
 * folder, so they are neither saved nor loaded without an active profile.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using System.Text;

public class ProfileManager : MonoSingleton<ProfileManager>
{
    /// <summary>
    /// Checked against the trimmed name after the character check, so a 16-character name returns
    /// NameTooLong.
    /// </summary>
    public const int MaxNameSize = 15;
    /// <summary>
    /// AddNewPlayerProfile rejects a new profile once the list holds this many, before any name
    /// check runs.
    /// </summary>
    public const int MaxNumberOfProfiles = 15;
    /// <summary>
    /// Each character of a trimmed name is compared one at a time against this string; the doubled
    /// quote in the verbatim literal stands for a single double-quote character.
    /// </summary>
    public const string NotAvailableCharacters = @"!@#$%^&*(){}\/<>?'"":"; // List of characters that wont be available in profile name

    /// <summary>
    /// File name of the profile list inside the Profiles folder; it is written and read as UTF-16
    /// (Encoding.Unicode).
    /// </summary>
    private readonly string ProfilesListFileName = "plist";

    /// <summary>
    /// Profile Manager User profile events
    /// </summary>
    public delegate void delegateVoidProfileManager();
    /// <summary>
    /// Raised after a profile becomes current in ActivateAnotherProfile, including the activation
    /// at the end of loading, so subscribers can read CurrentProfile at that point.
    /// </summary>
    public event delegateVoidProfileManager activateAnotherProfile;

    #region properties

    /// <summary>
    /// Refers to an element of the profiles list, not a separate object, so edits made through
    /// CurrentProfile are what SaveProfilesList writes.
    /// </summary>
    private ProfileData _currentProfile;
    private List<ProfileData> _profilesList = new List<ProfileData>();
    /// <summary>
    /// Counter that new profile folder names come from; it is saved and restored, so numbers of
    /// removed profiles are not handed out again while the list file survives.
    /// </summary>
    private int _nextUniqueNumber = 0;
    /// <summary>
    /// Name of the last activated profile; it is saved in the list file and used to reactivate that
    /// profile after loading.
    /// </summary>
    private string _lastActiveProfile = string.Empty;

    public ProfileData CurrentProfile
    {
        get { return _currentProfile; }
        private set { _currentProfile = value; }
    }

    private List<ProfileData> ProfilesList
    {
        get { return _profilesList; }
        set 
        { 
            if(value == null) return;
            _profilesList = value; 
        }
    }

    /// <summary>
    /// Reading this property returns the current value and then increments the field, so each read
    /// hands out a new folder number; code that only needs the value, such as SaveProfilesList and
    /// ResetProfileManager, uses _nextUniqueNumber directly.
    /// </summary>
    private int NextUniqueNumber
    {
        get { return _nextUniqueNumber++; }
        set { _nextUniqueNumber = value; }
    }

    private string LastActiveProfile
    {
        get { return _lastActiveProfile; }
        set 
        {
            // Null is ignored, including a null returned by ReadLine at the end of the file, so
            // the stored name is never null.
            if (value == null) return;
            _lastActiveProfile = value; 
        }
    }

    #endregion

    #region basic unity functionality

    public bool lazyLoad = true;
    private string profileDataPath = string.Empty;
    /// <summary>
    /// The Profiles path ends with a slash and is later joined with folder and file names through
    /// Path.Combine.
    /// </summary>
    public override void Init()
    {
        base.Init();

        profileDataPath = Application.persistentDataPath + @"/Profiles/";
    }

    public override void Start()
    {
        base.Start();
        // Loading may itself activate the last profile and load its language pack before the
        // language check below runs.
        LoadProfilesList();

        MonoSingleton<LocalisationManager>.Instance.CheckResolveLanguageMarkBySystemLanguage();
    }

    #endregion

    #region useful functions

    /// <summary>
    /// Uses an exact, case-sensitive comparison, so "Bob" and "bob" count as different names; null
    /// list entries are skipped.
    /// </summary>
    private bool ProfileListContainsProfileName(string name)
    {
        if (name == null) return false;

        for (int i = 0; i < ProfilesList.Count; ++i)
        {
            if (ProfilesList[i] == null) continue;
            if (ProfilesList[i].ProfileName.Equals(name)) 
            { 
                return true; 
            }
        }
        return false;
    }

    /// <summary>
    /// Checks a single character input whether it resides in alphabet string.
    /// </summary>
    /// <param name="input"> this parameter MUST be a string containing single character to proper function</param>
    /// <param name="alphabet"> string containing all alphabet characters to compare to </param>
    private bool IsCharacterInAlphabet(string input, string alphabet)
    {
        if (string.IsNullOrEmpty(input)) return false;

        if (input.Length != 1) return false;

        // Compares input with each one-character slice of alphabet in turn; for example, "#"
        // matches at index 2 of NotAvailableCharacters.
        for (int i = 0; i < alphabet.Length; ++i)
        {
            if (input.Equals(alphabet.Substring(i, 1))) return true;
        }

        return false;
    }

    /// <summary>
    /// Stores the scene name on the active profile and returns whether rewriting the list file
    /// succeeded; it returns false without saving when the name is empty or no profile is active.
    /// </summary>
    public bool SetCurrentProfileUnityScene(string unityScene)
    {
        if (string.IsNullOrEmpty(unityScene)) return false;

        if (CurrentProfile == null) return false;

        CurrentProfile.UnityScene = unityScene;

        return SaveProfilesList();
    }

    public void saveProfile()
    {
        SaveProfilesList();
    }

    public void saveLanguageSettings(string language)
    {
        // Requires CurrentProfile to be set; an empty language is ignored by the ProfileData
        // setter, but the file is still rewritten.
        CurrentProfile.ProfileLanguage = language;
        SaveProfilesList();
    }

    public void saveHintEnabled(bool hintEnabled)
    {
        CurrentProfile.HintsEnable = hintEnabled;
        SaveProfilesList();
    }

    public bool isExistSomeProfile()
    {
        return (ProfilesList.Count > 0)? true : false;
    }

    public List<string> getProfileNames()
    {
        List<string> returnList = new List<string>();

        for (int i = 0; i < ProfilesList.Count; i++)
        {
            returnList.Add(ProfilesList[i].ProfileName);
        }

        return returnList;
    }

    /// <summary>
    /// Returns the manager to an empty state after a failed load; the counter restarts at 0, so new
    /// profiles use folder "0" onward again, which is why the data folder is deleted before this
    /// call.
    /// </summary>
    private void ResetProfileManager()
    {
        this.CurrentProfile = null;
        _nextUniqueNumber = 0;
        LastActiveProfile = string.Empty;
        ProfilesList.Clear();
    }

    public AddProfileResultEnum AddNewPlayerProfile(string name)
    {
        // Checks run in order (count limit, empty name, trim, forbidden characters, length,
        // duplicate), and the first failure decides the result.
        if (ProfilesList.Count >= MaxNumberOfProfiles) return AddProfileResultEnum.TooManyProfiles;

        if (string.IsNullOrEmpty(name)) return AddProfileResultEnum.EmptyName;

        // The trimmed form is both validated and stored, so "  Bob " becomes "Bob" and collides
        // with an existing "Bob".
        string profileTrimName = name.Trim();

        if (string.IsNullOrEmpty(profileTrimName)) return AddProfileResultEnum.EmptyName;

        // Checks for unavailable characters
        bool goodProfileName = true;
        for (int i = 0; i < profileTrimName.Length; ++i)
        {
            if (IsCharacterInAlphabet(profileTrimName.Substring(i, 1), NotAvailableCharacters))
            {
                goodProfileName = false;
                break;
            }
        }
        
        if (goodProfileName == false) return AddProfileResultEnum.WrongCharacters;

        if (profileTrimName.Length > MaxNameSize) return AddProfileResultEnum.NameTooLong;

        if (ProfileListContainsProfileName(profileTrimName)) return AddProfileResultEnum.DuplicitName;

        
        // A new profile inherits the active profile's language, or the one derived from the system
        // language when no profile is active.
        string language = (CurrentProfile == null) ? LocalisationManager.ResolveLanguageMarkBySystemLanguage() : CurrentProfile.ProfileLanguage;
        // NextUniqueNumber supplies the folder name and advances the counter; with the counter at
        // 4, the new profile gets folder "4" and the counter becomes 5 before the save writes it.
        ProfilesList.Add(new ProfileData(profileTrimName, NextUniqueNumber.ToString(), ProfileData.DefaultUnityScene, language));

        SaveProfilesList();
        return AddProfileResultEnum.Succefull;
    }

    public RemoveProfileResultEnum RemovePlayerProfile(string name)
    {
        if (string.IsNullOrEmpty(name)) return RemoveProfileResultEnum.EmptyName;

        // The active profile cannot be removed; another one has to be activated first.
        if (CurrentProfile != null)
            if (CurrentProfile.ProfileName.Equals(name)) return RemoveProfileResultEnum.CurrentlyActive;

        bool founded = false;

        for (int i = 0; i < ProfilesList.Count; ++i)
        {
            if (ProfilesList[i] == null) continue;
            if (ProfilesList[i].ProfileName.Equals(name)) 
            {
                founded = true;
                // The profile's data folder is deleted before the profile leaves the list, so its
                // component files go with it.
                DeletePlayerProfileFolderIfExist(ProfilesList[i].FolderName);
                // The loop stops after the first match because AddNewPlayerProfile keeps names
                // unique.
                ProfilesList.RemoveAt(i);
                break;
            }
        }

        if (founded)
        {
            SaveProfilesList();
            return RemoveProfileResultEnum.Succefull;
        }
        else
        {
            return RemoveProfileResultEnum.NotFound;
        }
    }

    /// <summary>
    /// Returns AlreadyActive without reloading anything when the name is already current; otherwise
    /// it makes the match current, loads its language pack, saves unless isLoad is set, and raises
    /// activateAnotherProfile.
    /// </summary>
    public ActivateProfileResultEnum ActivateAnotherProfile(string name, bool isLoad = false)
    {
        if (string.IsNullOrEmpty(name)) return ActivateProfileResultEnum.EmptyName;

        if (CurrentProfile != null)
            if (CurrentProfile.ProfileName.Equals(name)) return ActivateProfileResultEnum.AlreadyActive;

        if (ProfilesList.Count <= 0) return ActivateProfileResultEnum.NameNotFound;

        for (int i = 0; i < ProfilesList.Count; ++i)
        {
            if (ProfilesList[i] == null) continue;
            if (ProfilesList[i].ProfileName.Equals(name)) 
            {
                CurrentProfile = ProfilesList[i];
                LastActiveProfile = CurrentProfile.ProfileName;

                // Activate active profile language settings
                MonoSingleton<LocalisationManager>.Instance.LanguagePackLoad(CurrentProfile.ProfileLanguage);

                // Reason why is saving in here is that we delete all player data just prior this function call from disk, so we dont wanna save anyway
                // Quick fix for saving when after we delete it and when we load so it wont be overriden on default values.
                if (!isLoad) SaveProfilesList();

                // User profile activated! event
                if (activateAnotherProfile != null) activateAnotherProfile.Invoke();

                return ActivateProfileResultEnum.Succefull;
            }
        }

        return ActivateProfileResultEnum.NameNotFound;
    }

    #region readwrite core
    private string CombinePathPlatformDependant(string path, string whatToAdd)
    {
        return Path.Combine(path, whatToAdd);
    }

    /// <summary>
    /// Removes the whole Profiles folder, including every profile subfolder and the list file;
    /// errors are logged instead of being thrown.
    /// </summary>
    private void DeleteAllProfileDataFromDisk()
    {
        try
        {
            if (Directory.Exists(profileDataPath))
            {
                Directory.Delete(profileDataPath, true);
            }
        }
        catch (System.Exception e)
        {
            Logging.LogBugReportException(e.Message + e.StackTrace);
        }
    }

    /// <summary>
    /// Both save and load call this, so a first load with no folder creates an empty one and then
    /// fails to open the list file.
    /// </summary>
    private string CreateProfileDataFolderIfDoestExist()
    {
        if (!Directory.Exists(profileDataPath))
        {
            Directory.CreateDirectory(profileDataPath);
        }

        return profileDataPath;
    }

    /// <summary>
    /// Returns the absolute path of a profile's data folder, creating the folder if needed, or
    /// returns null for an empty folder name.
    /// </summary>
    private string CreatePlayerProfileFolderIfDoesntExist(string playerProfileFolder)
    {
       if (string.IsNullOrEmpty(playerProfileFolder)) return null;

       string absPlayerProfilePath = CombinePathPlatformDependant(profileDataPath, playerProfileFolder);

       if (!Directory.Exists(absPlayerProfilePath))
       {
           Directory.CreateDirectory(absPlayerProfilePath);
       }

       return absPlayerProfilePath;
    }

    /// <summary>
    /// Returns false if error or does not exist, true if exist and deleted.
    /// </summary>
    /// <param name="playerProfileFolder"></param>
    /// <returns></returns>
    public bool DeletePlayerProfileFolderIfExist(string playerProfileFolder)
    {
        bool result = false;

        if (string.IsNullOrEmpty(playerProfileFolder))
        {
            return false;
        }

        string absPlayerProfilePath = CombinePathPlatformDependant(profileDataPath, playerProfileFolder);

        if (Directory.Exists(absPlayerProfilePath))
        {
            // The recursive delete removes every component file saved for the profile.
            Directory.Delete(absPlayerProfilePath, true);
            result =  true;
        }

        return result;
    }

    /// <summary>
    /// Builds the whole file as lines joined by Environment.NewLine: the counter, the last active
    /// name, the profile count, ten lines per profile, then a sound block framed by two marker
    /// lines; the hash of that text goes on the first line. Returns true only if everything was
    /// written without an exception.
    /// </summary>
    private bool SaveProfilesList()
    {
        StreamWriter fs = null;
        bool result = false;

        try
        {
            List<string> strings = new List<string>();

            string path = CreateProfileDataFolderIfDoestExist();

            // false overwrites the existing file instead of appending to it.
            fs = new StreamWriter(CombinePathPlatformDependant(path, ProfilesListFileName), false, System.Text.Encoding.Unicode);

            // Write content here!
            strings.Add(_nextUniqueNumber.ToString());
            strings.Add(LastActiveProfile);
            // LoadProfilesList reads exactly this many ten-line records, so the per-profile lines
            // below and the reads there must stay in the same order.
            strings.Add(ProfilesList.Count.ToString());

            for (int i = 0; i < ProfilesList.Count; ++i)
            {
                strings.Add(ProfilesList[i].ProfileName);
                strings.Add(ProfilesList[i].FolderName);
                strings.Add(ProfilesList[i].UnityScene);
                strings.Add(ProfilesList[i].ProfileLanguage);
                strings.Add(ProfilesList[i].LoadMainMenu.ToString());
                strings.Add(ProfilesList[i].HintsEnable.ToString());
                // Flags are stored as their integer value; for example, FirstRun|ShowRateUs is
                // written as 10.
                strings.Add(((int)ProfilesList[i].ProfileDataFlags).ToString());
                strings.Add(ProfilesList[i].AddProfileString1);
                strings.Add(ProfilesList[i].AddProfileString2);
                strings.Add(ProfilesList[i].AddProfileString3);
            }

            // Sound!
            strings.Add("-------------- SOUND --------------");
            // On load, this first sound line is parsed as a boolean that turns master sound on or
            // off, and the next three are parsed as floats.
            strings.Add(MonoSingleton<AudioMixerManager>.Instance.getMasterVol().ToString());
            strings.Add(MonoSingleton<AudioMixerManager>.Instance.getAmbientVol().ToString());
            strings.Add(MonoSingleton<AudioMixerManager>.Instance.getMusicVol().ToString());
            strings.Add(MonoSingleton<AudioMixerManager>.Instance.getSFXVol().ToString());
            strings.Add("-----------------------------------");

            string tempWholeFile = String.Join(Environment.NewLine, strings.ToArray());
            // The hash covers only the text after the first line, which matches what ReadToEnd
            // returns on load once the hash line has been read.
            string SHA256Hash = HelperFunctions.SHA256stringToHash(tempWholeFile);

            fs.WriteLine(SHA256Hash);
            fs.Write(tempWholeFile);

            result = true;

        }
        catch (System.Exception e)
        {
            Logging.LogBugReportException("SaveProfilesList Exception! " + e.Message + " StackTrace:" + e.StackTrace);
        }
        finally
        {
            if (fs != null) fs.Close();
        }

        return result;
    }

    /// <summary>
    /// Reads the file written by SaveProfilesList in the same line order, then reactivates the last
    /// active profile with isLoad set so no save happens; after a reset, that name is empty and
    /// activation returns EmptyName.
    /// </summary>
    public void LoadProfilesList()
    {
        StreamReader fs = null;

        try
        {
            string path = CreateProfileDataFolderIfDoestExist();

            fs = new StreamReader(CombinePathPlatformDependant(path, ProfilesListFileName), System.Text.Encoding.Unicode);

            // Checking the hash over the whole body first means nothing is applied from a file
            // that fails the check.
            string SHA256onDisk = fs.ReadLine();

            string data = fs.ReadToEnd();

            // Check integrity of the profile data
            if (!SHA256onDisk.Equals(HelperFunctions.SHA256stringToHash(data)))
            {
                Logging.LogBugReport("Hashes are not same! In LoadProfilesList, Incosistent data! Error.", LoggingTagsEnum.ERROR, LoggingPriorityEnum.ERROR);
                throw new Exception("Hashes are not same! In LoadProfilesList, Incosistent data! Error.");
            }

            // Important stuff before flush
            fs.DiscardBufferedData();
            // Seeking the base stream alone would leave the reader's buffered text in place;
            // discarding it first makes the next ReadLine start from the beginning of the file.
            fs.BaseStream.Seek(0,SeekOrigin.Begin);

            fs.ReadLine(); // skip SHA256 again!

            // Any parse failure below, including a missing line that yields null, throws into the
            // catch that wipes all profile data.
            _nextUniqueNumber = System.Int32.Parse(fs.ReadLine());
            LastActiveProfile = fs.ReadLine();

            int ProfilesListCount = System.Int32.Parse(fs.ReadLine());
            for (int i = 0; i < ProfilesListCount; ++i)
            {
                // A fresh ProfileData keeps its defaults for any name, folder, scene or language
                // line read as empty, because those setters ignore empty values.
                ProfileData temp = new ProfileData();
                
                temp.ProfileName = fs.ReadLine();
                temp.FolderName = fs.ReadLine();
                temp.UnityScene = fs.ReadLine();
                temp.ProfileLanguage = fs.ReadLine();
                temp.LoadMainMenu = System.Boolean.Parse(fs.ReadLine());
                temp.HintsEnable = System.Boolean.Parse(fs.ReadLine());
                temp.ProfileDataFlags = (ProfileData.ProfileDataFlagsEnum)System.Int32.Parse(fs.ReadLine());
                temp.AddProfileString1 = fs.ReadLine();
                temp.AddProfileString2 = fs.ReadLine();
                temp.AddProfileString3 = fs.ReadLine();

                ProfilesList.Add(temp);
            }

            // Sound check!
            fs.ReadLine(); // "-------------- SOUND --------------";

            MonoSingleton<AudioMixerManager>.Instance.LoadingAudio = true;
            if (System.Boolean.Parse(fs.ReadLine()))
            {
                MonoSingleton<AudioMixerManager>.Instance.setMasterVol(AudioMixerManager.MasterSoundEnabled.ON);
            }
            else
            {
                MonoSingleton<AudioMixerManager>.Instance.setMasterVol(AudioMixerManager.MasterSoundEnabled.OFF);
            }

            MonoSingleton<AudioMixerManager>.Instance.setAmbientVol(System.Single.Parse(fs.ReadLine()));
            MonoSingleton<AudioMixerManager>.Instance.setMusicVol(System.Single.Parse(fs.ReadLine()));
            MonoSingleton<AudioMixerManager>.Instance.setSFXVol(System.Single.Parse(fs.ReadLine()));

            fs.ReadLine(); // "-----------------------------------";
            MonoSingleton<AudioMixerManager>.Instance.LoadingAudio = false;
        }
        catch (System.Exception e)
        {
            Logging.LogBugReportException(e.Message + e.StackTrace);

            // Any failure, including a missing list file on first run, deletes everything under
            // Profiles and leaves the manager with no profiles.
            DeleteAllProfileDataFromDisk();
            ResetProfileManager();
        }
        finally
        {
            if (fs != null) fs.Close();   
        }
        
        // Activate last profile in use
        ActivateAnotherProfile(LastActiveProfile,true);
    }
    #endregion

    #region savesload

   /// <summary>
   /// Counts the non-null entries; SaveObjectData writes this count as the first line, so it has to
   /// equal the number of strings written after it.
   /// </summary>
   private long CountValidData(string[] dataArray)
   {
       if (dataArray == null)
           return 0;

       long i = 0;
       for (int index = 0; index < dataArray.Length; ++index)
       {
           if (dataArray[index] == null) continue;

           ++i;
       }

       return i;
   }


   public void SaveObjectData(string componentID, string[] dataArray)
    {
        if (CurrentProfile == null) return;

        if (string.IsNullOrEmpty(componentID)) return;

        long longDataRepresentation = CountValidData(dataArray);

        if (longDataRepresentation <= 0) return;

        List<string> strings = new List<string>();

        strings.Add(longDataRepresentation.ToString());

        for (int i = 0; i < dataArray.Length; ++i)
        {
            if (dataArray[i] == null) continue;

            strings.Add(dataArray[i].Length.ToString());
            strings.Add(dataArray[i]);
        }

        StreamWriter fs = null;

        try
        {
            string profilePathFolder = CreatePlayerProfileFolderIfDoesntExist(CurrentProfile.FolderName);

            string objPath = CombinePathPlatformDependant(profilePathFolder, componentID);

            string tempWholeFile = String.Join(Environment.NewLine, strings.ToArray());
            string SHA256Hash = HelperFunctions.SHA256stringToHash(tempWholeFile);

            // Overwrites any previous file for this component; exceptions are logged, and the
            // caller is not told whether the write succeeded.
            fs = new StreamWriter(objPath, false, System.Text.Encoding.Unicode);

            fs.WriteLine(SHA256Hash);
            fs.Write(tempWholeFile);
        }
        catch (System.Exception e)
        {
            Logging.LogBugReportException("Profile Manager SaveObjectData on component with ID:" + componentID + " Exception! " + e.Message + " StackTrace:" + e.StackTrace);
        }
        finally
        {
            if (fs != null) fs.Close();
        }

    }

    /// <summary>
    /// Returns the strings saved by SaveObjectData in their saved order, without the dropped nulls.
    /// It returns null when no profile is active, the ID is empty, the file is missing, the hash
    /// differs or parsing fails.
    /// </summary>
    public string[] LoadObjectData(string componentID)
    {
        if (CurrentProfile == null) return null;

        if (string.IsNullOrEmpty(componentID)) return null;

        StreamReader fs = null;
        StringReader sr = null;

        string[] returnData = null;

        try
        {
            string profilePathFolder = CreatePlayerProfileFolderIfDoesntExist(CurrentProfile.FolderName);

            string objPath = CombinePathPlatformDependant(profilePathFolder, componentID);

            fs = new StreamReader(objPath, System.Text.Encoding.Unicode);

            string SHA256onDisk = fs.ReadLine();

            // Read whole file it should not be large read at once
            string data = fs.ReadToEnd();

            // Check integrity of the profile data
            if (!SHA256onDisk.Equals(HelperFunctions.SHA256stringToHash(data)))
            {
                Logging.LogBugReport("Hashes are not same! In LoadObjectdata, Incosistent data! Error.", LoggingTagsEnum.ERROR, LoggingPriorityEnum.ERROR);
                throw new Exception("Hashes are not same! In LoadObjectdata, Incosistent data! Error.");
            }

            sr = new StringReader(data);

            // The first line gives how many length-prefixed strings follow.
            long strDataLength = long.Parse(sr.ReadLine());
            returnData = new string[strDataLength];

            for (int i = 0; i < strDataLength; ++i)
            {
                // Read string size
                int size = int.Parse(sr.ReadLine());

                char[] buffer = new char[size];

                // Read string with know size - this is important in case that string contains sub lines (will be readed same way;
                sr.Read(buffer,0,size);
                // Consumes the line break after each string so that the next ReadLine gets the
                // next length line.
                sr.ReadLine();

                returnData[i] = new string(buffer,0,size);
            }
        }
        catch (System.Exception e)
        {
            Logging.LogBugReportException(e.Message + e.StackTrace);
            return null;
        }
        finally
        {
            if (fs != null) fs.Close();
            if (sr != null) sr.Close();
        }

        return returnData;
    }

    #endregion
    #endregion
}
