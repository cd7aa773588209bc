/*
 * Loads an XML language pack from Resources by language mark, keeps it as the current pack and
 * returns its strings with each "#n" turned into the platform newline. After a successful load it
 * searches fontAssets for the entry whose languageTitle contains the pack's title, and takes that
 * entry's font group. If the group differs from the last one, a flag stays raised while
 * languagePackChanged fires. The manager then unloads the assets held in the three "previous"
 * dictionaries and moves the three "new" dictionaries into them. Init empties all six dictionaries
 * before any load.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml;

using TMPro;

public class LocalisationManager : MonoSingleton<LocalisationManager> {

    /// <summary>
    /// Raised after every successful LanguagePackLoad, after the font group is rechecked and before
    /// any asset unloading; handlers can read ReloadFontsAssets to learn whether the group changed.
    /// </summary>
    public delegate void localizationEventHandler();

    public event localizationEventHandler languagePackChanged;

    public static readonly string LanguagePackDirectory = "Languages/";

    /// <summary>
    /// Marker inside pack text that Item and ItemPlatformSpecific replace with Environment.NewLine.
    /// </summary>
    public static readonly string NewLineString = "#n";

    #region Language_Mark 

    /// <summary>
    /// Each mark is also a resource name under LanguagePackDirectory, so "FR" loads "Languages/FR";
    /// Malay and Hindi are never returned by ResolveLanguageMarkBySystemLanguage.
    /// </summary>
    public const String English_Mark = "EN";
    public const String French_Mark = "FR";
    public const String German_Mark = "DE";
    public const String Spanish_Mark = "ES";
    public const String Portuguese_Mark = "PT";
    public const String Czech_Mark = "CZ";
    public const String Slovak_Mark = "SK";
    public const String Polish_Mark = "PL";
    public const String Russian_Mark = "RU";
    public const String Chinese_Mark = "ZH";
    public const String Italian_Mark = "IT";
    public const String Turkish_Mark = "TR";
    public const String Korean_Mark = "KO";
    public const String Japanese_Mark = "JA";
    public const String Malay_Mark = "MS";
    public const String Hindi_Mark= "HI";

    #endregion

    /// <summary>
    /// Position in fontAssets of the entry last matched by getGroupIDByLocalizationPack; stays 0
    /// until a match is found and is read by getMultiplicatorTextByCurrentGroup.
    /// </summary>
    private int currentFontAsset = 0;

    #region FontAssets

    /// <summary>
    /// Each entry is matched by substring on languageTitle and supplies a groupIndex and a
    /// text-time multiplier; lookups need at least one entry.
    /// </summary>
    [SerializeField]
    private List<SeriallizableWrapperTMProFontAsset> fontAssets = new List<SeriallizableWrapperTMProFontAsset>();

    #region DynamicFontAssetsToUnLoad

    /// <summary>
    /// Assets recorded before the last group change; they are passed to Resources.UnloadAsset at
    /// the next group change and then replaced by the "new" contents.
    /// </summary>
    [SerializeField]
    private DictionaryStrKeyObjectValue previousFontAssetsToUnLoad = new DictionaryStrKeyObjectValue();
    public DictionaryStrKeyObjectValue PreviousFontAssetsToUnLoad {
        get { return previousFontAssetsToUnLoad; }
        set { previousFontAssetsToUnLoad = value; }
    }

    [SerializeField]
    private DictionaryStrKeyObjectValue newFontAssetsToUnLoad = new DictionaryStrKeyObjectValue();
    public DictionaryStrKeyObjectValue NewFontAssetsToUnLoad {
        get { return newFontAssetsToUnLoad; }
        set { newFontAssetsToUnLoad = value; }
    }

    #endregion

    #region DynamicMaterialAssetsToUnLoad

    [SerializeField]
    private DictionaryStrKeyObjectValue previousMaterialAssetsToUnLoad = new DictionaryStrKeyObjectValue();
    public DictionaryStrKeyObjectValue PreviousMaterialAssetsToUnLoad {
        get { return previousMaterialAssetsToUnLoad; }
        set { previousMaterialAssetsToUnLoad = value; }
    }

    [SerializeField]
    private DictionaryStrKeyObjectValue newMaterialAssetsToUnLoad = new DictionaryStrKeyObjectValue();
    public DictionaryStrKeyObjectValue NewMaterialAssetsToUnLoad {
        get { return newMaterialAssetsToUnLoad; }
        set { newMaterialAssetsToUnLoad = value; }
    }

    #endregion

    #region DictionaryStrKeyObjectValue_DynamicTextMeshAssetsToUnLoad

    [SerializeField]
    private DictionaryStrKeyObjectValue previousWrapperAssetsToUnLoad = new DictionaryStrKeyObjectValue();
    public DictionaryStrKeyObjectValue PreviousWrapperAssetsToUnLoad {
        get { return previousWrapperAssetsToUnLoad; }
        set { previousWrapperAssetsToUnLoad = value; }
    }
    [SerializeField]
    private DictionaryStrKeyObjectValue newWrapperAssetsToUnLoad = new DictionaryStrKeyObjectValue();
    public DictionaryStrKeyObjectValue NewWrapperAssetsToUnLoad {
        get { return newWrapperAssetsToUnLoad; }
        set { newWrapperAssetsToUnLoad = value; }
    }
    #endregion

    #endregion

    /// <summary>
    /// True only inside LanguagePackLoad, from the group recheck to the end of the method,
    /// including while languagePackChanged handlers run.
    /// </summary>
    private bool reloadFontsAssets = false;

    private int defaultGroup = 0;
    private int currentGroup;

    /// <summary>
    /// Holds currentGroup as it was just before the most recent load's recheck.
    /// </summary>
    private int previousGroup = 0;

    public bool ReloadFontsAssets {
        get {
            return reloadFontsAssets;
        }

        private set {
            reloadFontsAssets = value;
        }
    }

    public int CurrentGroup {
        get {
            return currentGroup;
        }

        private set {
            currentGroup = value;
        }
    }

    /// <summary>
    /// Shared scratch string reused by Item and ItemPlatformSpecific, holding the result of the
    /// last lookup.
    /// </summary>
    private string buffer = String.Empty;

    /// <summary>
    /// Maps Application.systemLanguage to a mark; Unknown and every unlisted language fall back to
    /// English, so a Dutch system gets "EN".
    /// </summary>
    public static string ResolveLanguageMarkBySystemLanguage() {
        string languageMark = String.Empty;
        switch (Application.systemLanguage) {
            case SystemLanguage.English:
            case SystemLanguage.Unknown:
                languageMark = English_Mark;
                break;
            case SystemLanguage.French:
                languageMark = French_Mark;
                break;
            case SystemLanguage.German:
                languageMark = German_Mark;
                break;
            case SystemLanguage.Spanish:
                languageMark = Spanish_Mark;
                break;
            case SystemLanguage.Portuguese:
                languageMark = Portuguese_Mark;
                break;
            case SystemLanguage.Czech:
                languageMark = Czech_Mark;
                break;
            case SystemLanguage.Slovak:
                languageMark = Slovak_Mark;
                break;
            case SystemLanguage.Polish:
                languageMark = Polish_Mark;
                break;
            case SystemLanguage.Russian:
                languageMark = Russian_Mark;
                break;
            case SystemLanguage.Chinese:
                languageMark = Chinese_Mark;
                break;
            case SystemLanguage.Italian:
                languageMark = Italian_Mark;
                break;
            case SystemLanguage.Turkish:
                languageMark = Turkish_Mark;
                break;
            case SystemLanguage.Korean:
                languageMark = Korean_Mark;
                break;
            case SystemLanguage.Japanese:
                languageMark = Japanese_Mark;
                break;
            default:
                languageMark = English_Mark;
                break;
        }

        return languageMark;
    }

    private bool _languagePackLoaded = false;

    /// <summary>
    /// Set true only once the XML parses and a LanguagePack is built; a later failed load sets it
    /// false even though the earlier pack is still held.
    /// </summary>
    public bool _LanguagePackLoaded
    {
        get
        {
            return _languagePackLoaded;
        }

        private set
        {
            _languagePackLoaded = value;
        }
    }

    private LanguagePack _currentLanguagePack;

    private LanguagePack CurrentLanguagePack
    {
        get
        {
            return _currentLanguagePack;
        }

        set
        {
            _currentLanguagePack = value;
        }
    }

    /// <summary>
    /// Fetches the key from the current pack and expands newline markers, so "Line1#nLine2" comes
    /// back as two lines. With no pack loaded it logs and returns the warning text itself instead
    /// of throwing.
    /// </summary>
    public string Item(string key)
    {
        if (_LanguagePackLoaded)
        {
            buffer = CurrentLanguagePack.GetItem(key);
            buffer = buffer.Replace(NewLineString, System.Environment.NewLine);

            return buffer;
        }
        else
        {
            Logging.LogWarning("Cannot get language item: No language pack loaded.", 11);
            return "Cannot get language item: No language pack loaded.";
        }
    }

    /// <summary>
    /// Empties all six tracking dictionaries, including any serialized contents, so the first group
    /// change unloads nothing recorded before runtime.
    /// </summary>
    public override void Init() {
        base.Init();

        previousFontAssetsToUnLoad.Clear();
        newFontAssetsToUnLoad.Clear();
        previousMaterialAssetsToUnLoad.Clear();
        newMaterialAssetsToUnLoad.Clear();              
        previousWrapperAssetsToUnLoad.Clear();
        newWrapperAssetsToUnLoad.Clear();
    }

    /// <summary>
    /// Returns the groupIndex of the first entry whose languageTitle contains the pack title and
    /// stores that position in currentFontAsset. Example: title "FR" with titles ["EN", "FR BE"]
    /// matches index 1. With no match it uses entry 0 and leaves currentFontAsset as it was.
    /// </summary>
    private int getGroupIDByLocalizationPack() {
        int groupIndex = 0;
        for (int i = 0; i < fontAssets.Count; i++)
        {
            if (fontAssets[i].languageTitle.Contains(CurrentLanguagePack.LanguageTitle))
            {
                groupIndex = i;
                currentFontAsset = groupIndex;
                break;
            }
        }

        return fontAssets[groupIndex].groupIndex;
    }

    /// <summary>
    /// Reads the multiplier of the entry matched by the last group lookup, or entry 0 if none
    /// matched yet.
    /// </summary>
    public float getMultiplicatorTextByCurrentGroup()
    {
        return fontAssets[currentFontAsset].multipLenghtTimeForText;
    }

    /// <summary>
    /// Same flow as Item but reads the pack's platform-specific lookup.
    /// </summary>
    public string ItemPlatformSpecific(string key)
    {
        if (_LanguagePackLoaded)
        {
            buffer = CurrentLanguagePack.GetItemPlatformSpecific(key);
            buffer = buffer.Replace(NewLineString, System.Environment.NewLine);

            return buffer;
        }
        else
        {
            Logging.LogWarning("Cannot get language item: No language pack loaded.", 11);
            return "Cannot get language item: No language pack loaded.";
        }
    }

    public string LanguageName()
    {
        if (_LanguagePackLoaded)
        {
            return CurrentLanguagePack.LanguageName;
        }
        else
        {
            Logging.LogWarning("Cannot get language name: No language pack loaded.", 11);
            return "Cannot get language name: No language pack loaded.";
        }
    }

    public string LanguageTitle()
    {
        if (_LanguagePackLoaded)
        {
            return CurrentLanguagePack.LanguageTitle;
        }
        else
        {
            Logging.LogWarning("Cannot get language title: No language pack loaded.", 11);
            return "Cannot get language title: No language pack loaded.";
        }
    }

    /// <summary>
    /// Builds "Languages/" plus the mark, loads it as a TextAsset, parses it into a LanguagePack,
    /// then rechecks the font group, raises the event and rotates asset records. Either failure
    /// returns false and leaves the previous pack object in place.
    /// </summary>
    public bool LanguagePackLoad(string languageName)
    {
        String xmlPath = LanguagePackDirectory + languageName;

        TextAsset xmlLanguageFile;//The language xml File

        //Grab the Xml file from the Resource sub folder
        try {
            xmlLanguageFile = Resources.Load(xmlPath, typeof(TextAsset)) as TextAsset;
            if (xmlLanguageFile == null)
            {
                // Turns a missing resource into an exception so it takes the same logging and
                // failure path as any load error.
                throw new Exception("xmlLanguageFile is null!");
            }
        }
        catch (Exception ex) {
            Logging.LogBugReportException("No File Was Found! Make sure the language file you are trying to load exists!" + ex.Message + ex.StackTrace);
            _LanguagePackLoaded = false;
            return false;
        }

        //Load and open the XML File
        XmlDocument xmldoc = new XmlDocument();
        // Without a resolver, external DTDs and entities referenced by the XML are not fetched
        // while parsing.
        xmldoc.XmlResolver = null;
        try {
            xmldoc.LoadXml(xmlLanguageFile.text);

            LanguagePack lp = new LanguagePack(xmldoc);

            CurrentLanguagePack = lp;
        }
        catch (Exception ex) {
            Logging.LogBugReportException("Language pack could not be opened. Check for errors in XML file!" + ex.Message + ex.StackTrace);
            _LanguagePackLoaded = false;
            return false;
        }

        _LanguagePackLoaded = true;

        previousGroup = currentGroup;
        // Raises the flag only if the new pack maps to a different font group than the current
        // one.
        reloadFontsAssets = reloadFontAssets();
        if (languagePackChanged != null)
            languagePackChanged();

        // These unloads act only when the group changed, and they release what was moved into
        // "previous" at the preceding group change. They run before the copy below, so assets
        // recorded since then, including any added by event handlers just now, wait for the next
        // change.
        unloadUnusedLanguageAssets(previousMaterialAssetsToUnLoad);
        unloadUnusedLanguageAssets(previousFontAssetsToUnLoad);
        unloadUnusedLanguageAssets(previousWrapperAssetsToUnLoad);


        if (reloadFontsAssets)
        {
            CopyNewToPreviousDictionary(previousMaterialAssetsToUnLoad, newMaterialAssetsToUnLoad);
            CopyNewToPreviousDictionary(previousFontAssetsToUnLoad, newFontAssetsToUnLoad);
            CopyNewToPreviousDictionary(previousWrapperAssetsToUnLoad, newWrapperAssetsToUnLoad);
        }

        // Clears the flag so the ReloadFontsAssets property reads false outside a load.
        reloadFontsAssets = false;

        return true;
    }

    /// <summary>
    /// Clears the target first so stale keys do not survive and Add does not hit duplicate keys,
    /// then empties the source so it can collect the next set.
    /// </summary>
    private void CopyNewToPreviousDictionary(DictionaryStrKeyObjectValue previousDictionary, DictionaryStrKeyObjectValue newDictionary)
    {
            previousDictionary.Clear();
            foreach (KeyValuePair<string, UnityEngine.Object> objectPreviousFontTMP in newDictionary)
            {
                previousDictionary.Add(objectPreviousFontTMP.Key, objectPreviousFontTMP.Value);
            }
            newDictionary.Clear();
    }

    /// <summary>
    /// Does nothing unless the group changed; entries are not removed here, because the later copy
    /// replaces them.
    /// </summary>
    private void unloadUnusedLanguageAssets(DictionaryStrKeyObjectValue previousDictionaryToUnload)
    {
        if (reloadFontsAssets) {
            foreach (KeyValuePair<string, UnityEngine.Object> objectPreviousFontTMP in previousDictionaryToUnload) {
                Resources.UnloadAsset(objectPreviousFontTMP.Value);
            }
        }
    }

    /// <summary>
    /// Updates currentGroup and returns true only on a change. Example: currentGroup 0 and a pack
    /// mapping to group 2 gives 2 and true; a second pack in group 2 then gives false.
    /// </summary>
    private bool reloadFontAssets() {
        bool groupChangeFlag = false;

        int ID = getGroupIDByLocalizationPack();
        if (currentGroup != ID) {
            currentGroup = ID;
            groupChangeFlag = true;
        }

        return groupChangeFlag;
    }

    /// <summary>
    /// Loads the system-language pack only when no pack is loaded yet; a failure is only logged.
    /// </summary>
    public void CheckResolveLanguageMarkBySystemLanguage() {
        if (!_languagePackLoaded) {
            string LANGUAGE_MARK = LocalisationManager.ResolveLanguageMarkBySystemLanguage();
            if (!MonoSingleton<LocalisationManager>.Instance.LanguagePackLoad(LANGUAGE_MARK)) {
                Logging.LogWarning("Default language pack : " + LANGUAGE_MARK + " couldn\'t be loaded.", 11);
            }
        }
    }
}
