/*
 * Holds a tile's saved line and phase from its last release, the slot it is stored in, its
 * accepted placements, its target Z angle and its signals. LastPositionIsInCorrect returns true
 * when any entry names the saved line and its phase range holds the saved phase; an empty
 * CorrectList gives false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CH2_CabinetDisc_MG_TileDesc
{
	public CH2_CabinetDisc_MG_TileDesc()
	{
	}

	public bool LastPositionIsInCorrect()
	{
		for (int i = 0; i < this.CorrectList.Count; i++)
		{
			if (this.CorrectList[i].CorrectMultilinearPart.Equals(this.LastMultilinearPart))
			{
				if (PhaseInfo.IsInPhaseRange(this.LastMultilinearPhase, this.CorrectList[i].CorrectPhaseOnThisPart))
				{
					return true;
				}
			}
		}
		return false;
	}

	public ActionObject TileActionObject;

	public string LastMultilinearPart;

	public float LastMultilinearPhase;

	public string StoredInDiscPositionID;

	public List<CH2_CabinetDisc_MG_TileDesc.CorrectMultilPart> CorrectList = new List<CH2_CabinetDisc_MG_TileDesc.CorrectMultilPart>();

	/// <summary>
	/// Compared in world degrees against the tile's Z rotation, with a 5-degree tolerance.
	/// </summary>
	public int CorrectGlobalZAngle;

	public bool IsInCorrectPosition;

	public string SignalToCorrect;

	public string SignalToInCorrect;

	[Serializable]
	public class CorrectMultilPart
	{
		public CorrectMultilPart()
		{
		}

		public string CorrectMultilinearPart;

		public PhaseInfo CorrectPhaseOnThisPart;
	}
}
