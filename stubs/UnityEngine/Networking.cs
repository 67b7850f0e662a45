// Stand-in for Unity's UnityWebRequest, UnityWebRequestTexture and download handlers: real HTTP, or a file read for a
// file: URL, on a background task; the yielded operation is done when it ends. Images are decoded by StbImageSharp.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D decoded;

        public Texture2D texture
        {
            get { return decoded ?? (decoded = Texture2D.Decode(data)); }
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            return ((DownloadHandlerTexture)www.downloadHandler).texture;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
        }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly string url;
        readonly string method;
        HttpContent upload;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        internal UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Post(string uri, WWWForm form)
        {
            ByteArrayContent body = new ByteArrayContent(form.data);
            body.Headers.TryAddWithoutValidation("Content-Type", form.headers["Content-Type"]);
            return new UnityWebRequest(uri, "POST") { upload = body };
        }

        /// <summary>
        /// Sending the same request twice starts a second fetch here, whereas Unity throws
        /// InvalidOperationException when a request is sent again.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                await Fetch();
                op.isDone = true;
            });
            return op;
        }

        async Task Fetch()
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    downloadHandler.data = File.ReadAllBytes(uri.LocalPath);
                    return;
                }
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), uri) { Content = upload })
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                    if ((int)response.StatusCode >= 400)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }

        public void Dispose()
        {
            upload?.Dispose();
        }
    }
}
