// This class purpose is to hold all paths used in this project, so things dont get realy messy
// Most of the pat here are inly used for MENU ITEMS!
// So Dont use this class in ANY classes excpet the ones menu ites are here!
public static class GeneralPaths
{
    /// <summary>
    /// This entry has no Assets/ prefix and no file extension, unlike the saved-settings paths
    /// below.
    /// </summary>
    public static readonly string CurrentGlobalBuildSettingsPath                = "GlobalBuildSettings/CurrentGlobalBuildSettings";
    /// <summary>
    /// Both entries name the same folder in two forms. The first includes Assets/ and has no
    /// trailing slash; the second is relative to Assets and ends with a slash. Keep the two in step
    /// when moving the folder.
    /// </summary>
    public static readonly string SavedGlobalBuildsSettingsPath                 = "Assets/_House/GlobalBuildSettings/SavedBuildSettings";
    public static readonly string SavedGlobalBuildsSettingsWihoutAssetPath      = "_House/GlobalBuildSettings/SavedBuildSettings/";

    public static readonly string AndroidPixelSavingSetting = "AndroidPixelSavings/AndroidPixelSavingSetting";

    /// <summary>
    /// The library paths below repeat this folder as literal text instead of building on it, so
    /// changing this value alone does not move them.
    /// </summary>
    public static readonly string workingFolder = "C:/Work/";

    public static readonly string externalLibrariesPath                             = "C:/Work/ExternalLibraries/";

    public static readonly string externalLibrariesAndroidPath                      = "C:/Work/ExternalLibraries/Android/";
    public static readonly string externalLibrariesAndroidPluginsPath               = "C:/Work/ExternalLibraries/Android/Plugins/";

    public static readonly string externalLibrariesSteamPath                        = "C:/Work/ExternalLibraries/Steam/";
    public static readonly string externalLibrariesSteamRootProjectFilesPath        = "C:/Work/ExternalLibraries/Steam/RootProjectFiles/";

    /// <summary>
    /// These are bare file names; the entries below join them onto the Steam root project files
    /// folder.
    /// </summary>
    public static readonly string steamExternalLibrarieSteamAppidFilePath           = "steam_appid.txt";
    public static readonly string steamExternalLibrarieSteamApiFilePath             = "steam_api64.dll";
    public static readonly string steamExternalLibrarieSteamWorksFilePath           = "CSteamworks.dll";

    /// <summary>
    /// Static readonly fields initialise in textual order. A base path declared below its user
    /// would still be null here, and concatenating with null silently drops the prefix.
    /// </summary>
    public static readonly string steamExternalLibrariePath                          = externalLibrariesSteamPath + "SteamAchievement/";
    /// <summary>
    /// This resolves to "C:/Work/ExternalLibraries/Steam/RootProjectFiles/steam_appid.txt".
    /// </summary>
    public static readonly string steamExternalLibrarieSteamAppidPath               = externalLibrariesSteamRootProjectFilesPath + steamExternalLibrarieSteamAppidFilePath;
    public static readonly string steamExternalLibrarieSteamApiPath                 = externalLibrariesSteamRootProjectFilesPath + steamExternalLibrarieSteamApiFilePath;
    public static readonly string steamExternalLibrarieSteamWorksPath               = externalLibrariesSteamRootProjectFilesPath + steamExternalLibrarieSteamWorksFilePath;

    /// <summary>
    /// This path is relative to Assets and has no Assets/ prefix.
    /// </summary>
    public static readonly string houseSteamLibrariePath                            = "_House/ExternalLibraries/SteamAchievement/";

    /// <summary>
    /// These are single folder names, each with a trailing slash, meant to be appended to a base
    /// path.
    /// </summary>
    public static readonly string androidExternalLibrariePluginAndroidFolderNamePath = "Android/";
    public static readonly string androidExternalLibrariePlayServicesResolverFolderNamePath = "PlayServicesResolver/";
    public static readonly string androidExternalLibrarieGooglePlayGamesFolderNamePath = "GooglePlayGames/";

    /// <summary>
    /// Only the first of these hangs off the Plugins folder, giving
    /// "C:/Work/ExternalLibraries/Android/Plugins/Android/". The other two sit directly under the
    /// Android folder.
    /// </summary>
    public static readonly string androidExternalLibrariePluginAndroidPath          = externalLibrariesAndroidPluginsPath + androidExternalLibrariePluginAndroidFolderNamePath;
    public static readonly string androidExternalLibrariePlayServicesResolverPath   = externalLibrariesAndroidPath + androidExternalLibrariePlayServicesResolverFolderNamePath;
    public static readonly string androidExternalLibrarieGooglePlayGamesPath        = externalLibrariesAndroidPath + androidExternalLibrarieGooglePlayGamesFolderNamePath;

    public static readonly string rootBugReportReader                               = "/../BugReportReader"; // combine this to get true root in unity ('Application.dataPath + GeneralPaths.rootBugReportReader') - standard is " ROOT/Project/Assets "
    /// <summary>
    /// Combined as the comment above describes, this gives
    /// ".../Assets/../BugReportReader/BugReports/".
    /// </summary>
    public static readonly string bugReportReaderBugReportsFolder                   = rootBugReportReader + "/BugReports/";
    public static readonly string bugReportHTMLFile                                 = rootBugReportReader + "/index.html";

    /// <summary>
    /// This names the same language file as the next entry, but without the Assets/Resources prefix
    /// or the .xml extension.
    /// </summary>
    public static readonly string defaultLanguageXML                                = "Languages/EN";
    public static readonly string assetPathToDefaultLanguage                        = "Assets/_House/Resources/Languages/EN.xml";
    public static readonly string materialAndFontsLGPattern                         = "#LG#";
    /// <summary>
    /// The pattern stays in the string as a literal folder name, giving
    /// "Languages/MaterialAndFonts/#LG#/" until something replaces it. It also depends on
    /// materialAndFontsLGPattern being declared above.
    /// </summary>
    public static readonly string defaultLanguageMaterialAndFontsPath               = "Languages/MaterialAndFonts/" + GeneralPaths.materialAndFontsLGPattern + "/";
}
