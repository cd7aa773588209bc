/*
 * Serves as a graph annotation that stores only a free-text note. It overrides no slot or
 * execution members, and a copy carries just the note text.
 */
using UnityEngine;

public class LargeNoteLogicNode : BaseGUILogicNode
{
	[SerializeField]
	private string _largeNote = string.Empty;

	public string LargeNote
	{
        get { return _largeNote; }
        set { _largeNote = value; }
	}

    public override string GetHelpString()
    {
        return "Description: Large Note.\n\n" +
               "Params: N/A.\n\n" +
               "In:  N/A.\n\n" +
               "Out:  N/A.\n\n" +
               "Duration: N/A.\n\n";
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
	{
		LargeNoteLogicNode node = ScriptableObject.CreateInstance<LargeNoteLogicNode>();
		// The copy takes only the note; GameControllingFlags is not carried over.
		node._largeNote = LargeNote;

		return node;
	}  
}
