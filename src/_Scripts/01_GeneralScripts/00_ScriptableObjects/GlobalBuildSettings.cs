/*
 * Holds build-wide choices as plain public fields: target platform, achievement service, input
 * scheme, build type, a version string and an integer version code.
 */
using UnityEngine;

public class GlobalBuildSettings : ScriptableObject
{
    [SerializeField]
    public PlatformsEnum platform;
    [SerializeField]
    public AchievementServiceEnum achivementService;
    [SerializeField]
    public GameInputSettingsEnum gameInput;
    [SerializeField]
    public GameTypeBuildSettingsEnum buildType;

    [SerializeField]
    public string buildCode = "1.0";
    [SerializeField]
    public int versionCode = 1;
}
