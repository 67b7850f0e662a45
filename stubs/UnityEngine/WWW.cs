// Stand-in for Unity's WWW and WWWForm: real HTTP posts of url-encoded forms; UNITY_BANK_API_BASE points the bank's host elsewhere.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Stub web request: WWW starts its POST on a thread-pool task when it is built, so text and
    /// error are written off the main thread, and the volatile done flag, set after them, marks
    /// when they may be read. Unity advances its requests in its own player loop.
    /// </summary>
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public byte[] data
        {
            get
            {
                var body = new StringBuilder();
                foreach (var pair in fields)
                {
                    body.Append(body.Length > 0 ? "&" : "").Append(WebUtility.UrlEncode(pair.Key)).Append('=').Append(WebUtility.UrlEncode(pair.Value));
                }
                return Encoding.UTF8.GetBytes(body.ToString());
            }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    public class WWW : CustomYieldInstruction
    {
        private const string BankHost = "bank.example";
        private static readonly HttpClient client = new HttpClient();
        private volatile bool done;

        public string url { get; }
        public string text { get; private set; } = string.Empty;
        public string error { get; private set; }
        public bool isDone => done;
        public override bool keepWaiting => !done;

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Task.Run(() => Send(Redirect(url), form));
        }

        // Swaps scheme, host and port of a bank URL for UNITY_BANK_API_BASE when that is set.
        internal static string Redirect(string url)
        {
            string baseUrl = Environment.GetEnvironmentVariable("UNITY_BANK_API_BASE");
            if (string.IsNullOrEmpty(baseUrl) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || uri.Host != BankHost)
            {
                return url;
            }
            Uri target = new Uri(baseUrl);
            return new UriBuilder(uri) { Scheme = target.Scheme, Host = target.Host, Port = target.Port }.Uri.ToString();
        }

        private async Task Send(string target, WWWForm form)
        {
            try
            {
                var content = new ByteArrayContent(form.data);
                content.Headers.TryAddWithoutValidation("Content-Type", form.headers["Content-Type"]);
                using (HttpResponseMessage response = await client.PostAsync(target, content))
                {
                    text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.InnerException?.Message ?? e.Message;
            }
            done = true;
        }
    }
}
