/*
 * Describes one disc slot: the phase ranges of the disc rotation at which it lines up, the tile
 * line it opens, and the line and phase a tile moves to when released at the start of that line.
 * ContainThisPosition returns true if any non-null range holds the phase, and false for an empty
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CH2_CabinetDisc_MG_DiscPositionDesc
{
	public CH2_CabinetDisc_MG_DiscPositionDesc()
	{
	}

	public bool ContainThisPosition(float value)
	{
		for (int i = 0; i < this.DiscPosition.Count; i++)
		{
			if (!(this.DiscPosition[i] == null))
			{
				if (PhaseInfo.IsInPhaseRange(value, this.DiscPosition[i]))
				{
					return true;
				}
			}
		}
		return false;
	}

	public PhaseInfo phaseInfoNextToLoad;

	public string DiscPositionID = string.Empty;

	public List<PhaseInfo> DiscPosition = new List<PhaseInfo>();

	public string lineID = string.Empty;

	public string lineIDNextToLoad = string.Empty;
}
