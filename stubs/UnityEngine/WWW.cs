// Stand-in for Unity's UnityEngine.WWW: a real HTTP request (GET, or POST with a body) through System.Net.Http, or a
// file:// read, run in the background; a coroutine yielding it resumes when isDone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient s_client = new HttpClient();
        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        volatile bool m_done;
        Texture2D m_texture;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                    else await Send(postData, headers);
                }
                catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
                m_done = true;
            });
        }

        async System.Threading.Tasks.Task Send(byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) request.Content = new ByteArrayContent(postData);
            foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
                if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            using HttpResponseMessage response = await s_client.SendAsync(request, m_cancel.Token);
            var found = new Dictionary<string, string>
            {
                ["STATUS"] = $"HTTP/{response.Version.Major}.{response.Version.Minor} {(int)response.StatusCode} {response.ReasonPhrase}"
            };
            foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers.Concat(response.Content.Headers))
                found[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
            responseHeaders = found;
            bytes = await response.Content.ReadAsByteArrayAsync(m_cancel.Token);
            if (!response.IsSuccessStatusCode) error = $"{(int)response.StatusCode} {response.ReasonPhrase}";
        }

        public string url { get; }
        public bool isDone => m_done;
        /// <summary>
        /// Unlike Unity's WWW, which reports the fraction downloaded so far, this stub gives only 0
        /// until the request finishes (success or failure) and 1 after it.
        /// </summary>
        public float progress => m_done ? 1f : 0f;

        /// <summary>Null on success; "&lt;code&gt; &lt;reason&gt;" for an HTTP error status; the failure's message otherwise.</summary>
        public string error { get; private set; }

        public byte[] bytes { get; private set; } = new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);

        /// <summary>Response headers with upper-case names, plus "STATUS" (the status line).</summary>
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

        /// <summary>Images are not decoded here: a blank placeholder texture.</summary>
        public Texture2D texture => m_texture ??= Texture2D.Placeholder(url);

        public void Dispose() => m_cancel.Cancel();

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }
}
