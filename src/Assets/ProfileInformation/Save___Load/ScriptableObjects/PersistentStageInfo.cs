/*
 * Saves a single stage name as its whole saved string. Missing or empty data resets the name to
 * empty, and loading keeps only the first line of the saved text.
 */
using System;
using System.IO;

public class PersistentStageInfo : PersistentScriptableObject
{
    public string StoredStageName = string.Empty;

    public override string GetObjectDataForSaving()
    {
        return StoredStageName;
    }

    public override void InitPersistent()
    {
        StoredStageName = string.Empty;
    }

    public override void LoadObjectFromSavedData(string data)
    {
        if (String.IsNullOrEmpty(data))
        {
            InitPersistent();
            return;
        }

        StringReader sr = null;
        try
        {
            sr = new StringReader(data);
            // A saved name that contains a line break comes back cut at the first break.
            StoredStageName = sr.ReadLine();
        }
        catch (Exception e)
        {
            Logging.LogBugReportException(e.Message + e.StackTrace);
            InitPersistent();
        }
        finally
        {
            if (sr != null)
                sr.Close();
        }
    }
}
