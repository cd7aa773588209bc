/*
 * Loads a Unity scene when execution starts. The scene is chosen from profile flags, from the
 * current profile's saved scene, or from a fixed name, and the load runs either synchronously or
 * asynchronously. In async mode, NodeExecutionStart begins the load with scene activation held
 * back, and NodeExecutionUpdate then steps through phases: wait for progress 0.9, count off
 * FadeOutDuration, allow activation, then wait. An optional component found by ID receives the
 * load progress on every update.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadUnityLevelLogicNode : BaseGUILogicNode
{
	/// <summary>
	/// Phases advance in declaration order, at most one step per update, and WaitingForTransition
	/// is the last.
	/// </summary>
	private enum LoadingPhaseEnum
	{
		Loading,
		FadingOut,
		Finished,
		WaitingForTransition
	}

	[SerializeField]
	private string _levelToLoad = string.Empty;

	[SerializeField]
	private bool _asyncLoad;

	[SerializeField]
	private bool _additiveLoad;

	[SerializeField]
	private bool _loadSceneFromCurrentProfile;
	
	[SerializeField]
	private float _fadeOutDuration = 1.0f;

	[SerializeField]
	private Color _fadeOutFinalColor = Color.black;

	[SerializeField]
	private AnimationCurve _fadeOutCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
	
	[SerializeField]
	private ObjectID _loadStateImplementatorID = null;

	/// <summary>
	/// This is set only by the async branch of NodeExecutionStart. While it stays null,
	/// NodeExecutionUpdate does nothing.
	/// </summary>
	private AsyncOperation _async = null;

	/// <summary>
	/// These names are loaded when the profile requests the main menu or the achievements scene.
	/// Each must match a scene included in the build.
	/// </summary>
	const string mainMenuLevel = "MainMenu";
    const string achievementLevel = "Achievements";
	/// <summary>
	/// Runtime state for an async load. These fields are not serialized and MakeCopyOfLogicNode
	/// does not copy them, so a copy starts in Loading with no progress receiver.
	/// </summary>
	private float ElapsedTime = 0;
	private LoadingPhaseEnum LoadingPhase = LoadingPhaseEnum.Loading;
	private BaseLoadStateImplementator LSI = null;

	public ObjectID LoadStateImplementatorID
	{
		get {return _loadStateImplementatorID;}
		set {_loadStateImplementatorID = value;}
	}

	public AnimationCurve FadeOutCurve
	{
		get {return _fadeOutCurve;}
		set {_fadeOutCurve = value;}
	}

	public Color FadeOutFinalColor
	{
		get {return _fadeOutFinalColor;}
		set {_fadeOutFinalColor = value;}
	}

	public float FadeOutDuration
	{
		get {return _fadeOutDuration;}
		// Negatives are clamped to 0, and a zero duration lets the FadingOut phase end on its
		// first update.
		set { _fadeOutDuration = Mathf.Max(0.0f, value);}
	}

	public override bool SlotIn1 
	{ 
		get {return true;}
	}

	public string LevelToLoad
	{
		get {return _levelToLoad;}
		set 
		{
            // A null value is ignored and the previous name is kept, so this setter never makes
            // LevelToLoad null.
            if (value == null)
            {
                return;
            }
            _levelToLoad = value;
        }
	}

	private AsyncOperation Async
	{
		get { return _async; }
		set {_async = value;}
	}

	public bool AsyncLoad
	{
		get { return _asyncLoad; }
		set { _asyncLoad = value; }
	}

	public bool AdditiveLoad
	{
		get { return _additiveLoad; }
		set { _additiveLoad = value; }
	}

	public bool LoadSceneFromCurrentProfile
	{
		get { return _loadSceneFromCurrentProfile; }
		set { _loadSceneFromCurrentProfile = value; }
	}

    public override float NodeDuration
    {
        // An async load reports 300 seconds and a synchronous load reports 0.
        get { return AsyncLoad ? 300.0f : 0.0f; }
    }

    public override string GetHelpString()
    {
        return "Description: Loadne novy UnityLevel. Note: Level musi byt zahrnuty v build settings.\n\n" +
               "Params: Aky level loadnut. Async Load znamena ze dokym sa nenacita level mozme stale robit vsetko v povodnom levely. Additive load funguje len pri NOT ASYNC\n\n" +
               "In: Iba I1\n\n" +
               "Out: N/A\n\n" +
               "Duration: Zavisi podla dlzky nacitania levelu\n\n";
    }

    public override void NodeExecutionUpdate(float deltaTime)
    {
    	if(Async == null)
    	{
    		return;
    	}

		if(LSI != null)
		{
			// Progress is passed on in every phase, including after activation has been allowed.
			LSI.UpdateLoadProgress(Async.progress);
		}

		if(LoadingPhase == LoadingPhaseEnum.Loading)
		{
			// While allowSceneActivation is false, Unity holds an async load's progress at 0.9.
			// Reaching 0.9 therefore means the scene is loaded and waiting to activate, and a test
			// against 1 would never pass.
			if(Async.progress >= 0.9f)
			{
				LoadingPhase = LoadingPhaseEnum.FadingOut;
				ElapsedTime = 0.0f;
			}
		}
		else if(LoadingPhase == LoadingPhaseEnum.FadingOut)
		{
			// A zero duration skips the timing. Otherwise, with FadeOutDuration 1.0 and 0.25 s
			// frames, t reaches 1 on the fourth update in this phase.
			if(FadeOutDuration == 0.0f)
			{
				LoadingPhase = LoadingPhaseEnum.Finished;
			}
			else
			{
				ElapsedTime += deltaTime; 
				float t = Mathf.Clamp01(ElapsedTime / FadeOutDuration);
				if(t >= 1)
				{
					LoadingPhase = LoadingPhaseEnum.Finished;
				}
			}
		}
		else if(LoadingPhase == LoadingPhaseEnum.Finished)
		{
			// Releasing activation lets Unity switch to the new scene. The phase then moves on so
			// this step runs only once.
			Async.allowSceneActivation = true;
			LoadingPhase = LoadingPhaseEnum.WaitingForTransition;
		}
		else
		{
			//DO Nothing
		}
    }
 
    public override void NodeExecutionStart (float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic)
    {
        base.NodeExecutionStart (timeStart, signalINFlags, logic);

        // Both branches use the same precedence. A pending main-menu request wins, then a pending
        // achievements request, then the profile's saved scene when LoadSceneFromCurrentProfile is
        // set, and finally LevelToLoad.
        if(AsyncLoad)
        {
            if (ProfileManager.Instance.CurrentProfile.LoadMainMenu)
            {
                // The request is cleared and the profile saved before the load begins, so this
                // redirect happens once.
                ProfileManager.Instance.CurrentProfile.LoadMainMenu = false;
                ProfileManager.Instance.saveProfile();
                Async = SceneManager.LoadSceneAsync(mainMenuLevel);
            }
            else if (ProfileManager.Instance.CurrentProfile.IsSetProfileDataFlag(ProfileData.ProfileDataFlagsEnum.LoadAchievementScene))
            {
                ProfileManager.Instance.CurrentProfile.SetBitOnProfileDataFlag(ProfileData.ProfileDataFlagsEnum.LoadAchievementScene, false);
                ProfileManager.Instance.saveProfile();
                Async = SceneManager.LoadSceneAsync(achievementLevel);
            }
            else if(LoadSceneFromCurrentProfile)
            {
                // A saved achievements scene is not reloaded. Instead, the profile's scene becomes
                // "Introduction", the ResetAchievementInconsistencyFix flag is set and the profile
                // is saved, and that scene is loaded.
                if (ProfileManager.Instance.CurrentProfile.UnityScene == achievementLevel)
                {
                    ProfileManager.Instance.SetCurrentProfileUnityScene("Introduction");
                    ProfileManager.Instance.CurrentProfile.SetBitOnProfileDataFlag(ProfileData.ProfileDataFlagsEnum.ResetAchievementInconsistencyFix, true);
					ProfileManager.Instance.saveProfile();
                }

                Async = SceneManager.LoadSceneAsync(ProfileManager.Instance.CurrentProfile.UnityScene);
            }
            else
            {
                // LoadSceneAsync gets no mode argument, so this path loads in single mode and
                // AdditiveLoad does not apply.
                Async = SceneManager.LoadSceneAsync(LevelToLoad);
            }

            if (Async != null)
            {
            	// Holding activation stops the new scene from replacing the current one until the
            	// update loop reaches Finished. The progress receiver is looked up once, here.
            	Async.allowSceneActivation = false;
            	IdentifiableComponent cmp = ComponentsManager.Instance.TryGetIDComponent(_loadStateImplementatorID);
            	if(cmp != null)
            	{
            		LSI = cmp.GetComponent<BaseLoadStateImplementator>();
            	}
            }
        }
        else
        {
            if (ProfileManager.Instance.CurrentProfile.LoadMainMenu)
            {
                ProfileManager.Instance.CurrentProfile.LoadMainMenu = false;
                ProfileManager.Instance.saveProfile();
                // Synchronous loads honour AdditiveLoad: true adds the scene to the open ones, and
                // false replaces them.
                SceneManager.LoadScene(mainMenuLevel, _additiveLoad ? LoadSceneMode.Additive: LoadSceneMode.Single);
            }
            else if (ProfileManager.Instance.CurrentProfile.IsSetProfileDataFlag(ProfileData.ProfileDataFlagsEnum.LoadAchievementScene))
            {
                ProfileManager.Instance.CurrentProfile.SetBitOnProfileDataFlag(ProfileData.ProfileDataFlagsEnum.LoadAchievementScene, false);
                ProfileManager.Instance.saveProfile();
                SceneManager.LoadScene(achievementLevel, _additiveLoad ? LoadSceneMode.Additive: LoadSceneMode.Single);
            }
            else if(LoadSceneFromCurrentProfile)
            {
                if (ProfileManager.Instance.CurrentProfile.UnityScene == achievementLevel)
                {
                    ProfileManager.Instance.SetCurrentProfileUnityScene("Introduction");
                    ProfileManager.Instance.CurrentProfile.SetBitOnProfileDataFlag(ProfileData.ProfileDataFlagsEnum.ResetAchievementInconsistencyFix, true);
					ProfileManager.Instance.saveProfile();
                }

                SceneManager.LoadScene(ProfileManager.Instance.CurrentProfile.UnityScene, _additiveLoad ? LoadSceneMode.Additive: LoadSceneMode.Single);
            }
            else
            {
                SceneManager.LoadScene(LevelToLoad, _additiveLoad ? LoadSceneMode.Additive: LoadSceneMode.Single);
            }
        }
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
	{
		LoadUnityLevelLogicNode node = ScriptableObject.CreateInstance<LoadUnityLevelLogicNode>();
		node._levelToLoad = LevelToLoad;
		node._asyncLoad = AsyncLoad;
		node._additiveLoad = AdditiveLoad;
		node._loadSceneFromCurrentProfile = LoadSceneFromCurrentProfile;
		node._fadeOutDuration = FadeOutDuration;
		node._fadeOutFinalColor = FadeOutFinalColor;
		node._fadeOutCurve = FadeOutCurve;
		node._loadStateImplementatorID = LoadStateImplementatorID;

        node.GameControllingFlags = GameControllingFlags;

		return node;
	}
}
