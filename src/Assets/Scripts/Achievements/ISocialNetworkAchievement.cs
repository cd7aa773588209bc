/// <summary>
/// Socialna siet / sluzba platformy, na ktorej sa odomykaju achievementy (AchievementManager).
/// </summary>
public interface ISocialNetworkAchievement
{
    /// <summary> Prihlasi hraca do sluzby. </summary>
    void Authenticate();

    /// <summary> Odomkne achievement; vrati TRUE, ak ho sluzba odomkla. </summary>
    bool UnlockAchievement(string achievementID, double progress);

    /// <summary> Meno prihlaseneho hraca, inak prazdny string. </summary>
    string LoggedUserName();

    /// <summary> Ukaze achievementy v UI sluzby. </summary>
    void showAchievements();

    /// <summary> Resetne vsetky achievementy v sluzbe (debug). </summary>
    void resetAllAchievements();
}
