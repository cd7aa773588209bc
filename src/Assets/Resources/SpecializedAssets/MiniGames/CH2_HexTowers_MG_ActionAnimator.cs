/*
 * Runs a stacking puzzle in which each tower keeps its hexes in a stack and a drag moves the top
 * hex from one tower to another. Start fills the stacks from the inspector lists. A drag start
 * pops the top hex, and updates make it follow the pointer. The drag end raycasts for a tower and
 * pushes the hex there when that tower is empty or its top is larger; otherwise it pushes the hex
 * back on its origin. CurrentHex and CurrentHexFromTower carry the held hex between these calls
 * and are cleared before the end condition is checked.
 */
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class CH2_HexTowers_MG_HexDesc
{
	public GameObject HexGameObject;
	public int HexSize;
}

[System.Serializable]
public class CH2_HexTowers_MG_TowerDesc
{
	public ActionObject TowerActionObject;
	public GameObject PinGameObject;
	public Stack<CH2_HexTowers_MG_HexDesc> TowerQueue = new Stack<CH2_HexTowers_MG_HexDesc>();
	/// <summary>
	/// Pushed in list order at Start, so InitPushOnTower[0] ends at the bottom and the last entry
	/// on top.
	/// </summary>
	public List<CH2_HexTowers_MG_HexDesc> InitPushOnTower = new List<CH2_HexTowers_MG_HexDesc>();
	/// <summary>
	/// Slot i is the world position for the hex at height i, where 0 is the bottom hex.
	/// </summary>
	public List<GameObject> PositionsFromBase = new List<GameObject>();
	/// <summary>
	/// Indexed by the hex count, so the pin sits one slot above the top hex; a tower of n hexes
	/// needs n + 1 entries for the pin to reach that slot.
	/// </summary>
	public List<GameObject> PinPositionsFromBase = new List<GameObject>();
	/// <summary>
	/// The game ends when any tower holds exactly this many hexes; the default -1 never equals a
	/// stack count.
	/// </summary>
	public int NumberOfHexesForFinishGame = -1;

	/// <summary>
	/// Snaps only the top hex to the slot for its height: with 3 hexes it goes to
	/// PositionsFromBase[2]. Lower hexes are not moved, and a count beyond the list leaves the hex
	/// where it is.
	/// </summary>
	public void RefreshLastPosition()
	{
		if (TowerQueue.Count == 0)
			return;

		int indexClamped = TowerQueue.Count - 1;
		if (indexClamped < 0)
			return;

		if (indexClamped >= PositionsFromBase.Count)
			return;

		if (PositionsFromBase[indexClamped] != null)
			TowerQueue.Peek().HexGameObject.transform.position = PositionsFromBase[indexClamped].transform.position;
	}

	/// <summary>
	/// With 2 hexes the pin goes to PinPositionsFromBase[2]; a count with no matching slot leaves
	/// the pin in place.
	/// </summary>
	public void RefreshPinPosition()
	{
		if (PinGameObject == null)
			return;

		int indexClamped = TowerQueue.Count;
		if (indexClamped < 0)
			return;

		if (indexClamped >= PinPositionsFromBase.Count)
			return;

		if (PinPositionsFromBase[indexClamped] != null)
			PinGameObject.transform.position = PinPositionsFromBase[indexClamped].transform.position;
	}
}

public class CH2_HexTowers_MG_ActionAnimator : Base_MG_ActionAnimator
{
	/// <summary>
	/// The hex lifted by the current drag and the tower it came from; both are null between drags.
	/// </summary>
	private CH2_HexTowers_MG_HexDesc CurrentHex;
	private CH2_HexTowers_MG_TowerDesc CurrentHexFromTower;

	private const string PICK_TOWER_SOUND = "hanoi_pick_S";
	private const string PLACE_TOWER_SOUND = "hanoi_place_S";

	[SerializeField] private List<CH2_HexTowers_MG_TowerDesc> _allTowers = new List<CH2_HexTowers_MG_TowerDesc>();

	public List<CH2_HexTowers_MG_TowerDesc> AllTowers { get { return _allTowers; } set { _allTowers = value; } }

	public override void Start()
	{
		base.Start();

		for (int towerIndex = 0; towerIndex < AllTowers.Count; towerIndex++)
		{
			if (AllTowers[towerIndex] == null)
				continue;

			// Tower 0's pin is not placed here, and for the others the refresh runs before the
			// stack is filled, so with count 0 it uses PinPositionsFromBase[0].
			if (towerIndex != 0)
			{
				AllTowers[towerIndex].RefreshPinPosition();
			}

			for (int hexIndex = 0; hexIndex < AllTowers[towerIndex].InitPushOnTower.Count; hexIndex++)
				AllTowers[towerIndex].TowerQueue.Push(AllTowers[towerIndex].InitPushOnTower[hexIndex]);
		}
	}

	/// <summary>
	/// True as soon as any single tower reaches its target count.
	/// </summary>
	protected override bool IsMGFinished()
	{
		for (int a = 0; a < AllTowers.Count; a++)
		{
			if (AllTowers[a].TowerQueue.Count == AllTowers[a].NumberOfHexesForFinishGame)
				return true;
		}

		return false;
	}

	private CH2_HexTowers_MG_TowerDesc FindTower(ActionObject actionObject)
	{
		if (actionObject == null)
			return null;

		for (int towerIndex = 0; towerIndex < AllTowers.Count; towerIndex++)
		{
			if (AllTowers[towerIndex] == null)
				continue;

			if (AllTowers[towerIndex].TowerActionObject == actionObject)
				return AllTowers[towerIndex];
		}

		return null;
	}

	/// <summary>
	/// The hex is popped at drag start, so while it is held the origin tower reports one fewer hex
	/// and its pin drops one slot. An empty tower leaves CurrentHex null, and the drag then moves
	/// nothing.
	/// </summary>
	public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
	{
		AnimatedActionObject = from;
		base.InitActionAnimation(firstPointOnInputPlane, from);

		CurrentHexFromTower = FindTower(from);

		if (CurrentHexFromTower == null)
			return;

		if (CurrentHexFromTower.TowerQueue.Count > 0)
		{
			MonoSingleton<AudioManager>.Instance.PlayAudioSound(PICK_TOWER_SOUND);

			CurrentHex = CurrentHexFromTower.TowerQueue.Pop();
		}

		CurrentHexFromTower.RefreshPinPosition();
	}

	public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
	{
		base.UpdateActionAnimation(newInputPlanePoint, from);

		if (CurrentHex == null || CurrentHexFromTower == null)
			return;

		if (CurrentHex.HexGameObject != null)
			CurrentHex.HexGameObject.transform.position = UpdatedInputPlaneHit;
	}

	public override void FinishingActionAnimation(ActionObject from)
	{
		AnimatedActionObject = null;
		base.FinishingActionAnimation(from);

		// The drop target is found by casting from the main camera through the pointer position,
		// up to 500 units, on every layer except BBT.
		Ray ray = Camera.main.ScreenPointToRay(MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition);
		RaycastHit rayHit = new RaycastHit();
		if (Physics.Raycast(ray, out rayHit, 500f, ~(1 << LayerMask.NameToLayer("BBT"))))
		{
			ActionObject hitActionObject = rayHit.collider.GetComponent<ActionObject>();

			if (hitActionObject != null)
			{
				CH2_HexTowers_MG_TowerDesc foundNewTower = FindTower(hitActionObject);

				if (foundNewTower != null)
				{
					TryPlaceCurrentHexOnTower(foundNewTower);
				}
				else
				{
					ReturnHexWhereItWas();
				}
			}
			else
			{
				ReturnHexWhereItWas();
			}
		}
		else
		{
			ReturnHexWhereItWas();
		}

		// Cleared here because the placing path leaves them set.
		CurrentHexFromTower = null;
		CurrentHex = null;

		CheckEndMG();
	}

	/// <summary>
	/// An empty tower, or a top hex with strictly larger HexSize, accepts the hex; equal sizes are
	/// refused and the hex goes back to its origin. Dropping on the origin tower compares against
	/// the hex that was under the held one.
	/// </summary>
	private void TryPlaceCurrentHexOnTower(CH2_HexTowers_MG_TowerDesc tower)
	{
		if (tower == null)
			return;

		if (CurrentHex == null)
			return;

		if (CurrentHex.HexGameObject == null)
			return;

		if (CurrentHexFromTower == null)
			return;

		if (tower.TowerQueue.Count == 0)
		{
			tower.TowerQueue.Push(CurrentHex);

			tower.RefreshLastPosition();
			tower.RefreshPinPosition();

			MonoSingleton<AudioManager>.Instance.PlayAudioSound(PLACE_TOWER_SOUND);
		}
		else
		{
			if (tower.TowerQueue.Peek().HexSize > CurrentHex.HexSize)
			{
				tower.TowerQueue.Push(CurrentHex);

				tower.RefreshLastPosition();
				tower.RefreshPinPosition();

				MonoSingleton<AudioManager>.Instance.PlayAudioSound(PLACE_TOWER_SOUND);
			}
			else
			{
				ReturnHexWhereItWas();
			}
		}
	}

	/// <summary>
	/// Does nothing when no hex is held, which is the case after a drag that started on an empty
	/// tower.
	/// </summary>
	private void ReturnHexWhereItWas()
	{
		if (CurrentHex == null)
			return;

		if (CurrentHexFromTower == null)
			return;

		if (CurrentHex.HexGameObject == null)
			return;

		CurrentHexFromTower.TowerQueue.Push(CurrentHex);

		CurrentHexFromTower.RefreshLastPosition();
		CurrentHexFromTower.RefreshPinPosition();

		CurrentHexFromTower = null;
		CurrentHex = null;

		MonoSingleton<AudioManager>.Instance.PlayAudioSound(PLACE_TOWER_SOUND);
	}
}
