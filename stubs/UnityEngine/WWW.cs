// Stand-in of UnityEngine.WWW and WWWForm (engine stand-in, see README): real HTTP GET and POST with
// HttpClient, yieldable in coroutines.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data { get { return new FormUrlEncodedContent(fields).ReadAsByteArrayAsync().Result; } }
    }

    public class WWW : IDisposable
    {
        // Each request on a connection of its own: a connection kept from an earlier request fails a POST when its server has restarted.
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30), DefaultRequestHeaders = { ConnectionClose = true } };
        readonly Task task;
        byte[] result = new byte[0];
        string failure;

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = Run(() => form == null ? client.GetAsync(url) : client.PostAsync(url, new FormUrlEncodedContent(form.fields)));
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) request.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (var h in headers)
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null) request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            task = Run(() => client.SendAsync(request));
        }

        async Task Run(Func<Task<HttpResponseMessage>> send)
        {
            try
            {
                var response = await send().ConfigureAwait(false);
                result = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var h in response.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                foreach (var h in response.Content.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                responseHeaders = headers;
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                failure = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        /// <summary>
        /// Progress here is only 0 before the request ends and 1 after it; Unity's WWW reports
        /// fractional download progress in between.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? failure : null; } }
        public byte[] bytes { get { return isDone ? result : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }


        /// <summary>
        /// Dispose does nothing in this stub, so a running request goes on to its end; Unity's WWW
        /// aborts the download and frees it.
        /// </summary>
        public void Dispose() { }
    }
}
