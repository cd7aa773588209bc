/*
 * Holds the three text controllers of a citation display (location, main text, author) and returns
 * the one that matches a CitationPartEnum value.
 */
using UnityEngine;

public class CitationsManager : MonoSingleton<CitationsManager>
{
    [System.Serializable]
    public enum CitationPartEnum
    {
        Location,
        MainText,
        Author
    }

    [System.Serializable]
    public enum CitationPartOperationEnum
    {
        Changetext,
        Fading,
        Enable,
        Disable,
    }

    public CitationTextController CitationLocation;
    public CitationTextController CitationMainText;
    public CitationTextController CitationAuthor;

    /// <summary>
    /// Any value outside the three defined cases, for example an integer cast to the enum, returns
    /// null.
    /// </summary>
    public CitationTextController GetCitationTextController(CitationPartEnum citPart)
    {
        switch (citPart)
        {
            case CitationPartEnum.Author:
                return CitationAuthor;
            case CitationPartEnum.MainText:
                return CitationMainText;
            case CitationPartEnum.Location:
                return CitationLocation;
        }

        return null;
    }
}
