/*
 * Serves as a graph annotation that stores only a free-text note. It overrides no slot or
 * execution members, and a copy carries just the note text.
 */
using UnityEngine;

public class MediumNoteLogicNode : BaseGUILogicNode
{
	[SerializeField]
	private string _mediumNote = string.Empty;

	public string MediumNote
	{
		get { return _mediumNote ; }
        set { _mediumNote = value;}
    }

    public override string GetHelpString()
    {
        return "Description: Medium Note.\n\n" +
               "Params: N/A.\n\n" +
               "In:  N/A.\n\n" +
               "Out:  N/A.\n\n" +
               "Duration: N/A.\n\n";
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
	{
		MediumNoteLogicNode node = ScriptableObject.CreateInstance<MediumNoteLogicNode>();
		// The copy takes only the note; GameControllingFlags is not carried over.
		node._mediumNote = MediumNote;

		return node;
	}  
}
