// Stand-in for the Unity engine's UnityWebRequest and its handlers (UnityEngine.Networking), written
// for this project: a real HTTP request through System.Net.Http on a background task.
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
    /// Unity's request also reports failures through its error and result properties. This stub has
    /// neither, so a failed send shows only as responseCode 0.
    /// </summary>
    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        UnityWebRequestAsyncOperation operation;

        public string url { get; set; }
        public string method { get; set; } = "GET";
        /// <summary>Seconds; 0 means no limit.</summary>
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        /// <summary>The HTTP status, or 0 when nothing answered.</summary>
        public long responseCode { get; private set; }

        public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;

        public string GetResponseHeader(string name)
        {
            lock (responseHeaders) return responseHeaders.TryGetValue(name, out var v) ? v : null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; a request can be sent once");
            operation = new UnityWebRequestAsyncOperation();
            Task.Run(Send);
            return operation;
        }

        async Task Send()
        {
            var cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            try
            {
                var msg = new HttpRequestMessage(new HttpMethod(method), url);
                string contentType = uploadHandler?.contentType;
                if (requestHeaders.TryGetValue("Content-Type", out var ct)) contentType = ct;
                if (uploadHandler != null)
                {
                    msg.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                    if (contentType != null) msg.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                foreach (var h in requestHeaders)
                    if (!h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) msg.Headers.TryAddWithoutValidation(h.Key, h.Value);

                using (var response = await client.SendAsync(msg, cancel.Token).ConfigureAwait(false))
                {
                    var body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var h in response.Headers.Concat(response.Content.Headers)) headers[h.Key] = string.Join(", ", h.Value);
                    lock (responseHeaders) responseHeaders = headers;
                    downloadHandler?.Receive(body);
                    responseCode = (long)response.StatusCode;
                }
            }
            catch (Exception)
            {
                // Nothing answered (no connection, timeout...): responseCode stays 0.
                responseCode = 0;
            }
            finally
            {
                cancel.Dispose();
                operation.isDone = true;
            }
        }
    }

    /// <summary>A coroutine that yields it waits until the request is done.</summary>
    public class UnityWebRequestAsyncOperation : YieldInstruction
    {
        volatile bool done;
        internal UnityWebRequestAsyncOperation() { }
        internal bool isDone { get => done; set => done = value; }
    }

    public abstract class UploadHandler
    {
        internal byte[] data;
        internal UploadHandler() { }
        public string contentType { get; set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; contentType = "application/octet-stream"; }
    }

    public abstract class DownloadHandler
    {
        volatile byte[] received;
        internal DownloadHandler() { }
        public byte[] data => received;
        public string text => received == null ? "" : Encoding.UTF8.GetString(received);
        internal void Receive(byte[] bytes) => received = bytes;
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer() { }
    }
}
