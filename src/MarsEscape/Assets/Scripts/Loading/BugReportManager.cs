/*
 * Keeps a small rotating set of text log files in the app's persistent data folder and ships them
 * out as one zip, either by mail or by HTTP upload. Init must run first: it creates the folder,
 * empties the global information file and writes settings information into it, picks the first
 * report file under the size limit, and then subscribes to Unity's log event. Every log message
 * then passes through the handler, which strips an optional tag prefix and appends one timestamped
 * line through writeContent. sendEmail and sendPostRequest both rebuild the zip from the whole
 * folder before attaching or posting it.
 */
using Ionic.Zip;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text.RegularExpressions;
using UnityEngine;

public class BugReportManager : MonoSingleton<BugReportManager>
{
    private string persistentDataPath;
    private string pathToGlobalReportFileName;
    private string pathBugReportZipFile;

    private MailMessage mail;

    private string ReportBugFileName = "BugReport";
    private string GlobalReportFileName = "GlobalInformationReport";
    private readonly string reportBugFolder = "BugReports";

    /// <summary>
    /// A report file whose length in bytes reaches this value counts as full, and writing moves on
    /// to the next numbered file.
    /// </summary>
    private const long maxSize = 500000;
    /// <summary>
    /// Report files are numbered 1 to countFiles; actualIndex holds the current number and is kept
    /// between calls, so the search in getPathToReportFile starts there.
    /// </summary>
    private const int countFiles = 3;
    private int actualIndex = 1;

    private string postFileURL = "http://support.bugreports.example/uploadlog";
    private string getFileURL = "http://support.bugreports.example/";

    /// <summary>
    /// Conditions longer than this many characters are cut before tag parsing.
    /// </summary>
    private const int MAX_CONDITION_LENGHT = 5000;

    public override void Init()
    {
        persistentDataPath = Application.persistentDataPath;
        if (!Directory.Exists(persistentDataPath + "/" + reportBugFolder))
        {
            Directory.CreateDirectory(persistentDataPath + "/" + reportBugFolder);
        }

        pathToGlobalReportFileName = persistentDataPath + "/" + reportBugFolder + "/" + GlobalReportFileName + ".txt";
        // The zip sits beside the report folder rather than inside it, so zipping the folder does
        // not pick up an earlier zip.
        pathBugReportZipFile = persistentDataPath + "/" + reportBugFolder + ".zip";

        // Truncating here means the global file holds only the current session's information.
        File.WriteAllText(pathToGlobalReportFileName, string.Empty);
        
        writeContent(MonoSingleton<GlobalSettingsManager>.Instance.getInformationToBugReport(), BugReportPriorityEnum.INFO, BugReportTagsEnum.GLOBALINFORMATION);
        
        // This has to come after the folder is created, because it creates any missing report
        // files inside it.
        setActualIndexFromFirstFreeFile();

        // Subscribing last means log messages reach the handler only after the paths above are
        // set.
        Application.logMessageReceived += Application_logMessageReceived;
    }

    #region public methods

    /// <summary>
    /// Returns true only if Send completes; any exception is logged and gives false, and the
    /// finally block disposes the attachments and the message in both cases.
    /// </summary>
    public bool sendEmail(string body = "", string subject = "" )
    {
        bool result = false;

        try
        {
            mail = new MailMessage();

			string to = "developer@reports.example";
            string from = "bugreports@reports.example";

            mail.From = new MailAddress(from);
            mail.To.Add(to);
            mail.Subject = subject;
            mail.Body = body;

            // If attaching the zip fails, AddAttachment logs the error and the mail is still sent
            // without it.
            AddAttachments(persistentDataPath + "/" + reportBugFolder);

            SmtpClient smtp = new SmtpClient();
            smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
            smtp.Host = "smtp.gmail.com";
            smtp.Port = 587;
            smtp.Credentials = new NetworkCredential(from, "SMTP_PASSWORD");
            smtp.EnableSsl = true;

            smtp.Send(mail);
            result = true;
        }
        catch (Exception e)
        {
            Logging.LogBugReportException(e.Message + e.StackTrace);
            result = false;
        }
        finally
        {
            disposeAttachements();
        }

        return result;
    }

    public void sendPostRequest()
    {
        AddFileToPostRequest(persistentDataPath + "/" + reportBugFolder);
    }

    #endregion
    #region private methods

    /// <summary>
    /// Builds a line such as "( &lt;local time&gt; | T &lt;tag&gt; | &lt; PRO &lt;profile&gt; &gt;
    /// ! PRI &lt;priority&gt; ! ): text", using "NOT INITIALIZED" when there is no profile or its
    /// name is empty.
    /// </summary>
    private void writeContent(string content, BugReportPriorityEnum bugPriority = BugReportPriorityEnum.DEBUG, BugReportTagsEnum bugTag = BugReportTagsEnum.INFORMATION)
    {
        string profileName = null;
        if (MonoSingleton<ProfileManager>.Instance.CurrentProfile == null || String.IsNullOrEmpty(MonoSingleton<ProfileManager>.Instance.CurrentProfile.ProfileName))
        {
            profileName = "NOT INITIALIZED";
        }
        else
        {
            profileName = MonoSingleton<ProfileManager>.Instance.CurrentProfile.ProfileName;
        }

        DateTime now = DateTime.Now;
        var prefix = "( " + now.ToLocalTime() + " | T " + (bugTag).ToString() + " | < PRO " + profileName + " > ! PRI " + (bugPriority).ToString() + " ! ): ";

        string path = null;

        // GLOBALINFORMATION lines go to the global file; every other tag goes to the current
        // rotating report file.
        if (bugTag == BugReportTagsEnum.GLOBALINFORMATION)
        {
            path = pathToGlobalReportFileName;
        }
        else
        {
            path = getPathToReportFile();
        }

        File.AppendAllText(path, Environment.NewLine + prefix + content);
    }

    private void writeContent(List<string> contents, BugReportPriorityEnum bugPriority = BugReportPriorityEnum.DEBUG, BugReportTagsEnum bugTag = BugReportTagsEnum.INFORMATION)
    {
        for (var i = 0; i < contents.Count; i++)
        {
            writeContent(contents[i], bugPriority, bugTag);
        }
    }

    /// <summary>
    /// FileInfo.Length throws for a missing file, so callers create the file before asking.
    /// </summary>
    private bool OutOfLimitSize(string path)
    {
        FileInfo file = new System.IO.FileInfo(path);
        long size = file.Length;
        return (size >= maxSize);
    }

    /// <summary>
    /// Example: with actualIndex 2, file 2 at 500000 bytes and file 3 present, file 3 is emptied
    /// and made current, and the next pass returns it. With file 3 full and file 1 present, file 1
    /// is emptied and returned. Otherwise the last path checked is returned.
    /// </summary>
    private string getPathToReportFile()
    {
        string path = null;

        for (int i = actualIndex; i < countFiles + 1; i++)
        {
            path = persistentDataPath + "/" + reportBugFolder + "/" + ReportBugFileName + "-" + i + ".txt";
            if (!File.Exists(path))
            {
                File.CreateText(path).Dispose();
            }

            if (!OutOfLimitSize(path))
            {
                actualIndex = i;
                break;
            }
            else
            {
                // The literal 3 matches countFiles; past the last file the rotation wraps to file
                // 1.
                var nextPath = (i < 3) ? persistentDataPath + "/" + reportBugFolder + "/" + ReportBugFileName + "-" + (i + 1) + ".txt"
                                       : persistentDataPath + "/" + reportBugFolder + "/" + ReportBugFileName + "-1.txt";

                if (File.Exists(nextPath))
                {
                    actualIndex = (i < countFiles) ? i + 1 : 1;
                    path = nextPath;

                    File.WriteAllText(nextPath, string.Empty);
                }
            }
        }

        return path;
    }

    /// <summary>
    /// Chooses the lowest-numbered file under the limit; if all are full it keeps the last one, and
    /// the next write then rotates to file 1 through getPathToReportFile.
    /// </summary>
    private void setActualIndexFromFirstFreeFile()
    {
        string path = null;

        for (int i = 1; i < countFiles + 1; i++)
        {
            path = persistentDataPath + "/" + reportBugFolder + "/" + ReportBugFileName + "-" + i + ".txt";
            if (!File.Exists(path))
            {
                File.CreateText(path).Dispose();
            }

            if (!OutOfLimitSize(path))
            {
                actualIndex = i;
                return;
            }
        }

        actualIndex = countFiles;
    }

    // Attachments

    private void AddAttachments(string attachmentsPath)
    {
        zipBugReportsFile(attachmentsPath);

        mail.Attachments.Clear();

        AddAttachment(pathBugReportZipFile);
    }

    private void AddFileToPostRequest(string attachmentsPath)
    {
        zipBugReportsFile(attachmentsPath);

        StartCoroutine(UploadLOGAndShowFAQ());
    }

    /// <summary>
    /// Posts the zip under a new random GUID as logID. The same page is opened with that ID whether
    /// the upload fails or succeeds; a failure is only logged first.
    /// </summary>
    private IEnumerator UploadLOGAndShowFAQ()
    {
        byte[] bytes = System.IO.File.ReadAllBytes(pathBugReportZipFile);

        WWWForm form = new WWWForm();

        var _logID = Guid.NewGuid().ToString();

        form.AddField("logID", _logID); 
        form.AddBinaryData("logDATA", bytes, "log.zip", "application/zip"); 

        //Construct the POST request 
        WWW w = new WWW(postFileURL, form); 
        
        //// Wait for a response 
        yield return w; 

        // Check for errors 
        if (!string.IsNullOrEmpty(w.error))
        {
            Logging.LogBugReportException("Neuploadnuly se soubory na server z duvodu: " + w.error);

            Application.OpenURL(getFileURL + "?logID=" + _logID);
        }
        else
        {
            Application.OpenURL(getFileURL + "?logID=" + _logID);
        }
    }

    /// <summary>
    /// Any earlier zip is deleted, and the new one is built from the whole report folder.
    /// </summary>
    private void zipBugReportsFile(string attachmentsPath)
    {
        List<string> addedFiles = new List<string>();
        if (Directory.Exists(attachmentsPath))
        {
            var files = Directory.GetFiles(attachmentsPath);
            for(int i = 0; i < files.Length; i ++)
            {
                addedFiles.Add(files[i]);
            }
        }
        else
        {
            addedFiles.Add(attachmentsPath);
        }

        if (File.Exists(pathBugReportZipFile))
        {
            File.Delete(pathBugReportZipFile);
        }

        using (ZipFile zip = new ZipFile())
        {
            zip.AddDirectory(persistentDataPath + "/" + reportBugFolder);
            zip.Save(pathBugReportZipFile);
        }
    }

    private void AddAttachment(string attachmentPath)
    {
        try
        {
            Attachment data = new Attachment(attachmentPath);

            mail.Attachments.Add(data);
        }
        catch (Exception exception)
        {
            Logging.LogBugReportException(exception.Message + exception.StackTrace);
        }
    }

    /// <summary>
    /// Disposing each attachment, then the message, releases the handle on the zip so the next call
    /// can delete and rebuild it.
    /// </summary>
    private void disposeAttachements()
    {
        for (int i = 0; i < mail.Attachments.Count; i++)
        {
            mail.Attachments[i].Dispose();
        }
        mail.Dispose();
    }
    #endregion

    public override void OnDestroy()
    {
        base.OnDestroy();

        // Unsubscribing stops the static log event from calling into a destroyed object.
        Application.logMessageReceived -= Application_logMessageReceived;
    }

    #region EVENT LOG HANDLERS

    /// <summary>
    /// Example: "net | timeout" gives "NET" as the tag name; if that parses to a tag, the condition
    /// becomes "timeout". Text without a known tag keeps its prefix and is logged as UNKNOWN.
    /// Newlines become spaces so each entry stays on one line, and errors and exceptions get the
    /// stack trace after "##".
    /// </summary>
    private void Application_logMessageReceived(string condition, string stackTrace, LogType type)
    {
        try
        {
			//get tag, and delete it from content of log
			if(condition.Length > MAX_CONDITION_LENGHT)
			{
				condition = condition.Substring(0, MAX_CONDITION_LENGHT);
			}
			string logTagRegx = "([^|]*)\\|(.*)";
			var logTagMatch = Regex.Match(condition, logTagRegx);
			BugReportTagsEnum tag = BugReportTagsEnum.UNKNOWN;
            if(logTagMatch != null && logTagMatch.Groups != null && logTagMatch.Groups.Count >= 1)
            {
                tag = getTagByName(logTagMatch.Groups[1].Value.Trim().ToUpper());
            }
            if(tag != BugReportTagsEnum.UNKNOWN)
            {
                condition = Regex.Replace(condition, logTagRegx, "$2").Trim();
            }
			
			//log to file with tag priority, log,...
            if (type == LogType.Error)
            {
                writeContent((replaceNewLine(condition) + "##" + replaceNewLine(stackTrace)), BugReportPriorityEnum.ERROR, tag); // Error
            }
            else if (type == LogType.Exception)
            {
                writeContent((replaceNewLine(condition) + "##" + replaceNewLine(stackTrace)), BugReportPriorityEnum.ERROR, tag); // Exception
            }
            else if (type == LogType.Warning)
            {
                writeContent(replaceNewLine(condition), BugReportPriorityEnum.WARNING, tag); // Warning
            }
            else // Log, Assert
            {
                writeContent(replaceNewLine(condition), BugReportPriorityEnum.DEBUG, tag);
            }
        }
        catch (Exception exception)
        {
            Logging.LogBugReport("BugReportManager logReceived: " + exception.Message + exception.StackTrace, LoggingTagsEnum.EXCEPTION, LoggingPriorityEnum.ERROR);
        }
    }

	/// <summary>
	/// The caller upper-cases the name because Enum.Parse is case-sensitive here. Empty or
	/// unmatched names throw and map to UNKNOWN, while a numeric string parses to that underlying
	/// value.
	/// </summary>
	private BugReportTagsEnum getTagByName(string sTag)
	{
		try
		{
			return (BugReportTagsEnum)(Enum.Parse( typeof( BugReportTagsEnum ), sTag ) );
		}
		catch
		{
			return BugReportTagsEnum.UNKNOWN;
		}
	}

    private string replaceNewLine(string toReplace)
    {
        // Each CRLF, lone CR or lone LF becomes a single space.
        return Regex.Replace(toReplace, @"\r\n?|\n", " ");
    }

    #endregion
}
