/*
 * Runs a territory-conquest minigame on a globe, where each position holds a soldier count and
 * conquered and enabled flags. Dragging from a conquered tower along a path animator attacks the
 * position at the path's other end. Start subscribes to every path animator's trigger event and
 * restores the checkpoint whose Level matches LastCheckPointLevel. Each trigger finds the path,
 * settles the fight through ResolveFight and its loss helpers, then updates soldier counts, flags,
 * country materials and line accessibility. A lost fight that leaves the attacker one soldier or
 * fewer restores the checkpoint again. Between InitActionAnimation and FinishingActionAnimation
 * the drag is forwarded to the pressed tower's own multilinear animator.
 */
using System;
using System.Collections.Generic;

public class CH2_GlobeMap_MG_ActionAnimator : Base_MG_ActionAnimator
{

	// SerializeField's
	[UnityEngine.SerializeField]
	private List<CH2_GlobeMap_MG_PathDesc> _pathsFromTowers = new List<CH2_GlobeMap_MG_PathDesc>();
	[UnityEngine.SerializeField]
	private List<CH2_GlobeMap_MG_PositionDesc> _positions = new List<CH2_GlobeMap_MG_PositionDesc>();
	[UnityEngine.SerializeField]
	private List<CH2_GlobeMap_MG_CheckPointDesc> _checkPoints = new List<CH2_GlobeMap_MG_CheckPointDesc>();
	
	// others
	private int LastCheckPointLevel;
	/// <summary>
	/// Multilinear animator of the tower being dragged from. It is set only when that tower's
	/// position is conquered and enabled, and it is cleared in FinishingActionAnimation.
	/// </summary>
	private ActionAnimatorMultiLinear _currentTowerMultilinearAnimator;
    
    
	public List<CH2_GlobeMap_MG_PositionDesc> Positions
	{
		get { return _positions; }
		set { _positions = value; }
	}

	public List<CH2_GlobeMap_MG_PathDesc> PathFromTowers
	{
		get { return _pathsFromTowers; }
		set { _pathsFromTowers = value; }
	}

	public List<CH2_GlobeMap_MG_CheckPointDesc> CheckPoints
	{
		get { return _checkPoints; }
		set { _checkPoints = value; }
	}

	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();
		
		// subscribe LinPath animators
		for (int a = 0; a < PathFromTowers.Count; a++)
		{
			if (PathFromTowers[a] == null) continue;
			if (PathFromTowers[a].LinPathAnimator == null) continue;
			// Every path animator reports into the same handler, which finds its path by
			// reference, so one handler serves all paths.
			PathFromTowers[a].LinPathAnimator.ImmediateTriggerEvent += LinPathAnimator_AnyTriggerEvent;
		}
		
		// check points sa nastavuju pri starte levelu v REFLNODE
		ResetEntireGame();
		
		// ResetEntireGame refreshes counters only on conquered positions, so this pass brings
		// every counter and flag up to date.
		RefreshAllPositionsCounterAndFlag();
	}


	/// <summary>
	/// Stores the checkpoint level used by all later resets and restores that checkpoint right
	/// away.
	/// </summary>
	public void REFLNODE_SetCheckPointAndResetGame(int level)
	{
		LastCheckPointLevel = level;
		ResetEntireGame();
	}


	/// <summary>
	/// Linear search in which the first non-null checkpoint with the level wins; gives null if
	/// there is none.
	/// </summary>
	private CH2_GlobeMap_MG_CheckPointDesc FindCheckPointByLevel(int lvl)
	{
		for (int a = 0; a < CheckPoints.Count; a++)
		{
			if (CheckPoints[a] == null) continue;
			if (CheckPoints[a].Level == lvl) return CheckPoints[a];
		}

		return null;
	}


	/// <summary>
	/// First sets every position to not conquered, not enabled and its start soldier count. Then it
	/// conquers or enables the listed IDs, skipping IDs with no matching position, and gives
	/// StoredNumberOfSoldiers to conquered positions. With no checkpoint the positions keep their
	/// state, but accessibility and materials are still refreshed.
	/// </summary>
	private void ResetEntireGame()
	{
		var cp = FindCheckPointByLevel(LastCheckPointLevel);
		if (cp != null)
		{
			// vsetko nullni
			for (int a = 0; a < Positions.Count; a++)
			{
				if (Positions[a] == null) continue;
				Positions[a].Conquered = false;
				Positions[a].SoldiersOnThisPosition = Positions[a].Start_SoldiersOnThisPosition;
				Positions[a].Enabled = false;
			}

			// ziskaj vsetky conquered 
			for (int b = 0; b < cp.ConqueredPositions.Count; b++)
			{
				var pos = FindPositionByID(cp.ConqueredPositions[b]);
				if (pos != null)
				{
					pos.Conquered = true;
				}
			}

			// ziskaj vsetky enabled na klik
			for (int c = 0; c < cp.EnabledPositions.Count; c++)
			{
				var pos = FindPositionByID(cp.EnabledPositions[c]);
				if (pos != null)
				{
					pos.Enabled = true;
				}
			}

			// zvys pocet jednotiek na mojich tererritoritiach
			UpdateMyTeritoritiesSoldierCountAndRefreshCounter(cp.StoredNumberOfSoldiers);
		}
		else
		{
			Logging.LogError("Globe Minigame Nenaslo LastCheckPoint " + LastCheckPointLevel, 11);
		}

		RefreshAccessibility();
		RefreshAllPositionsMaterials();
	}


	private void RefreshAllPositionsMaterials()
	{
		for (int a = 0; a < Positions.Count; a++)
		{
			if (Positions[a] == null) continue;
			Positions[a].RefreshCountry();
		}
	}

	/// <summary>
	/// Each uniqueID in a position's InGameLines is read as the ID of a target position. The line
	/// is blocked when the target is already conquered or not enabled and opened otherwise, so
	/// drags can only reach enabled enemy positions. An unknown ID only logs a warning and leaves
	/// the line as it was.
	/// </summary>
	private void RefreshAccessibility()
	{
		// prejdi vsetky multiliniearne animatory na tvoj pozadie 
		// a pozri sa ktore ani position, ktores multianimator patri je conquered / not enabled (nainicializovane v globemap reflections )
		//	tak vsetky past na neho (set not accessible 
		for (int a = 0; a < Positions.Count; a++)
		{
			if (Positions[a] == null) continue;

			for (int b = 0; b < Positions[a].MultiLinearAnimatorOnThisPosition.InGameLines.Count; b++)
			{
				string checkPosID = Positions[a].MultiLinearAnimatorOnThisPosition.InGameLines[b].uniqueID;

				var posToCheck = FindPositionByID(checkPosID);
				if (posToCheck == null)
				{
					Logging.LogWarning(Positions[a].PositionID + " Globe Nenasiel som position with id pri " 
					                               + " RefreshAccessibility." + checkPosID, 11);
				}
				else
				{
					if (posToCheck.Conquered)
					{
						Positions[a].MultiLinearAnimatorOnThisPosition.SetNotAccessible(checkPosID, true);
					}
					else if (posToCheck.Enabled == false)
					{
						Positions[a].MultiLinearAnimatorOnThisPosition.SetNotAccessible(checkPosID, true);
					}
					else
					{
						Positions[a].MultiLinearAnimatorOnThisPosition.SetNotAccessible(checkPosID, false);
					}
				}
			}
		}
	}


	private void RefreshAllPositionsCounterAndFlag()
	{
		for (int a = 0; a < Positions.Count; a++)
		{
			if (Positions[a] == null) continue;
			Positions[a].RefreshCounter();
			Positions[a].RefreshFlag();
		}
	}


	/// <summary>
	/// All conquered positions share one army value, written to each of them. For example, a win
	/// that leaves 14 soldiers shows 14 on every owned tower.
	/// </summary>
	private void UpdateMyTeritoritiesSoldierCountAndRefreshCounter(
		int mySoldierCount)
	{
		// prejdi vsetky position ak potrebujes nastav na mojich territoriach counter na mySoldiercount
		for (int a = 0; a < Positions.Count; a++)
		{
			if (Positions[a] == null) continue;
			if (Positions[a].Conquered)
			{
				Positions[a].SoldiersOnThisPosition = mySoldierCount;
				Positions[a].RefreshCounter();
			}
		}
	}


	/// <summary>
	/// Maps the triggering path animator to its from and to position IDs and attacks along that
	/// path.
	/// </summary>
	private void LinPathAnimator_AnyTriggerEvent(ActionAnimatorTriggerBase animatorLinerar)
	{
		// ziskaj position info ontriger animator linear animatora
		var pathDesc = FindPathByLinearAnimator(animatorLinerar);
		
		if (pathDesc != null)
		{
			var inPosiotionDesc = FindPositionByID(pathDesc.PathFromPositionID);
			var outPositionDesc = FindPositionByID(pathDesc.PathToPositionID);

			if (inPosiotionDesc != null && outPositionDesc != null)
			{
				Attack(inPosiotionDesc, outPositionDesc);
			}
		}

		// Runs whether or not an attack happened, so every trigger ends the current drag.
		MonoSingleton<InputActionManager>.Instance.CancelCurrentAll();
		
	}

	
	/// <summary>
	/// Only a conquered, enabled position may attack a non-conquered, enabled one. Any other pair
	/// returns without changes.
	/// </summary>
	private void Attack(CH2_GlobeMap_MG_PositionDesc posFrom, CH2_GlobeMap_MG_PositionDesc posTo)
	{
		if (posFrom == null) return;
		if (posTo == null) return;

		if (posFrom.Conquered == false) return;
		if (posTo.Conquered) return;
		if (posFrom.Enabled == false) return;
		if (posTo.Enabled == false) return;

		int attackerleft;
		int deffenderLeft;
		bool victory;
		ResolveFight(posFrom.SoldiersOnThisPosition, posTo.SoldiersOnThisPosition,
			out attackerleft, out deffenderLeft, out victory);

		// On victory the target joins the player's territory, and all owned positions, including
		// the new one, take the surviving total. The custom signal is sent before accessibility is
		// recomputed.
		if (victory)
		{
			posTo.Conquered = true;

			posTo.RefreshFlag();
			posTo.RefreshCountry();
			UpdateMyTeritoritiesSoldierCountAndRefreshCounter(attackerleft);

			// call other reflections
			SendMinigameCustomSignal(posTo.SignalWhenConquered);
			
			RefreshAccessibility();
		}
		else
		{
			ShowDefeatFlagOnMyTeritorities();

			// reset entire game
			if (attackerleft <= 1)
			{
				// Example: 4 attacking 6 leaves 1 attacker, so the checkpoint is restored and
				// every counter and flag is redrawn.
				ResetEntireGame();
				RefreshAllPositionsCounterAndFlag();
				return;
			}
			
			// if fails continous attack, and no reset needed
			posFrom.SoldiersOnThisPosition = attackerleft;
			posTo.SoldiersOnThisPosition = deffenderLeft;
			
			posTo.RefreshCounter();
			UpdateMyTeritoritiesSoldierCountAndRefreshCounter(attackerleft);
		}
	}

	private void ShowDefeatFlagOnMyTeritorities()
	{
		for (int a = 0; a < Positions.Count; a++)
		{
			if (Positions[a] == null) continue;
			if (Positions[a].Conquered)
			{
				Positions[a].ShowDefeatFlag();
			}
		}
	}


	/// <summary>
	/// Matches a tower by reference; a null input or no match gives null.
	/// </summary>
	private CH2_GlobeMap_MG_PositionDesc FindPositionByActionObject(ActionObject actionObject)
	{
		if (actionObject == null) return null;

		for (int a = 0; a < Positions.Count; a++)
		{
			if (Positions[a] == null) continue;
			if (Positions[a].TowerActionObject == actionObject) return Positions[a];
		}
		
		return null;
	}


	/// <summary>
	/// Returns the first position whose PositionID equals posID, so duplicate IDs resolve to the
	/// earliest entry. A null or empty ID gives null.
	/// </summary>
	public CH2_GlobeMap_MG_PositionDesc FindPositionByID(string posID)
	{
		if (String.IsNullOrEmpty(posID))
		{
			return null;
		}
		
		for (int a = 0; a < Positions.Count; a++)
		{
			if (Positions[a] == null) continue;
			if (Positions[a].PositionID.Equals(posID))
			{
				return Positions[a];
			}
		}

		return null;
	}


	private CH2_GlobeMap_MG_PathDesc FindPathByLinearAnimator(ActionAnimatorTriggerBase linearAnimator)
	{
		if (linearAnimator == null) return null;

		for (int a = 0; a < PathFromTowers.Count; a++)
		{
			if (PathFromTowers[a] == null) continue;
			if (PathFromTowers[a].LinPathAnimator == linearAnimator)
			{
				return PathFromTowers[a];
			}
		}
		return null;
	}


	/// <summary>
	/// AnimatedActionObject is set before the base call. The drag is forwarded only when the
	/// pressed tower belongs to a conquered, enabled position, so other towers start no path drag.
	/// </summary>
	public override void InitActionAnimation(UnityEngine.Vector3 firstPointOnInputPlane, ActionObject from)
	{
		AnimatedActionObject = from;
		base.InitActionAnimation(firstPointOnInputPlane, from);
		
		// vyhladaj multilinear podla veze from
		var pos = FindPositionByActionObject(from);

		if (pos != null)
		{
			if (pos.Conquered == false) return;
			if (pos.Enabled == false) return;
			
			_currentTowerMultilinearAnimator = pos.MultiLinearAnimatorOnThisPosition;
			if (_currentTowerMultilinearAnimator != null)
			{
				_currentTowerMultilinearAnimator.InitActionAnimation(firstPointOnInputPlane, from);
			}
		}
	}

	public override void UpdateActionAnimation(UnityEngine.Vector3 newInputPlanePoint, ActionObject from)
	{
		base.UpdateActionAnimation(newInputPlanePoint, from);
		if (_currentTowerMultilinearAnimator != null)
		{
			_currentTowerMultilinearAnimator.UpdateActionAnimation(newInputPlanePoint, from);
		}
	}

	/// <summary>
	/// Clearing the forwarded animator makes the next drag start from a fresh lookup.
	/// </summary>
	public override void FinishingActionAnimation(ActionObject from)
	{
		AnimatedActionObject = null;
		base.FinishingActionAnimation(from);
		if (_currentTowerMultilinearAnimator != null)
		{
			_currentTowerMultilinearAnimator.FinishingActionAnimation(from);
			_currentTowerMultilinearAnimator = null;
		}
	}

	/// <summary>
	/// Bounds for the loss fractions that the helpers below return.
	/// </summary>
	private float percentStratyMax = 0.95f;
	private float percentStraryMin = 0.05f;

	private float PercentualneStraty(float mensiaArmada, float vacsiaArmada)
	{
		if (mensiaArmada == 0) return percentStraryMin;
		
		var diff = (vacsiaArmada / mensiaArmada);
		
		float percentualne_straty = UnityEngine.Mathf.Clamp01(2f - diff);
		return UnityEngine.Mathf.Lerp(percentStraryMin, percentStratyMax, percentualne_straty);
	}

	/// <summary>
	/// Army ratio at which losses bottom out. With 2, the margin scale works out to the smaller
	/// side's own count.
	/// </summary>
	private float rozdielArmad = 2f;
	/// <summary>
	/// max_rozdiel equals obranca, so the attacker's loss fraction falls from 0.95 toward 0.05 as
	/// its margin grows to the defender count. Example: 5 vs 4 gives 1/4 = 0.25 and lerps to 0.725,
	/// while 10 vs 4 clamps to 1 and gives 0.05. Zero defenders return 0.05.
	/// </summary>
	private float UtocimAVyhramStratyMoje(int utocnik, int obranca)
	{
		int rozdiel = utocnik - obranca;
		int max_rozdiel = UnityEngine.Mathf.FloorToInt((obranca * rozdielArmad) - obranca);
		if (max_rozdiel == 0) return percentStraryMin;
		float percentual =  UnityEngine.Mathf.Clamp01((float)rozdiel / (float) max_rozdiel);
		float percentualne_straty = UnityEngine.Mathf.Lerp(percentStratyMax, percentStraryMin, percentual);
		return percentualne_straty;
	}

	/// <summary>
	/// A lost attack always costs the attacker the maximum fraction.
	/// </summary>
	private float UtocimAPrehramtratyMoje()
	{
		return percentStratyMax;
	}

	/// <summary>
	/// Mirror of the winning case: max_rozdiel equals utocnik, and the defender's fraction drops
	/// from 0.95 at equal sides to 0.05 once it has twice the attackers. Example: 4 vs 6 gives 2/4
	/// and lerps to 0.5.
	/// </summary>
	private float UtocimAPrehramtratyJeho(int utocnik, int obranca)
	{
		int rozdiel = obranca - utocnik;
		int max_rozdiel = UnityEngine.Mathf.FloorToInt((utocnik * rozdielArmad) - utocnik);
		if (max_rozdiel == 0) return percentStraryMin;
		float percentual =  UnityEngine.Mathf.Clamp01((float)rozdiel / (float) max_rozdiel);
		float percentualne_straty = UnityEngine.Mathf.Lerp(percentStratyMax, percentStraryMin, percentual);
		return percentualne_straty;
	}


	/// <summary>
	/// Ties count as defeats because victory needs strictly more attackers. On a win both sides
	/// lose floor(defenders * fraction) and the defender's survivors join the attacker; 5 vs 4 at
	/// 0.725 loses 2 each, so the defender keeps 2 and the attacker ends with 3 + 2 = 5. On a loss
	/// the attacker loses floor(attackers * 0.95), and the defender loses the smaller of that and
	/// its own share; 4 vs 6 leaves 4 - 3 = 1 attacker and 6 - min(3, 3) = 3 defenders.
	/// </summary>
	private void ResolveFight(int attackers, int defenders, out int attackerAfter, out int defenderAfter, out bool victory)
	{
		victory = attackers > defenders;

		attackerAfter = 0;
		defenderAfter = 0;
		
		if (victory)
		{
			float percentualne_straty = UtocimAVyhramStratyMoje(attackers, defenders);
			
			defenderAfter = defenders - UnityEngine.Mathf.FloorToInt(defenders * percentualne_straty);
			attackerAfter = attackers - UnityEngine.Mathf.FloorToInt(defenders * percentualne_straty);
			attackerAfter += defenderAfter; // zvysne jednotky z defendera pridaj k utocnikovi
		}
		else
		{
			float percent_straty_moje = UtocimAPrehramtratyMoje();
			float percent_straty_ich = UtocimAPrehramtratyJeho(attackers, defenders);
			
			attackerAfter = attackers - UnityEngine.Mathf.FloorToInt(attackers * percent_straty_moje);
			defenderAfter = defenders - UnityEngine.Mathf.Min(UnityEngine.Mathf.FloorToInt(attackers * percent_straty_moje), 
				UnityEngine.Mathf.FloorToInt(defenders * percent_straty_ich));
		}
	}

	
}
