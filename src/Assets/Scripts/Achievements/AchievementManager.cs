using UnityEngine;
using System.Collections;
using UnityEngine.UI;


[RequireComponent(typeof(GraphicalLogicHandler))]
public class AchievementManager : AnimatorUIManager<AchievementManager> {
	[SerializeField]
	private ValueGraph _achievementsValueGraph;
	private static bool isAuthenticate = false;
	
	public bool SetAuthenticate {
		get {
			return isAuthenticate;
		}
		set {
			isAuthenticate = value;
		}
	}
	
	public ValueGraph AchievementsValueGraph {
		get {
			return _achievementsValueGraph;
		}
		set {
			_achievementsValueGraph = value;
		}
	}
	
	[Header("Z Game UI Kde sa dava ItemObrazok Itemu")]
	[SerializeField]
	private Image imageUI;
	[SerializeField]
	public string Take_AudioAchievement = "ui_achievement_take_S";
	
	
	public override void OnDestroy ()
	{
		base.OnDestroy ();
		
		if(null != AchievementsValueGraph)
		{
			AchievementsValueGraph.ValueNodeChanged-= _saveAchievement;
		}
	}
	
	public override void Init ()
	{
		base.Init ();

		if(null != AchievementsValueGraph)
		{
			StageManager.Instance.LoadingFinishedEvent +=  Instance_LoadingFinishedEvent;
		}
		if (_achievementSystem == null)
		{
			_achievementSystem = new AndroidAchievementSystem();
			Authenticate();	
		}
		
	}

	void Instance_LoadingFinishedEvent ()
	{
		AchievementsValueGraph.ValueNodeChanged += _saveAchievement;
	}
	
	private void _saveAchievement(ValueNode valNode)
	{
		if(Application.isPlaying && valNode as ProgressValueNode != null)
		{
			var valAsPro = valNode as ProgressValueNode;
			if(valAsPro.IsCheckPoint)
			{
				saveAchievements();
			}
		}		
	}
			
	private  void saveAchievements() {
		PersistenceManager.Instance.SaveAchievementBlock();
		TimeManager.Instance.savePlayTime();
	}

	private void Authenticate()
	{
		if(_achievementSystem != null	 && !isAuthenticate)
			_achievementSystem.Authenticate();
	}
	 
	private static ISocialNetworkAchievement _achievementSystem = null;
	
	/// <summary> 
	/// Vykoná odomknutie Achievementu. 
	/// </summary> 
	public bool UnlockAchievement(string AchievementID , double progress = 100) 
	{ 
		bool accomplished = false; 
		
#if UNITY_EDITOR  		
#elif !PRODUCTION
		Debug.Log((string.Format("UnlockAchievement( {0} )", AchievementID))); 
#endif 
		if(_achievementSystem != null && isAuthenticate) { 
			accomplished = _achievementSystem.UnlockAchievement(AchievementID, progress); 
		} 
		else {
			Logging.LogBugReport("Achievement Manager: nonauthentized user or some problem with it",LoggingTagsEnum.ERROR,LoggingPriorityEnum.ERROR);
		}
		return accomplished;
	} 
	
	
	/// <summary> 
	/// In the case that the user is logged in the application returns 
	/// the display name of the user, otherwise an empty string. 
	/// </summary> 
	public string LoggedUserName() 
	{ 

		var name = string.Empty; 
		
		if(_achievementSystem != null && isAuthenticate) 
		{ 
			name = _achievementSystem.LoggedUserName(); 
		} 
		else {
			Logging.LogBugReport("Achievement Manager: nonauthentized user or some problem with it",LoggingTagsEnum.ERROR,LoggingPriorityEnum.ERROR);	
		}
		
		return name; 
	} 
	
	/// <summary> 
	/// Informs the network system to show the achievements. 
	/// </summary> 
	public void showAchievements() 
	{ 
#if UNITY_EDITOR
		Debug.Log("showAchievements"); 
#endif
		
		if(_achievementSystem != null && isAuthenticate) { 
			_achievementSystem.showAchievements(); 
		}
		else {
			Logging.LogBugReport("Achievement Manager: nonauthentized user or some problem with it",LoggingTagsEnum.ERROR,LoggingPriorityEnum.ERROR);	
		}
	} 
	
	/// <summary> 
	/// Resets all achievements in the network system. Probably only used for debugging. 
	/// </summary> 
	public void resetAllAchievements() 
	{ 
		if(_achievementSystem != null && isAuthenticate) { 
			_achievementSystem.resetAllAchievements(); 
		} 
		else {
			Logging.LogBugReport("Achievement Manager: nonauthentized user or some problem with it",LoggingTagsEnum.ERROR,LoggingPriorityEnum.ERROR);	
		}
			
	}
	
	
	public void showInventoryPanel(AchievementIDHolder achievement, bool showPanel = true)
	{
			if(showPanel && !PersistenceManager.Instance.InLoadPhase)
			{
				if(null != achievement.Picture)
					imageUI.sprite = achievement.Picture;
				if(null != achievement.LocalKey)
				{
					AudioManager.Instance.PlayAudioSound(Take_AudioAchievement);
					showText(achievement.LocalKey);
				}
			}
	}

	
	public override void showText (LocalisationKey item)
	{
		if(string.IsNullOrEmpty(item.LocalKey)) 
			return;
		
		StopAllCoroutines();
		
		if(panelInClosedState())
		{
			changeTextKey(item);
			OpenAnimationPanel(true);	
		}
		else
		{
			changeTextKey(item);
			OpenAnimationPanel(true);	
		}
	}
	
	private IEnumerator DelayedClose(float time)
	{
		yield return new WaitForSeconds(time);
		DelayedClosePanel(false,true);		
	}
	
	public override void hideText ()
	{
		if(!panelIsActive())
			return;
		
		if(panelInOpenedState())
		{
			StopCoroutine("DelayedClose");
			DelayedClosePanel(false,true);
		}		
	}
}
