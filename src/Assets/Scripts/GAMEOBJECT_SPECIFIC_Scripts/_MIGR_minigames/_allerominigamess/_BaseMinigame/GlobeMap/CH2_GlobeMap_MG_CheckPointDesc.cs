/*
 * State restored on reset: the level key, the soldiers for owned positions, and the conquered and
 * clickable position IDs.
 */
using System.Collections.Generic;

[System.Serializable]
public class CH2_GlobeMap_MG_CheckPointDesc
{
	public int Level;
	public int StoredNumberOfSoldiers = 1;
	public List<string> ConqueredPositions = new List<string>();
	public List<string> EnabledPositions = new List<string>();
}
