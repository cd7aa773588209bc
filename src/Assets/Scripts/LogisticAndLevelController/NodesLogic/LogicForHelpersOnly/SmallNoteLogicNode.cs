/*
 * Holds a free-text note in the logic graph. It overrides no slots or execution methods here, so
 * only the text and the help string are defined.
 */
using UnityEngine;

public class SmallNoteLogicNode : BaseGUILogicNode
{
    #region Properties

    #region New note

    #region asset name
    [SerializeField]
    string _smallNote = string.Empty;
    public string SmallNote
    {
        get
        {
            return _smallNote;
        }

        set
        {
            _smallNote = value;
        }
    }
    #endregion
    #endregion

    #endregion

    #region Initialization

    #endregion

    #region Public methods    
    public override string GetHelpString()
    {
        return "Description: Small Note." +
                "\n\nParams: N/A." +
            "\n\nIn:  N/A." +
            "\n\nOut:  N/A." +
            "\n\nDuration: N/A." +
            "\n\n";
    }
    /// <summary>
    /// Only the note text is carried over to the copy.
    /// </summary>
    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        SmallNoteLogicNode newInstance = SmallNoteLogicNode.CreateInstance<SmallNoteLogicNode>();
        newInstance._smallNote = SmallNote;
        return newInstance;
    }
    #endregion
}
