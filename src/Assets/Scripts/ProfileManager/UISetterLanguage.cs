/*
 * Keeps one text component (legacy Text, TextMeshProUGUI or TextMeshPro) showing either a
 * localised string or a literal string, and updates it when LocalisationManager raises
 * languagePackChanged. A non-null localKey wins over showingText. For TextMeshProUGUI it also
 * swaps font and material for the current language group, loading them from Resources. It records
 * the loaded assets in the manager's dictionaries: the "Previous" set on the prefab's first load,
 * the "New" set after each language change. Prefab instances subscribe in Awake; other instances
 * subscribe only when RegisterEvents is called.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISetterLanguage : MonoBehaviour, RegisterEventInterface
{
    public LocalisationKey localKey;

    MonoBehaviour text;

    public bool onlyReloadFont;
    public bool isOnPrefabNotInScene;
    public string showingText = string.Empty;

    [SerializeField]
    private string defaultFontName = string.Empty;

    [SerializeField]
    private string defaultMaterialName = string.Empty;

    /// <summary>
    /// Finds the component lazily in this order: legacy Text, TextMeshProUGUI, TextMeshPro. Once
    /// one is found it is cached; if none exists, each access searches again and returns null.
    /// </summary>
    MonoBehaviour Text
    {
        get
        {
            if (text == null)
            {
                text = GetComponent<Text>();
            }

            if (text == null)
            {
                text = GetComponent<TextMeshProUGUI>();
            }

            if (text == null)
            {
                text = GetComponent<TextMeshPro>();
            }

            return text;
        }
    }

    /// <summary>
    /// Only prefab instances subscribe and load their text and fonts here. The fonts go into the
    /// "Previous" unload dictionaries because loadIntoPrevious is true.
    /// </summary>
    void Awake()
    {
        if (isOnPrefabNotInScene)
        {
            MonoSingleton<LocalisationManager>.Instance.languagePackChanged += Instance_languagePackChanged;
            RefreshText();
            changeFontByLanguagePack(true, true);
        }
    }

    public void RegisterEvents()
    {
        MonoSingleton<LocalisationManager>.Instance.languagePackChanged += Instance_languagePackChanged;
    }

    /// <summary>
    /// InstanceExists is checked first, so destroying this object after the manager has gone does
    /// not touch the singleton.
    /// </summary>
    void OnDestroy()
    {
        if (MonoSingleton<LocalisationManager>.InstanceExists())
        {
            MonoSingleton<LocalisationManager>.Instance.languagePackChanged -= Instance_languagePackChanged;
        }
    }

    /// <summary>
    /// The key defaults to null, so calling this with no argument switches the component back to
    /// showingText.
    /// </summary>
    public void NewLocalKey(LocalisationKey key = null)
    {
        localKey = key;
        RefreshText();
    }

    /// <summary>
    /// With onlyReloadFont set, the text is never written here; only the font swap in the language
    /// handler affects such a component.
    /// </summary>
    public void RefreshText()
    {
        if (!onlyReloadFont)
        {
            if (localKey == null)
            {
                setStringByString(showingText);
            }
            else
            {
                setStringByLocalizationKey(localKey);
            }
        }
    }

    /// <summary>
    /// Text is refreshed before the font swap. Fonts reload only when the manager's
    /// ReloadFontsAssets is set, and loads made here go into the "New" dictionaries.
    /// </summary>
    void Instance_languagePackChanged()
    {
        RefreshText();
        changeFontByLanguagePack(MonoSingleton<LocalisationManager>.Instance.ReloadFontsAssets, false);
    }

    /// <summary>
    /// Only TextMeshProUGUI components are handled. The default font and material names are
    /// captured the first time from whatever is assigned, and kept as the base names for every
    /// later load. The folder is the default path with its pattern replaced by the current group's
    /// name; each asset name is appended to it.
    /// </summary>
    void changeFontByLanguagePack(bool reloadFontAssets, bool loadIntoPrevious)
    {
        if (Text != null && Text is TextMeshProUGUI)
        {
            if (string.IsNullOrEmpty(defaultFontName))
            {
                defaultFontName = (Text as TextMeshProUGUI).font.name;
            }
            if (string.IsNullOrEmpty(defaultMaterialName))
            {
                defaultMaterialName = (Text as TextMeshProUGUI).fontSharedMaterial.name;
            }

            if (reloadFontAssets)
            {
                string defaultPath = GeneralPaths.defaultLanguageMaterialAndFontsPath.Replace(GeneralPaths.materialAndFontsLGPattern, MonoSingleton<LocalisationManager>.Instance.CurrentGroup.ToString());

                string newFontPath = defaultPath + defaultFontName;
                string newMaterialPath = defaultPath + defaultMaterialName;

                FontWrapperSwitch newFontAsset = Resources.Load(newFontPath) as FontWrapperSwitch;
                Material newMaterialAsset = Resources.Load(newMaterialPath) as Material;

                (Text as TextMeshProUGUI).font = newFontAsset.FontAsset;
                (Text as TextMeshProUGUI).fontSharedMaterial = newMaterialAsset;

                // Each asset is added under its name only if that name is not already a key, so
                // the first asset registered under a name is kept. The font and material names are
                // read after assignment, so they are the names of the assets just loaded.
                if (!loadIntoPrevious)
                {
                    if(!MonoSingleton<LocalisationManager>.Instance.NewMaterialAssetsToUnLoad.ContainsKey((Text as TextMeshProUGUI).fontSharedMaterial.name))
                    {
                        MonoSingleton<LocalisationManager>.Instance.NewMaterialAssetsToUnLoad.Add((Text as TextMeshProUGUI).fontSharedMaterial.name, (Text as TextMeshProUGUI).fontSharedMaterial);
                    }
                    
                    if(!MonoSingleton<LocalisationManager>.Instance.NewFontAssetsToUnLoad.ContainsKey((Text as TextMeshProUGUI).font.name))
                    {
                        MonoSingleton<LocalisationManager>.Instance.NewFontAssetsToUnLoad.Add((Text as TextMeshProUGUI).font.name, (Text as TextMeshProUGUI).font);
                    }
                    
                    if(!MonoSingleton<LocalisationManager>.Instance.NewWrapperAssetsToUnLoad.ContainsKey(newFontAsset.name))
                    {
                        MonoSingleton<LocalisationManager>.Instance.NewWrapperAssetsToUnLoad.Add(newFontAsset.name, newFontAsset);
                    }
                }
                else
                {
                    if(!MonoSingleton<LocalisationManager>.Instance.PreviousMaterialAssetsToUnLoad.ContainsKey((Text as TextMeshProUGUI).fontSharedMaterial.name))
                    {
                        MonoSingleton<LocalisationManager>.Instance.PreviousMaterialAssetsToUnLoad.Add((Text as TextMeshProUGUI).fontSharedMaterial.name, (Text as TextMeshProUGUI).fontSharedMaterial);
                    }
                    
                    if(!MonoSingleton<LocalisationManager>.Instance.PreviousFontAssetsToUnLoad.ContainsKey((Text as TextMeshProUGUI).font.name))
                    {
                        MonoSingleton<LocalisationManager>.Instance.PreviousFontAssetsToUnLoad.Add((Text as TextMeshProUGUI).font.name, (Text as TextMeshProUGUI).font);
                    }
                    
                    if(!MonoSingleton<LocalisationManager>.Instance.PreviousWrapperAssetsToUnLoad.ContainsKey(newFontAsset.name))
                    {
                        MonoSingleton<LocalisationManager>.Instance.PreviousWrapperAssetsToUnLoad.Add(newFontAsset.name, newFontAsset);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same as NewLocalKey; a null key falls back to showingText.
    /// </summary>
    public void changeDynamicKey(LocalisationKey dynamicKey)
    {
        NewLocalKey(dynamicKey);
    }

    /// <summary>
    /// Any component that is not legacy Text is written as TMP_Text, the base type shared by
    /// TextMeshProUGUI and TextMeshPro. The string comes from ItemPlatformSpecific for the key's
    /// LocalKey.
    /// </summary>
    private void setStringByLocalizationKey(LocalisationKey key)
    {
        localKey = key;

        if (key == null) return;

        if (Text != null)
        {
            if (Text is Text)
            {
                (Text as Text).text = LocalisationManager.Instance.ItemPlatformSpecific(key.LocalKey);
            }
            else
            {
                (Text as TMP_Text).text = LocalisationManager.Instance.ItemPlatformSpecific(key.LocalKey);
            }
        }
    }

    /// <summary>
    /// Writes the string as given, with no lookup; nothing happens if no text component was found.
    /// </summary>
    private void setStringByString(string text)
    {
        if (Text != null)
        {
            if (Text is Text)
            {
                (Text as Text).text = text;
            }
            else
            {
                (Text as TMP_Text).text = text;
            }
        }
    }

    /// <summary>
    /// Returns the character count of the text currently shown, as a float, and 0 when no text
    /// component exists.
    /// </summary>
    public float GetCurrentLengthOfText()
    {
        float value = 0;
        if (Text != null)
        {
            if (Text is Text)
            {
                value = (Text as Text).text.Length;
            }
            else
            {
                value = (Text as TMP_Text).text.Length;
            }
        }

        return value;
    }
}
