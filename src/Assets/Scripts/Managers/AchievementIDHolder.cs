/*
 * Asset that holds an achievement's ID, localisation key and picture, each exposed through a
 * property with no checks.
 */
using UnityEngine;

public class AchievementIDHolder : ScriptableObject {

    /// <summary>
    /// This ID is the value UnlockAchievementLogicNode passes to the achievement manager when it
    /// unlocks the achievement.
    /// </summary>
    [SerializeField]
    private string ID;
    public string AchievementID
    {
        get
        {
            return ID;
        }
        set
        {
            ID = value;
        }
    }

    [SerializeField]
    private LocalisationKey localKey;
    public LocalisationKey LocalKey
    {
        get
        {
            return localKey;
        }
        set
        {
            localKey = value;
        }
    }

    [SerializeField]
    private Sprite picture;
    public Sprite Picture
    {
        get
        {
            return picture;
        }
        set
        {
            picture = value;
        }
    }
}
