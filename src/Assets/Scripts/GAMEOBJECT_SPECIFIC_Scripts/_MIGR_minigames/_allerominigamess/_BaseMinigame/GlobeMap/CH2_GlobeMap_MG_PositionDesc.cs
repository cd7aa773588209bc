/// <summary>
/// Holds one globe position's state and scene references. The refresh methods push Conquered or the
/// soldier count to the optional visuals, skipping any that are unassigned.
/// </summary>
[System.Serializable]
public class CH2_GlobeMap_MG_PositionDesc
{
	/// <summary>
	/// Count restored by each checkpoint reset before conquered positions are overwritten with the
	/// stored soldier count.
	/// </summary>
	public int Start_SoldiersOnThisPosition;
	public int SoldiersOnThisPosition;
	
	public string PositionID = string.Empty;
	public string SignalWhenConquered = string.Empty;
	public bool Conquered;
	public bool Enabled;
	
	public ActionObject TowerActionObject;
	public ActionAnimatorMultiLinear MultiLinearAnimatorOnThisPosition;

	public CH2_GlobeMap_MG_Counter PositionSoldierCounter;
	public CH2_GlobeMap_MG_Flag PositionFlag;
	public CH2_GlobeMap_MG_DefeatFlag DefeatFlag;
	public CH2_GlobeMap_MG_Country Country;

	public void RefreshCounter()
	{
		if (PositionSoldierCounter != null)
		{
			PositionSoldierCounter.RefreshNumber(SoldiersOnThisPosition);
		}
	}
    
	public void RefreshFlag()
	{
		if (PositionFlag != null)
		{
			PositionFlag.RefreshFlag(Conquered);
		}
	}

	public void ShowDefeatFlag()
	{
		if (DefeatFlag != null)
		{
			DefeatFlag.ShowDefeatFlag();
		}
	}

	public void RefreshCountry()
	{
		if (Country != null)
		{
			Country.RefreshCountry(Conquered);
		}
	}
}
