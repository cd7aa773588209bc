// Stand-in for the Unity engine (not Unity's code): WWW and WWWForm. A request is a real POST of the form as multipart/form-data, sent with HttpClient off the frame.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
        internal readonly Dictionary<string, (byte[] data, string fileName, string mimeType)> Files = new Dictionary<string, (byte[], string, string)>();

        public void AddField(string fieldName, string value) { Fields[fieldName] = value; }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { Files[fieldName] = (contents, fileName, mimeType); }
    }

    /// <summary>Waits (as a yield instruction) until the response or the failure has come; error is null on a success status.</summary>
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient Client = new HttpClient();

        readonly Task<string> _request;

        public WWW(string url, WWWForm form) { _request = Post(url, form); }

        static async Task<string> Post(string url, WWWForm form)
        {
            try
            {
                using (var content = new MultipartFormDataContent())
                {
                    foreach (KeyValuePair<string, string> field in form.Fields) content.Add(new StringContent(field.Value), field.Key);
                    foreach (var file in form.Files)
                    {
                        var part = new ByteArrayContent(file.Value.data);
                        part.Headers.ContentType = MediaTypeHeaderValue.Parse(file.Value.mimeType);
                        content.Add(part, file.Key, file.Value.fileName);
                    }
                    using (HttpResponseMessage response = await Client.PostAsync(url, content).ConfigureAwait(false))
                        return response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        public string error { get { return _request.IsCompleted ? _request.Result : null; } }
        public override bool keepWaiting { get { return !_request.IsCompleted; } }

        /// <summary>The string made safe for a URL, spaces as '+'.</summary>
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }
}
