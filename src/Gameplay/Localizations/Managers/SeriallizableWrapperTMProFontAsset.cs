/*
 * Serializable data tying a TextMeshPro font asset to language titles, a groupIndex and
 * multipLenghtTimeForText, which starts at 1.0.
 */
using System;
using System.Collections.Generic;
using TMPro;

[Serializable]
public class SeriallizableWrapperTMProFontAsset
{
    public TMP_FontAsset fontAsset;
    public List<string> languageTitle = new List<string>();
    public int groupIndex;
    public float multipLenghtTimeForText = 1.0f;
}
