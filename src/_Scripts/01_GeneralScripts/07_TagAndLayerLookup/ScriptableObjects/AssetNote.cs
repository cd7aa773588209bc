/*
 * Free-form note text for an asset, edited in a 4-to-10-line inspector box.
 */
using UnityEngine;

public class AssetNote : ScriptableObject
{
	[TextArea(4, 10)]
	public string Note = string.Empty;
}
