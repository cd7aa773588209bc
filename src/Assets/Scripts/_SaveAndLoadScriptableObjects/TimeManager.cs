using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Třída monitorující čas strávený ve hře. Čas se načte hned při instanci a ukládá se v bodu volání mětody savePlayTime.
/// PlayTime se přepočítává vždy po každém čekpointu.
/// </summary>
[AddComponentMenu("drabeVik/Managers/TimeManager")]
public class TimeManager : MonoSingleton<TimeManager>
{
  /// <summary>
  /// Herní čas, který se aktualizuje v bodě volání metody savePlayTime.
  /// </summary>
  private float playTime;

  /// <summary>
  /// Část názvu souboru s herním časem v rámci herní instance. 
  /// </summary>
  const string timeFile = "_TIME";

  [SerializeField]
  PersistentChapterTimeCounter persistentTimeCounter;

  /// <summary>
  /// Čas posledního přepočtu herního času.
  /// </summary>
  private float previousTime;

    #region Properties

  /// <summary>
  /// Property vracející celkový počet herního času v rámci této herní instance.
  /// </summary>
  public float PlayTime
    {
        get
        {
            return this.playTime;
        }
        set
        {
            this.playTime = value;
        }
    }

    #endregion

  public override void Init()
  {
        base.Init();
        // Subscribing in Init means play time is saved on every CheckPointManager save event from
        // then on.
        MonoSingleton<CheckPointManager>.Instance.SaveGame += Instance_SaveGame;
        // Starts from the persisted total. previousTime marks the point from which the next
        // interval is measured.
        playTime = persistentTimeCounter.Time;
        previousTime = Time.time;
  }

  private void Instance_SaveGame()
  {
        savePlayTime();
  }

  /// <summary>
  /// Metoda pomocí, které se zjisti celkový čas strávený hráčem ve hře v rámci dané instace.
  /// A volá se v bodu uložení obsahu uložených her v systému.
  /// </summary>
  public void savePlayTime()
    {
        // Adds the time since the last save. Example: playTime 500, previousTime 100 and Time.time
        // 130 give 530. previousTime then becomes 130, so those 30 s are not counted again.
        playTime = Time.time - previousTime + playTime;
        persistentTimeCounter.saveTime(playTime);
        previousTime = Time.time;
    }

    /// <summary>
    /// Metoda zjistí celkový čas ve hře ze všech uložených her v rámci daného profilu hráče ve hře.
    /// </summary>
    /// <returns></returns>
    public static float getTotalPlayTime()
    {
        // Returns 0 when the profile folder is missing. Every file whose upper-cased name contains
        // "_TIME" is counted, and only its first data line is parsed.
        string totalPath = Application.persistentDataPath + "/Profiles/" + MonoSingleton<ProfileManager>.Instance.CurrentProfile.FolderName + "/";
        float totalTime = 0.0f;
        if (Directory.Exists(totalPath))
        {
            string[] fileEntries = Directory.GetFiles(totalPath);
            if (fileEntries.Length > 0)
            {
                for (int i = 0; i < fileEntries.Length; i++)
                {
                    if (fileEntries[i].ToUpper().Contains(timeFile))
                    {
                        //existuje soubor s ulozenym casem, mozno nacist
                        string[] tData = MonoSingleton<ProfileManager>.Instance.LoadObjectData(fileEntries[i].Split(new char[] { '/' }).Last<string>().Trim());
                        if (tData.Length > 0)
                        {
                            totalTime += PersistentChapterTimeCounter.LoadTimeData(tData[0]);
                        }
                    }
                }
            }
        }
        return totalTime;
    }
}
