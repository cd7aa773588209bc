/*
 * Loads a debug canvas and wires its buttons, then keeps a list of rich-text log entries that the
 * panel shows and filters. Its save tools copy the profile's three live persistence block files
 * (progress, stage, previous stage) into a per-scene saves folder under a typed name, with one
 * suffix per block. They list those saves as buttons and copy a chosen one back before starting
 * the Loading scene. Every UI field is set only inside createUI, which DebugLogUI calls before it
 * touches them, and the button handlers are attached there too. The static helpers pass messages
 * to Log, or send bug reports to the Unity console through the singleton Instance.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using System.IO;
using System.Collections.Generic;

public class Logging : MonoSingleton<Logging>
{
    public enum LoggingType { ActionObject }

    /// <summary>
    /// Suffixes appended to a save name, one per persisted block. For save "boss" in scene "Level3"
    /// the files are saves/Level3/boss_PROGRESS, boss_STAGEINFO and boss_PSTAGEINFO.
    /// </summary>
    private const String progress = "_PROGRESS";
    private const String stageInfo = "_STAGEINFO";
    private const String previousStageInfo = "_PSTAGEINFO";

    /// <summary>
    /// Every formatted entry since the last clear, oldest first. Filtering reads from it but never
    /// removes anything, so clearing the filter shows everything again.
    /// </summary>
    private List<String> logList = new List<string>();
    private Text loggingTarget;
    private InputField inputFieldFilter;
    private InputField saveGameFilter;
    private GameObject panelTextLogging;
    private GameObject parentUI;
    
    /// <summary>
    /// loadList is the panel that the LOAD button shows or hides; buttonList is the parent under
    /// which loadGame rebuilds one row per save.
    /// </summary>
    private GameObject loadList;
    private GameObject buttonList;

    private GameObject performancePanel;

    /// <summary>
    /// Text fields whose contents applyHintTimers parses into the three HintManager timers.
    /// </summary>
    private Text FirstHintTimer;
    private Text SecondHintTimer;
    private Text ThirdHintTimer;

    /// <summary>
    /// Builds the panel only once: the loggingTarget null check stops later calls from
    /// instantiating a second canvas. Lookups go by GameObject name across the whole scene, so the
    /// prefab's object names must match these strings. A name that is not found gives null, and the
    /// GetComponent call on it throws.
    /// </summary>
    private void createUI()
    {
        if (loggingTarget == null)
        {
            Instantiate(Resources.Load<GameObject>("DebugPanel/Canvas"));
            loggingTarget = GameObject.Find("TextLoggingScroll").GetComponent<Text>();
            Button bntClearLOGGING = GameObject.Find("ClearLOGGING").GetComponent<Button>();
            bntClearLOGGING.onClick.AddListener(delegate
            {
                clearList();
            });

            Button btnFilterLOGGING = GameObject.Find("FilterLOGGING").GetComponent<Button>();
            btnFilterLOGGING.onClick.AddListener(delegate
            {
                filterList();
            });

            Button btnHideLOGGING = GameObject.Find("HideLOGGING").GetComponent<Button>();
            btnHideLOGGING.onClick.AddListener(delegate
            {
                enableTextPanel();
            });

            // GameObject.Find only returns active objects, so each object is looked up while it is
            // still active. The log panel and LoadList are hidden only after their own lookups. A
            // Find moved below a SetActive(false) stops finding its target if that target lies
            // under the hidden object.
            panelTextLogging = GameObject.Find("PanelLOGGING");
            panelTextLogging.SetActive(false);
            inputFieldFilter = GameObject.Find("FilterLOGGINGIF").GetComponent<InputField>();

            parentUI = GameObject.Find("ParentUI");
            performancePanel = GameObject.Find("PerformancePanel");
                                 
            Button btnDebugUI = GameObject.Find("DEBUGUI").GetComponent<Button>();
            btnDebugUI.onClick.AddListener(delegate
            {
                enableUI();
            });

            saveGameFilter = GameObject.Find("SAVENAME").GetComponent<InputField>();

            Button btnSaveGame = GameObject.Find("SAVE").GetComponent<Button>();
            btnSaveGame.onClick.AddListener(delegate
            {
                saveGame();
            });
            
            loadList = GameObject.Find("LoadList");
            buttonList = GameObject.Find("ElementOptions");

            Button btnRemoveAll = GameObject.Find("RemoveALL").GetComponent<Button>();
            btnRemoveAll.onClick.AddListener(delegate
            {
                removeAll();
            });

            loadList.SetActive(false);

            Button btnLoadGame = GameObject.Find("LOAD").GetComponent<Button>();
            btnLoadGame.onClick.AddListener(delegate
            {
                loadGame();
            });


            Button btnReloadGame = GameObject.Find("RELOAD").GetComponent<Button>();
            btnReloadGame.onClick.AddListener(delegate
            {
                reLoadGame();
            });

            Button btnApplyHint = GameObject.Find("ApplyHint").GetComponent<Button>();
            btnApplyHint.onClick.AddListener(delegate
            {
                applyHintTimers();
            });

            FirstHintTimer = GameObject.Find("FirstTimerText").GetComponent<Text>();
            SecondHintTimer = GameObject.Find("SecondTimerText").GetComponent<Text>();
            ThirdHintTimer = GameObject.Find("ThirdTimerText").GetComponent<Text>();
        }
    }
        
    /// <summary>
    /// Adds one entry to the on-screen log and redraws it. A DEFAULT color on an ERROR or WARNING
    /// entry becomes red or orange; an explicit color, or any DEBUG entry, keeps its color.
    /// Example: WARNING with DEFAULT and size 11 gives "&lt;size=11&gt;&lt;color=orange&gt;( time )
    /// TAG | text&lt;/color&gt;&lt;/size&gt;".
    /// </summary>
    private void DebugLogUI(String text, LoggingTagsEnum tag, LoggingPriorityEnum priority, LoggingColorsEnum color, int size)
    {
        if (priority != LoggingPriorityEnum.DEBUG && color == LoggingColorsEnum.DEFAULT)
        {
            switch (priority)
            {
                case LoggingPriorityEnum.ERROR:
                    color = LoggingColorsEnum.RED;
                    break;
                case LoggingPriorityEnum.WARNING:
                    color = LoggingColorsEnum.ORANGE;
                    break;

                case LoggingPriorityEnum.DEBUG:
                default:
                    break;
            }
        }

        // create UI before doing everything;

        createUI();

        // The color tag goes inside the size tag, and the timestamp is formatted with the current
        // culture. refreshUI then redraws from the full list, so a filter applied earlier no
        // longer shows after a new entry arrives.
        logList.Add(formatStringBySize(
            formatStringByColor(
                "( " + System.DateTime.Now.ToLocalTime() + " ) " + tag.ToString() + " | " + text,
                color)
            , size));

        refreshUI(logList);
    }

    /// <summary>
    /// Each non-empty timer text is parsed with float.Parse, which reads numbers in the current
    /// culture. An empty field leaves that HintManager value as it was.
    /// </summary>
    private void applyHintTimers()
    {
        if (!String.IsNullOrEmpty(FirstHintTimer.text))
        {
            HintManager.Instance.HintTimeForNextHint = float.Parse(FirstHintTimer.text);
        }

        if (!String.IsNullOrEmpty(SecondHintTimer.text))
        {
            HintManager.Instance.HintSecondLevelTime = float.Parse(SecondHintTimer.text);
        }

        if (!String.IsNullOrEmpty(ThirdHintTimer.text))
        {
            HintManager.Instance.HintMoreThanSecondLevelTime = float.Parse(ThirdHintTimer.text);
        }

    }

    // Else when in outgame the persistence manager for stage wont generate OFC!!!
    private void reLoadGame()
    {
        // Records the active scene in the profile and saves it before switching to the Loading
        // scene. Unlike OnButtonClick, it copies no save files, so the live blocks stay as they
        // are.
        ProfileManager.Instance.CurrentProfile.UnityScene = SceneManager.GetActiveScene().name;
        ProfileManager.Instance.saveProfile();
        SceneManager.LoadScene("Loading");
    }

    /// <summary>
    /// Empties the active scene's saves folder, files first and then subfolders recursively, and
    /// calls loadGame with its default toggle. With nothing left, loadGame takes the no-files
    /// branch and hides the list.
    /// </summary>
    private void removeAll()
    {
        // Per-scene folder persistentDataPath/Profiles/<profile folder>/saves/<scene>/, the same
        // path loadGame reads.
        string destinationFolder = Application.persistentDataPath + "/Profiles/" + ProfileManager.Instance.CurrentProfile.FolderName + "/saves/" + SceneManager.GetActiveScene().name + "/";

        DirectoryInfo info = new DirectoryInfo(destinationFolder);
        FileInfo[] files = info.GetFiles();
        foreach (FileInfo f in files)
        {
            f.Delete();
        }
        DirectoryInfo[] dirs = info.GetDirectories();
        foreach (var dir in dirs)
        {
            dir.Delete(true);
        }

        loadGame();
        LogSuccess("Removed ALL saves!");
    }

    /// <summary>
    /// Rebuilds one row per save in the active scene's folder. With withSetActive true (the LOAD
    /// button and removeAll) the list's visibility flips after the rebuild; with false (after a
    /// save or a delete) it keeps its state. A missing folder changes nothing, and a folder with no
    /// files hides the list.
    /// </summary>
    private void loadGame(bool withSetActive = true)
    {
        string destinationFolder = Application.persistentDataPath + "/Profiles/" + ProfileManager.Instance.CurrentProfile.FolderName + "/saves/" + SceneManager.GetActiveScene().name + "/";
        if (Directory.Exists(destinationFolder))
        {
            String[] saves = System.IO.Directory.GetFiles(destinationFolder);

            // Destroy takes effect at the end of the frame, so the old rows still exist while the
            // new ones are added under the same parent.
            DestroyChildren(buttonList.transform);
            if (saves.Length > 0)
            {
                for (int i = 0; i < saves.Length; i++)
                {
                    // Only paths containing _PROGRESS make a row. Each save therefore appears
                    // once, and a save without a progress file gets no row.
                    if (saves[i].Contains(progress))
                    {
                        Button btnSave = Instantiate(Resources.Load<Button>("DebugPanel/Button"));
                        Button btnRemove = Instantiate(Resources.Load<Button>("DebugPanel/ButtonDel"));
                        Transform horLayout = Instantiate(Resources.Load<Transform>("DebugPanel/HorLayout"));

                        // The label is the last path segment without the suffix:
                        // ".../saves/Level3/boss_PROGRESS" shows as "boss".
                        btnSave.GetComponentInChildren<Text>().text = saves[i].Split('/').Last().Replace(progress, string.Empty);
                        btnSave.transform.SetParent(horLayout.transform);
                        btnRemove.transform.SetParent(horLayout.transform);
                        // The full path without the suffix, e.g. ".../saves/Level3/boss"; both
                        // handlers append each suffix to it. It is declared inside the loop, so
                        // each row's delegates capture their own value rather than the last
                        // iteration's.
                        string tmpMindFuck = saves[i].Replace(progress, string.Empty);
                        btnSave.onClick.AddListener(delegate { OnButtonClick(tmpMindFuck); });
                        horLayout.transform.SetParent(buttonList.transform);

                        btnRemove.onClick.AddListener(delegate { OnButtonClickRemove(tmpMindFuck); });
                    }
                }
                if (withSetActive)
                {
                    loadList.SetActive(!loadList.activeInHierarchy);
                }
            }
            else
            {
                loadList.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Restores a save from its suffix-less path. Each part that exists overwrites the live block
    /// file named by the matching BlockID in the profile folder, and an absent part leaves its live
    /// file untouched. The scene is then recorded in the profile and Loading is started.
    /// </summary>
    public void OnButtonClick(String level)
    {
        Log("Loading load: " + level, LoggingTagsEnum.DEBUG, LoggingPriorityEnum.DEBUG);

        if (File.Exists(level + progress))
        {
            string fileSelect = Application.persistentDataPath + "/Profiles/" + ProfileManager.Instance.CurrentProfile.FolderName + "/" + PersistenceManager.Instance.ProgressBlock.BlockID;
            File.Copy(level + progress, fileSelect, true);
        }

        if (File.Exists(level + stageInfo))
        {
            string fileSelect = Application.persistentDataPath + "/Profiles/" + ProfileManager.Instance.CurrentProfile.FolderName + "/" + PersistenceManager.Instance.StageBlock.BlockID;
            File.Copy(level + stageInfo, fileSelect, true);
        }

        if (File.Exists(level + previousStageInfo))
        {
            string fileSelect = Application.persistentDataPath + "/Profiles/" + ProfileManager.Instance.CurrentProfile.FolderName + "/" + PersistenceManager.Instance.StagePreviousBlock.BlockID;
            File.Copy(level + previousStageInfo, fileSelect, true);
        }

        ProfileManager.Instance.CurrentProfile.UnityScene = SceneManager.GetActiveScene().name;
        ProfileManager.Instance.saveProfile();
        SceneManager.LoadScene("Loading");
    }

    /// <summary>
    /// Deletes whichever of the three parts exist, then rebuilds the rows with loadGame(false) so
    /// an open list stays open. If no files remain in the folder, loadGame hides the list.
    /// </summary>
    public void OnButtonClickRemove(String level)
    {
        if (File.Exists(level + progress))
        {
            File.Delete(level + progress);
        }

        if (File.Exists(level + stageInfo))
        {
            File.Delete(level + stageInfo);
        }

        if (File.Exists(level + previousStageInfo))
        {
            File.Delete(level + previousStageInfo);
        }

        loadGame(false);
        LogSuccess("Save with name: " + level + " was deleted!");
    }

    /// <summary>
    /// Collects the children first and destroys them afterwards, so the enumeration over root
    /// finishes before any Destroy is requested.
    /// </summary>
    private void DestroyChildren(Transform root)
    {
        var children = new List<GameObject>();
        foreach (Transform child in root) children.Add(child.gameObject);
        children.ForEach(child => Destroy(child));
    }

    /// <summary>
    /// Does nothing when the name field is empty. Otherwise it creates the saves and per-scene
    /// folders if needed and copies each live block whose BlockID is set and whose file exists to
    /// &lt;name&gt;&lt;suffix&gt;, overwriting a save of the same name. Missing blocks are skipped,
    /// so a save may hold fewer than three parts.
    /// </summary>
    private void saveGame()
    {
        if (!String.IsNullOrEmpty(saveGameFilter.text))
        {
            try
            {
                // All spaces are removed, not just the outer ones: " my save " becomes "mysave".
                string filter = saveGameFilter.text.Trim().Replace(" ", String.Empty);
                string destinationFolder = Application.persistentDataPath + "/Profiles/" + ProfileManager.Instance.CurrentProfile.FolderName + "//saves/";
                string destinationFolderLevel = Application.persistentDataPath + "/Profiles/" + ProfileManager.Instance.CurrentProfile.FolderName + "//saves/" + SceneManager.GetActiveScene().name;
                if (!System.IO.Directory.Exists(destinationFolder))
                {
                    System.IO.Directory.CreateDirectory(destinationFolder);
                }

                if (!System.IO.Directory.Exists(destinationFolderLevel))
                {
                    System.IO.Directory.CreateDirectory(destinationFolderLevel);
                }

                string fileSource = null;
                string fileSelect = null;
                //PROGRPESS IF != NULL AND IF FOULDER WAS CREATED!
                if (!String.IsNullOrEmpty(PersistenceManager.Instance.ProgressBlock.BlockID))
                {
                    fileSource = Application.persistentDataPath + "/Profiles/" + ProfileManager.Instance.CurrentProfile.FolderName + "/" + PersistenceManager.Instance.ProgressBlock.BlockID;

                    if (File.Exists(fileSource))
                    {
                        fileSource = Application.persistentDataPath + "/Profiles/" + ProfileManager.Instance.CurrentProfile.FolderName + "/" + PersistenceManager.Instance.ProgressBlock.BlockID;
                        fileSelect = Application.persistentDataPath + "/Profiles/" + ProfileManager.Instance.CurrentProfile.FolderName + "//saves/" + SceneManager.GetActiveScene().name + "/" + filter + progress;
                        File.Copy(fileSource, fileSelect, true);
                    }
                }

                // Normal game progress will be at latest level the player had
                if (!String.IsNullOrEmpty(PersistenceManager.Instance.StageBlock.BlockID))
                {
                    fileSource = Application.persistentDataPath + "/Profiles/" + ProfileManager.Instance.CurrentProfile.FolderName + "/" + PersistenceManager.Instance.StageBlock.BlockID;

                    if (File.Exists(fileSource))
                    {
                        fileSelect = Application.persistentDataPath + "/Profiles/" + ProfileManager.Instance.CurrentProfile.FolderName + "//saves/" + SceneManager.GetActiveScene().name + "/" + filter + stageInfo;
                        File.Copy(fileSource, fileSelect, true);
                    }
                }

                if (!String.IsNullOrEmpty(PersistenceManager.Instance.StagePreviousBlock.BlockID))
                {
                    fileSource = Application.persistentDataPath + "/Profiles/" + ProfileManager.Instance.CurrentProfile.FolderName + "/" + PersistenceManager.Instance.StagePreviousBlock.BlockID;

                    if (File.Exists(fileSource))
                    {
                        fileSelect = Application.persistentDataPath + "/Profiles/" + ProfileManager.Instance.CurrentProfile.FolderName + "//saves/" + SceneManager.GetActiveScene().name + "/" + filter + previousStageInfo;
                        File.Copy(fileSource, fileSelect, true);
                    }
                }

                // SetActive will cause that AFTER SAVE the list will be that one from the load list (old one); :)
                if (loadList.activeInHierarchy)
                {
                    loadGame(false);
                }

                LogSuccess("Save game with name: " + filter);
            }
            catch
            {
                // An exception from folder creation or copying ends up here and is reported only
                // as an error entry. Copies already made stay on disk.
                LogError("Game wasnt save -> unxpected error!");
            }
        }
    }

    private void enableTextPanel()
    {
        panelTextLogging.SetActive(!panelTextLogging.activeInHierarchy);
    }

    /// <summary>
    /// Each of the two objects flips from its own current state, so they stay in step only as long
    /// as nothing else toggles one of them.
    /// </summary>
    private void enableUI()
    {
        parentUI.SetActive(!parentUI.activeInHierarchy);
        performancePanel.SetActive(!performancePanel.activeInHierarchy);
    }

    /// <summary>
    /// An empty filter shows the whole list; otherwise only the entries containing the filter text,
    /// ignoring case.
    /// </summary>
    private void filterList()
    {
        if (String.IsNullOrEmpty(inputFieldFilter.text))
        {
            refreshUI(logList);
        }
        else
        {
            refreshUI(logList.FindAll(FilterListByString));
        }
    }

    /// <summary>
    /// Compares lowercase copies of the entry and the filter. Entries still hold their rich-text
    /// markup and timestamp, so a filter of "color" matches every colored entry.
    /// </summary>
    private bool FilterListByString(String s)
    {
        if (s.ToLower().Contains(inputFieldFilter.text.ToLower()))
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    private void clearList()
    {
        logList.Clear();
        refreshUI(logList);
    }

    /// <summary>
    /// Replaces the whole panel text with the given entries joined by Environment.NewLine. The
    /// parameter hides the field, so a filtered list is shown without changing logList.
    /// </summary>
    private void refreshUI(List<String> logList)
    {
        loggingTarget.text = String.Join(Environment.NewLine, logList.ToArray());
    }

    /// <summary>
    /// Writes to the Unity console through Debug.Log, LogError or LogWarning according to priority;
    /// any other priority writes nothing. Non-bug-report text gets the same timestamp, color and
    /// size wrapping as panel entries, but no default color is picked from the priority here.
    /// </summary>
    private void DebugLog(String text, LoggingTagsEnum tag, LoggingPriorityEnum priority, bool bugReportLog = false, LoggingColorsEnum color = LoggingColorsEnum.DEFAULT, int size = 11)
    {
        String formatString = String.Empty;

        // That would be wrong since we dont want to end up with coloring, sizing and timestamp!
        if (!bugReportLog)
        {
            formatString = formatStringBySize(
            formatStringByColor(
                "( " + DateTime.Now.ToLocalTime() + " ) " + tag.ToString() + " | " + text,
                color), size);
        }
        else
        {
            formatString = tag.ToString() + " | " + text;
        }

        switch (priority)
        {
            case LoggingPriorityEnum.DEBUG:
                Debug.Log(formatString);
                break;
            case LoggingPriorityEnum.ERROR:
                Debug.LogError(formatString);
                break;
            case LoggingPriorityEnum.WARNING:
                Debug.LogWarning(formatString);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Wraps the text in a Unity rich-text color tag named after the enum value. DEFAULT, and any
    /// value without a case, returns the text unchanged.
    /// </summary>
    private string formatStringByColor(string formatString, LoggingColorsEnum color)
    {
        string retVal = String.Empty;
        switch (color)
        {
            case LoggingColorsEnum.RED:
                retVal = "<color=red>" + formatString + "</color>";
                break;
            case LoggingColorsEnum.GREEN:
                retVal = "<color=green>" + formatString + "</color>";
                break;
            case LoggingColorsEnum.BLUE:
                retVal = "<color=blue>" + formatString + "</color>";
                break;
            case LoggingColorsEnum.CYAN:
                retVal = "<color=cyan>" + formatString + "</color>";
                break;
            case LoggingColorsEnum.GREY:
                retVal = "<color=grey>" + formatString + "</color>";
                break;
            case LoggingColorsEnum.MAROON:
                retVal = "<color=maroon>" + formatString + "</color>";
                break;
            case LoggingColorsEnum.SILVER:
                retVal = "<color=silver>" + formatString + "</color>";
                break;
            case LoggingColorsEnum.TEAL:
                retVal = "<color=teal>" + formatString + "</color>";
                break;
            case LoggingColorsEnum.YELLOW:
                retVal = "<color=yellow>" + formatString + "</color>";
                break;
            case LoggingColorsEnum.WHITE:
                retVal = "<color=white>" + formatString + "</color>";
                break;
            case LoggingColorsEnum.BLACK:
                retVal = "<color=black>" + formatString + "</color>";
                break;
            case LoggingColorsEnum.ORANGE:
                retVal = "<color=orange>" + formatString + "</color>";
                break;

            default:
                retVal = formatString;
                break;
        }

        return retVal;


    }

    /// <summary>
    /// A positive size wraps the text, so 11 gives "&lt;size=11&gt;text&lt;/size&gt;"; zero or a
    /// negative size leaves it plain.
    /// </summary>
    private string formatStringBySize(string formatString, int size)
    {
        if (size > 0)
        {
            return "<size=" + size + ">" + formatString + "</size>";
        }
        else
        {
            return formatString;
        }
    }

    public static void Log(String text, LoggingTagsEnum tag = LoggingTagsEnum.DEBUG, LoggingPriorityEnum priority = LoggingPriorityEnum.DEBUG, LoggingColorsEnum color = LoggingColorsEnum.DEFAULT
                            , int size = 11)
    {
    }

    public static void LogSuccess(String text, int size = 11)
    {
        Log(text, LoggingTagsEnum.SUCCESS, LoggingPriorityEnum.DEBUG, LoggingColorsEnum.GREEN, size);
    }

    public static void LogError(String text, int size = 11)
    {
        Log(text, LoggingTagsEnum.ERROR, LoggingPriorityEnum.ERROR, LoggingColorsEnum.RED, size);
    }

    public static void LogWarning(String text, int size = 11)
    {
        Log(text, LoggingTagsEnum.DEBUG, LoggingPriorityEnum.WARNING, LoggingColorsEnum.ORANGE, size);
    }

    public static void LogError(String text, LoggingTagsEnum tag)
    {
        Log(text, tag, LoggingPriorityEnum.ERROR, LoggingColorsEnum.RED);
    }

    public static void LogWarning(String text, Enum tag)
    {
        LogWarning(text);
    }

    /// <summary>
    /// Goes through the singleton Instance to DebugLog with bugReportLog set, so the console line
    /// has no timestamp or markup. The default DEBUG priority reaches Debug.Log.
    /// </summary>
    public static void LogBugReport(String text, LoggingTagsEnum tag = LoggingTagsEnum.DEBUG, LoggingPriorityEnum priority = LoggingPriorityEnum.DEBUG)
    {
        Instance.DebugLog(text, tag, priority, true);
    }

    public static void LogBugReportException(String text)
    {
        // The EXCEPTION tag with ERROR priority, which DebugLog sends to Debug.LogError.
        LogBugReport(text, LoggingTagsEnum.EXCEPTION, LoggingPriorityEnum.ERROR);
    }
}
