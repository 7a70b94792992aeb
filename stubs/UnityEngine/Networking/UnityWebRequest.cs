// Stand-in for UnityEngine.Networking: UnityWebRequest does real HTTP (HttpClient) to the address the hosts file gives.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(30) };
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        /// <summary>
        /// Never read. Every request uses the shared client's 30-second timeout, while in Unity a
        /// value in seconds sets the limit and 0 means none.
        /// </summary>
        public int timeout { get; set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone { get; private set; }
        public Result result { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation { webRequest = this };
            // The request runs on a thread-pool task, not inside Unity's player loop. So result,
            // error, responseCode and isDone change off the main thread, whenever the response
            // arrives.
            Task.Run(async () =>
            {
                try
                {
                    Uri target = Hosts.Rewrite(new Uri(url), out string host);
                    HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method), target);
                    req.Headers.Host = host;
                    foreach (KeyValuePair<string, string> h in headers) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    if (uploadHandler != null) req.Content = new ByteArrayContent(uploadHandler.data);
                    using (HttpResponseMessage resp = await client.SendAsync(req))
                    {
                        responseCode = (long)resp.StatusCode;
                        byte[] body = await resp.Content.ReadAsByteArrayAsync();
                        downloadHandler?.Receive(body);
                        if (!resp.IsSuccessStatusCode)
                        {
                            result = Result.ProtocolError;
                            error = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        }
                        else
                        {
                            result = Result.Success;
                        }
                    }
                }
                catch (Exception e)
                {
                    result = Result.ConnectionError;
                    error = e is InvalidOperationException || e is UriFormatException ? "Cannot resolve destination host" : "Cannot connect to destination host";
                    Engine.Print("[http] " + url + ": " + e.Message);
                }
                isDone = true;
                op.progressValue = 1f;
                op.done = true;
            });
            return op;
        }

        /// <summary>
        /// Does nothing: the task keeps running and still sets the result. In Unity, Abort ends the
        /// request and it finishes with an error.
        /// </summary>
        public void Abort() { }
        public void Dispose() { }
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler : IDisposable
    {
        byte[] bytes = new byte[0];

        internal virtual void Receive(byte[] body) => bytes = body;
        public byte[] data => bytes;
        public string text => Encoding.UTF8.GetString(bytes);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D decoded;

        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { }

        /// <summary>The downloaded image; a body that is no image gives null, as Unity does.</summary>
        public Texture2D texture
        {
            get
            {
                if (decoded != null) return decoded;
                Texture2D t = new Texture2D(2, 2);
                if (!t.Decode(data)) return null;
                decoded = t;
                return decoded;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www) => ((DownloadHandlerTexture)www.downloadHandler).texture;
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerTexture(true) };
    }
}
