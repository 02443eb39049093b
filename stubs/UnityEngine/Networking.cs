// Stand-in for the Unity engine (UnityEngine.Networking): UnityWebRequest over HttpClient, finished on the main thread;
// PLAYER_REDEEM_URL points the redeem server's fixed address at the redeem stand-in server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// An HTTP request. SendWebRequest runs it on a background task; the frame loop (after Update) sees the task end,
    /// and only then the request is done and its operation completes, so callbacks and yields resume on the main thread.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };
        static readonly List<UnityWebRequest> s_Running = new List<UnityWebRequest>();

        readonly List<KeyValuePair<string, string>> m_Headers = new List<KeyValuePair<string, string>>();
        CancellationTokenSource m_Cancel;
        Task m_Task;
        UnityWebRequestAsyncOperation m_Operation;
        // written by the task, read after the frame loop saw it end
        long m_ResponseCode;
        string m_Error;
        bool m_NetworkError;
        byte[] m_Body;

        static UnityWebRequest()
        {
            Host.AfterUpdate += FinishEnded;
            Host.Resetting += () =>
            {
                foreach (UnityWebRequest r in s_Running) r.m_Cancel?.Cancel();
                s_Running.Clear();
            };
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public bool isDone => m_Operation != null && m_Operation.isDone;
        public bool isNetworkError => isDone && m_NetworkError;
        public bool isHttpError => isDone && !m_NetworkError && m_ResponseCode >= 400;
        public string error => isDone ? m_Error : null;

        public void SetRequestHeader(string name, string value)
        {
            if (m_Task != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request headers cannot be altered");
            m_Headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            m_Headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Task != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again");
            m_Operation = new UnityWebRequestAsyncOperation(this);
            m_Cancel = new CancellationTokenSource();
            byte[] upload = uploadHandler?.m_Data;
            var headers = m_Headers.ToArray();
            string address = Redirect(url), verb = method ?? "GET";
            CancellationToken token = m_Cancel.Token;
            m_Task = Task.Run(() => Run(address, verb, upload, headers, token));
            s_Running.Add(this);
            return m_Operation;
        }

        /// <summary>PLAYER_REDEEM_URL: requests to the redeem server's fixed address go to this base URL (the redeem stand-in server).</summary>
        static string Redirect(string address)
        {
            const string redeemHost = "https://redeem.example";
            string target = Environment.GetEnvironmentVariable("PLAYER_REDEEM_URL");
            // Unity sends every URL as given, but here, when PLAYER_REDEEM_URL is set, a URL that
            // begins with the fixed host is rebased. The match is case-sensitive. The rest of the
            // URL, its path and query, is kept and put after the variable's value, with trailing
            // slashes trimmed. Other URLs are sent unchanged.
            return !string.IsNullOrEmpty(target) && address.StartsWith(redeemHost, StringComparison.Ordinal) ? target.TrimEnd('/') + address.Substring(redeemHost.Length) : address;
        }

        async Task Run(string address, string verb, byte[] upload, KeyValuePair<string, string>[] headers, CancellationToken token)
        {
            try
            {
                using var request = new HttpRequestMessage(new HttpMethod(verb), new Uri(address, UriKind.Absolute));
                if (upload != null)
                {
                    request.Content = new ByteArrayContent(upload);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/octet-stream");
                }
                foreach (var h in headers)
                {
                    if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        request.Content.Headers.Remove(h.Key);
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                using HttpResponseMessage response = await s_Client.SendAsync(request, token).ConfigureAwait(false);
                m_ResponseCode = (long)response.StatusCode;
                m_Body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                if (m_ResponseCode >= 400)
                    m_Error = "HTTP/" + response.Version.ToString(2) + " " + m_ResponseCode + " " + response.ReasonPhrase;
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                m_NetworkError = true;
                m_Error = "Request aborted";
            }
            catch (Exception e) when (e is UriFormatException || e is ArgumentException || e is NotSupportedException)
            {
                m_NetworkError = true;
                m_Error = "Malformed URL (" + e.Message + ")";
            }
            catch (Exception e)
            {
                Exception inner = e;
                while (inner.InnerException != null) inner = inner.InnerException;
                m_NetworkError = true;
                m_Error = "Cannot connect to destination host (" + inner.Message + ")";
            }
        }

        /// <summary>Main thread, once per frame after Update: requests whose task has ended become done.</summary>
        static void FinishEnded()
        {
            foreach (UnityWebRequest r in s_Running.Where(r => r.m_Task.IsCompleted).ToArray())
            {
                s_Running.Remove(r);
                if (r.m_Body != null && r.downloadHandler != null) r.downloadHandler.m_Data = r.m_Body;
                r.m_Operation.Complete();
            }
        }

        public void Dispose()
        {
            if (m_Task != null && !m_Task.IsCompleted) m_Cancel.Cancel();
            uploadHandler = null;
            downloadHandler = null;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) => webRequest = request;

        public UnityWebRequest webRequest { get; }
    }

    /// <summary>The request body; sent as application/octet-stream unless a Content-Type header is set.</summary>
    public abstract class UploadHandler
    {
        internal byte[] m_Data;
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) => m_Data = data;
    }

    /// <summary>Receives the response body; it is handed over on the main thread when the request is done.</summary>
    public abstract class DownloadHandler
    {
        internal byte[] m_Data;

        public byte[] data => m_Data;
        /// <summary>
        /// This always decodes as UTF-8, whereas Unity takes the encoding from the charset in the
        /// response's Content-Type when one is given.
        /// </summary>
        public string text => m_Data == null ? "" : Encoding.UTF8.GetString(m_Data);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    /// <summary>Keeps the body and decodes it (PNG or JPG) into a Texture2D when first asked.</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_Texture;
        byte[] m_Decoded;

        public Texture2D texture
        {
            get
            {
                if (m_Data == null) return null;
                if (m_Decoded != m_Data)
                {
                    m_Decoded = m_Data;
                    var tex = new Texture2D(2, 2);
                    m_Texture = tex.LoadImage(m_Data) ? tex : null;
                    if (m_Texture == null) Debug.LogError("DownloadHandlerTexture: the data is not an image");
                }
                return m_Texture;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            if (!(www.downloadHandler is DownloadHandlerTexture handler))
                throw new InvalidOperationException("The UnityWebRequest has no DownloadHandlerTexture");
            return handler.texture;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
            => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
    }
}
