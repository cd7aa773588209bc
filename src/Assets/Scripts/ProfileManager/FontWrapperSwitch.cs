using UnityEngine;
using TMPro;

/// <summary>
/// Asset v Resources (Languages/MaterialAndFonts/&lt;skupina jazykov&gt;/), ktory nesie font pre danu skupinu jazykov;
/// UISetterLanguage ho nacita a prepne font textu pri zmene jazyka.
/// </summary>
public class FontWrapperSwitch : ScriptableObject
{
    [SerializeField]
    private TMP_FontAsset _fontAsset;

    public TMP_FontAsset FontAsset
    {
        get { return _fontAsset; }
        set { _fontAsset = value; }
    }
}
