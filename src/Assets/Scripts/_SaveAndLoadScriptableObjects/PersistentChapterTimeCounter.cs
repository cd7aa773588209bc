using System;
using UnityEngine;

/// <summary>
/// Persistent objekt počitadla herního času.
/// </summary>
public class PersistentChapterTimeCounter : PersistentScriptableObject
{   
  /// <summary>
  /// Herní čas.
  /// </summary>
  private float time;

  #region Properties

  /// <summary>
  /// Property vracející čas.
  /// </summary>
  public float Time
  {
    get
    {
      return this.time;
    }
    set
    {
      this.time = value;
    }
  }

  #endregion


  #region Save&Load


  public override string GetObjectDataForSaving()
  {
        // Written in the current culture's number format. LoadTimeData parses with the same
        // culture, so a save must be read under matching formatting.
        return time.ToString();
  }

  public override void InitPersistent()
  {
        time = 0f;
  }

  public static float LoadTimeData(string data)
  {
        float tim_e;

        try
        {
            tim_e = float.Parse(data);
        }
        catch (Exception myExcep)
        {
            // avoid exceptions which originated from loading problems
            Logging.LogBugReportException(myExcep.Message + myExcep.StackTrace);
            // A failed parse is logged and yields 9999999 instead of throwing. getTotalPlayTime
            // adds that value into its sum.
            tim_e = 9999999;
        }
        return tim_e;
  }

  public override void LoadObjectFromSavedData(string data)
  {
        // Null or empty data resets the time to 0 without parsing.
        if (string.IsNullOrEmpty(data))
        {
            InitPersistent();
            return;
        }
        time = LoadTimeData(data);
  }

  /// <summary>
  /// Metoda volaná TimeManagerem při pokusu o uložení herních dat.   
  /// </summary>
  /// <param name="currentTime">Uloží se čas podle hodnoty předané zvenku funkci (nikoli která byla namodelována při spuštění aplikace). </param>
    public void saveTime(float currentTime)
    {
        time = currentTime;
        // Every call writes the other blocks immediately.
        MonoSingleton<PersistenceManager>.Instance.SaveOtherBlocks();
    }
    #endregion
}
