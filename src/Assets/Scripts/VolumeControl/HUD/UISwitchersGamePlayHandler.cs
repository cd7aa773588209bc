/*
 * Connects the language and hint switchers to the current profile. Start subscribes the change
 * handlers, then sets each switcher's index from the profile's stored language code and hint flag.
 * The language codes map to indexes 0–15 in the same order in initLanguageSwitcher and
 * changeLanguageValue. That order must match the order of keys in the language switcher's list.
 */
using UnityEngine;

public class UISwitchersGamePlayHandler : MonoBehaviour
{
    [SerializeField]
    bool mainMenuScene = true;

    public UISwitcher switcherChangeLanguage;
    public UISwitcher switcherChangeHintEnable;

    void Start()
    {
        switcherChangeLanguage.DelegateChangeSwitcherValue += changeLanguageValue;
        switcherChangeHintEnable.DelegateChangeSwitcherValue += changeHintValue;

        // initIndex raises no event, so setting the initial language here does not load a pack or
        // save settings.
        initLanguageSwitcher(MonoSingleton<ProfileManager>.Instance.CurrentProfile.ProfileLanguage, switcherChangeLanguage);

        if (MonoSingleton<ProfileManager>.Instance.CurrentProfile.HintsEnable)
        {
            initHintEnabledSwitcher("ON", switcherChangeHintEnable);
        }
        else 
        {
            initHintEnabledSwitcher("OFF", switcherChangeHintEnable);
        }
    }

    /// <summary>
    /// A code missing from the switch leaves index 0, so the switcher shows the first entry.
    /// </summary>
    void initLanguageSwitcher(string option, UISwitcher switcher)
    {
        int index = 0;

        switch (option)
        {
            case "EN":
                index = 0;
                break;
            case "FR":
                index = 1;
                break;
            case "DE":
                index = 2;
                break;
            case "ES":
                index = 3;
                break;
            case "PT":
                index = 4;
                break;
            case "CZ":
                index = 5;
                break;
            case "SK":
                index = 6;
                break;
            case "PL":
                index = 7;
                break;
            case "RU":
                index = 8;
                break;
            case "ZH":
                index = 9;
                break;
            case "IT":
                index = 10;
                break;
            case "TR":
                index = 11;
                break;
            case "KO":
                index = 12;
                break;
            case "JA":
                index = 13;
                break;
            case "MS":
                index = 14;
                break;
            case "HI":
                index = 15;
                break;
        }

        switcher.initIndex(index);
    }

    /// <summary>
    /// ON maps to 0 and OFF to 1, matching changeHintValue; any other option also gives 0.
    /// </summary>
    void initHintEnabledSwitcher(string option, UISwitcher switcher)
    {
        int index = 0;

        switch (option)
        {
            case "ON":
                index = 0;
                break;
            case "OFF":
                index = 1;
                break;
        }

        switcher.initIndex(index);
    }

    /// <summary>
    /// Loads the language pack for the selected index and saves its code to the profile. An index
    /// outside 0–15 loads nothing and saves an empty string.
    /// </summary>
    void changeLanguageValue(int value)
    {
        string res = string.Empty;

        if (value == 0)
        {
            LocalisationManager.Instance.LanguagePackLoad("EN");
            res = "EN";
        }
        else if (value == 1)
        {
            LocalisationManager.Instance.LanguagePackLoad("FR");
            res = "FR";
        }
        else if (value == 2)
        {
            LocalisationManager.Instance.LanguagePackLoad("DE");
            res = "DE";
        }
        else if (value == 3)
        {
            LocalisationManager.Instance.LanguagePackLoad("ES");
            res = "ES";
        }
        else if (value == 4)
        {
            LocalisationManager.Instance.LanguagePackLoad("PT");
            res = "PT";
        }
        else if (value == 5)
        {
            LocalisationManager.Instance.LanguagePackLoad("CZ");
            res = "CZ";
        }
        else if (value == 6)
        {
            LocalisationManager.Instance.LanguagePackLoad("SK");
            res = "SK";
        }
        else if (value == 7)
        {
            LocalisationManager.Instance.LanguagePackLoad("PL");
            res = "PL";
        }
        else if (value == 8)
        {
            LocalisationManager.Instance.LanguagePackLoad("RU");
            res = "RU";
        }
        else if (value == 9)
        {
            LocalisationManager.Instance.LanguagePackLoad("ZH");
            res = "ZH";
        }
        else if (value == 10)
        {
            LocalisationManager.Instance.LanguagePackLoad("IT");
            res = "IT";
        }
        else if (value == 11)
        {
            LocalisationManager.Instance.LanguagePackLoad("TR");
            res = "TR";
        }
        else if (value == 12)
        {
            LocalisationManager.Instance.LanguagePackLoad("KO");
            res = "KO";
        }
        else if (value == 13)
        {
            LocalisationManager.Instance.LanguagePackLoad("JA");
            res = "JA";
        }
        else if (value == 14)
        {
            LocalisationManager.Instance.LanguagePackLoad("MS");
            res = "MS";
        }
        else if (value == 15)
        {
            LocalisationManager.Instance.LanguagePackLoad("HI");
            res = "HI";
        }

        MonoSingleton<ProfileManager>.Instance.saveLanguageSettings(res);
    }

    /// <summary>
    /// Index 1 turns hints off; any other index leaves them on. Outside the main menu the hint
    /// button is updated at once through HintManager.
    /// </summary>
    void changeHintValue(int value)
    {
        bool res = true;

        if (value == 0)
        {
            res = true;
        }
        else if (value == 1)
        {
            res = false;
        }

        MonoSingleton<ProfileManager>.Instance.saveHintEnabled(res);

        if (mainMenuScene == false)
        {
            MonoSingleton<HintManager>.Instance.panelHintButtonEnabled(res);
        }
    }
}
