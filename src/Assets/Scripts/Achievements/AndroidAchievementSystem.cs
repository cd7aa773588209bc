/// <summary>
/// Obal nad prihlasenim a achievementmi platformy (Android).
/// Stand-in: tu ziadna sluzba platformy nie je; prihlasi lokalneho hraca (ako to urobi sluzba, ohlasi prihlasenie AchievementManageru)
/// a achievementy si iba pamata, nic vzdialene neodomkne.
/// </summary>
public class AndroidAchievementSystem : ISocialNetworkAchievement
{
    public const string LocalPlayerName = "Local Player";

    private static readonly System.Collections.Generic.Dictionary<string, double> _unlocked = new System.Collections.Generic.Dictionary<string, double>();

    /// <summary> Achievementy, ktore hra odomkla (ID a progres). </summary>
    public static System.Collections.Generic.IReadOnlyDictionary<string, double> Unlocked
    {
        get { return _unlocked; }
    }

    public void Authenticate()
    {
        Logging.Log("AndroidAchievementSystem: no platform sign-in service here, the local player is signed in");
        MonoSingleton<AchievementManager>.Instance.SetAuthenticate = true;
    }

    public bool UnlockAchievement(string achievementID, double progress)
    {
        Logging.Log(string.Format("AndroidAchievementSystem: no platform service here, achievement {0} ({1}) kept locally", achievementID, progress));
        _unlocked[achievementID] = progress;
        return true;
    }

    public string LoggedUserName()
    {
        return LocalPlayerName;
    }

    public void showAchievements()
    {
        Logging.Log("AndroidAchievementSystem: no platform service here, nothing to show");
    }

    public void resetAllAchievements()
    {
        Logging.Log("AndroidAchievementSystem: no platform service here, nothing to reset");
        _unlocked.Clear();
    }
}
