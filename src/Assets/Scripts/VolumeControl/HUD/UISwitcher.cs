/*
 * Cycles through a list of localisation keys with left and right buttons, shows the selected key
 * on a UISetterLanguage, and reports the new index through DelegateChangeSwitcherValue. initIndex
 * sets the starting entry without raising the delegate.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class UISwitcher : MonoBehaviour
{
    public UISetterLanguage textForSwitching;

    public List<LocalisationKey> possibleQuality = new List<LocalisationKey>();

    int index;

    public delegate void ChangeSwitcherValue(int index);
    public ChangeSwitcherValue DelegateChangeSwitcherValue;

    List<LocalisationKey> PossibleQuality
    {
        get
        {
            return possibleQuality;
        }

        set
        {
            possibleQuality = value;
        }
    }

    int Index
    {
        get
        {
            return index;
        }

        set
        {
            index = value;
        }
    }

    /// <summary>
    /// Does not call the delegate, so setting up a switcher from saved settings causes no change
    /// event.
    /// </summary>
    public void initIndex(int index)
    {
        Index = index;
        textForSwitching.changeDynamicKey(possibleQuality[Index]);
    }


    /// <summary>
    /// Wraps around: with 3 entries, pressing left at index 0 goes to 2, and pressing right at 2
    /// goes back to 0.
    /// </summary>
    public void switchGraphicQualityLeft()
    {
        if (Index == 0)
        {
            Index = PossibleQuality.Count - 1;
        }
        else
        {
            Index = Index - 1;
        }

        textForSwitching.changeDynamicKey(possibleQuality[Index]);
        DelegateChangeSwitcherValue(Index);
    }

    public void switchGraphicQualityRight()
    {
        if (Index == PossibleQuality.Count - 1)
        {
            Index = 0;
        }
        else
        {
            Index = Index + 1;
        }

        textForSwitching.changeDynamicKey(possibleQuality[Index]);

        DelegateChangeSwitcherValue(Index);
    }
}
