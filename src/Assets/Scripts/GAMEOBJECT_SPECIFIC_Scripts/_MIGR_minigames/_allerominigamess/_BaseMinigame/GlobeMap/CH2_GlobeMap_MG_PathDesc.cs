/// <summary>
/// Links a linear path animator to the IDs of the positions it joins.
/// </summary>
[System.Serializable]
public class CH2_GlobeMap_MG_PathDesc
{
	public ActionAnimatorTriggerMovableLinear LinPathAnimator;
	public string PathFromPositionID = string.Empty;
	public string PathToPositionID = string.Empty;
}
