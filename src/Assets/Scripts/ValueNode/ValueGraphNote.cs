/*
 * Holds no data of its own, and ToString always returns the label Note.
 */
using UnityEngine;

[System.Serializable]
public class ValueGraphNote : ScriptableObject 
{
	public override string ToString ()
	{
		return "Note";
	}
}
