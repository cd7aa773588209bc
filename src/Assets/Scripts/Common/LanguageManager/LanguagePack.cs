/*
 * Loads one language's strings from XML and serves them by key. The constructor reads the root
 * language element's name and title attributes and stores each child's key attribute with its
 * inner text. Lookups return the text, or a readable message instead of null when the key is empty
 * or missing.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class LanguagePack
{
    private static readonly string Language = "language";
    private static readonly string Name = "name";
    private static readonly string Title = "title";
    private static readonly string Key = "key";

    private string _languageName;
    private string _languageTitle;

    /// <summary>
    /// Starts with room for 50 entries and grows as needed.
    /// </summary>
    private Dictionary<string, string> languageDictionary = new Dictionary<string, string>(50);

    public LanguagePack(XmlDocument xmlDocument)
    {
        LoadFromXmlDocument(xmlDocument);
    }

    public string LanguageTitle
    {
        get { return _languageTitle; }
        private set { _languageTitle = value; }
    }

    public string LanguageName
    {
        get { return _languageName; }
        private set { _languageName = value; }
    }

    public string GetItem(string key)
    {
        if (String.IsNullOrEmpty(key))
        {
            return "Input key is null or empty";
        }

        string value;
        if (languageDictionary.TryGetValue(key, out value))
        {
            return value;
        }

        // Missing keys give a message naming the key rather than null, so the result can be
        // displayed as is.
        return "Key: " + key + " is not in current language pack.";
    }

    public string GetItemPlatformSpecific(string key)
    {
        if (String.IsNullOrEmpty(key))
        {
            return "Input key is null or empty";
        }

        // Key "Quit" is looked up as "M_Quit" first, then "D_Quit"; the mobile entry wins when
        // both exist, and the bare key is never tried.
        string keyDest = "D_" + key;
        string keyMobile = "M_" + key;

        string value;
        if (languageDictionary.TryGetValue(keyMobile, out value))
        {
            return value;
        }
        if (languageDictionary.TryGetValue(keyDest, out value))
        {
            return value;
        }

        return "Key: " + key + " is not in current language pack.";
    }

    /// <summary>
    /// Adds to the existing dictionary, so a second load keeps earlier entries and logs repeated
    /// keys as failed adds. Each child node must carry a key attribute.
    /// </summary>
    public void LoadFromXmlDocument(XmlDocument xmlDocument)
    {
        XmlNode languageNode = xmlDocument.SelectSingleNode(Language);
        LanguageName = languageNode.Attributes[Name].Value;
        LanguageTitle = languageNode.Attributes[Title].Value;
        XmlNodeList xmlNode = languageNode.ChildNodes;

        for (int i = 0; i < xmlNode.Count; ++i)
        {
            // A duplicate key keeps its first value; the later one is only logged.
            if (!AddItem(xmlNode[i].Attributes[Key].Value, xmlNode[i].InnerText))
            {
                Logging.LogWarning("Item with key: "
                                   + xmlNode[i].Attributes[Key].Value + " and value:"
                                   + xmlNode[i].InnerText + " could not be added. Check for duplicates or chek if key and value are not null.", 11);
            }
        }
    }

    private bool AddItem(string key, string text)
    {
        if (String.IsNullOrEmpty(key))
        {
            return false;
        }
        // Empty text is accepted; only null is rejected.
        if (text == null)
        {
            return false;
        }

        string value;
        if (!languageDictionary.TryGetValue(key, out value))
        {
            // not exists
            languageDictionary.Add(key, text);
            return true;
        }

        return false;
    }

    private bool RemoveItem(string key)
    {
        if (String.IsNullOrEmpty(key))
        {
            return false;
        }
        return languageDictionary.Remove(key);
    }
}
