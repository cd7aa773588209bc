/// <summary>
/// Obal nad prihlasenim a achievementmi platformy (Android).
/// Stand-in: tu ziadna sluzba platformy nie je, takze nikoho neprihlasi a nic vzdialene neodomkne;
/// kazdu poziadavku iba zaloguje.
/// </summary>
public class AndroidAchievementSystem : ISocialNetworkAchievement
{
    public void Authenticate()
    {
        Logging.Log("AndroidAchievementSystem: no platform sign-in service here, nobody signed in");
    }

    public bool UnlockAchievement(string achievementID, double progress)
    {
        Logging.Log(string.Format("AndroidAchievementSystem: no platform service here, achievement {0} ({1}) not unlocked", achievementID, progress));
        return false;
    }

    public string LoggedUserName()
    {
        return string.Empty;
    }

    public void showAchievements()
    {
        Logging.Log("AndroidAchievementSystem: no platform service here, nothing to show");
    }

    public void resetAllAchievements()
    {
        Logging.Log("AndroidAchievementSystem: no platform service here, nothing to reset");
    }
}
