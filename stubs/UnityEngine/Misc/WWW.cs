// Stand-in for the Unity engine (not Unity's code): WWW and WWWForm. There is no network here: a request finishes at once and reports that it was not sent.
using System.Collections.Generic;
using System.Net;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
        internal readonly Dictionary<string, (byte[] data, string fileName, string mimeType)> Files = new Dictionary<string, (byte[], string, string)>();

        public void AddField(string fieldName, string value) { Fields[fieldName] = value; }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { Files[fieldName] = (contents, fileName, mimeType); }
    }

    public class WWW : CustomYieldInstruction
    {
        internal readonly string Url;
        internal readonly WWWForm Form;

        public WWW(string url, WWWForm form)
        {
            Url = url;
            Form = form;
        }

        public string error { get { return "No network in this Unity stand-in: the request to " + Url + " was not sent."; } }
        public override bool keepWaiting { get { return false; } }

        /// <summary>The string made safe for a URL, spaces as '+'.</summary>
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }
}
