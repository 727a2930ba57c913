// Stand-in of the Unity engine: WWW, a real HTTP request (GET, or POST of a WWWForm)
// through .NET's HttpClient. The default handler honours http_proxy.

using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        // One client for every request, as HttpClient wants
        private static readonly HttpClient s_client = new HttpClient();

        // Never disposed: it has no timer nor wait handle, so the GC is enough
        private readonly CancellationTokenSource m_cancel = new CancellationTokenSource();

        // Written by the request's task before m_isDone is set; read only once m_isDone is true
        private volatile bool m_isDone;
        private string m_error;
        private byte[] m_bytes;
        private string m_text;

        public WWW(string pUrl)
        {
            Start(pUrl, null);
        }

        public WWW(string pUrl, WWWForm pForm)
        {
            Start(pUrl, pForm);
        }

        // The request has finished, well or badly
        public bool isDone
        {
            get { return m_isDone; }
        }

        // Null while running and on success; "STATUS REASON" on an HTTP error; else the failure's message
        public string error
        {
            get { return m_isDone ? m_error : null; }
        }

        // The body, empty while running
        public byte[] bytes
        {
            get { return (m_isDone && m_bytes != null) ? m_bytes : Array.Empty<byte>(); }
        }

        // The body as UTF-8, empty while running
        public string text
        {
            get
            {
                if (!m_isDone)
                {
                    return string.Empty;
                }
                if (m_text == null)
                {
                    m_text = Encoding.UTF8.GetString(bytes);
                }
                return m_text;
            }
        }

        // A new texture made from the body
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        // Stops the request if it still runs
        public void Dispose()
        {
            if (!m_isDone)
            {
                m_cancel.Cancel();
            }
        }

        // Starts the request now, off the caller's thread; the game polls isDone frame after frame
        private void Start(string pUrl, WWWForm pForm)
        {
            // A copy: later changes to the form do not touch this request
            List<KeyValuePair<string, string>> fields = pForm == null ? null : new List<KeyValuePair<string, string>>(pForm.Fields);
            Task.Run(() => FetchAsync(pUrl, fields));
        }

        private async Task FetchAsync(string pUrl, List<KeyValuePair<string, string>> pFields)
        {
            string error = null;
            byte[] body = null;
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(pFields == null ? HttpMethod.Get : HttpMethod.Post, pUrl))
                {
                    if (pFields != null)
                    {
                        request.Content = new FormUrlEncodedContent(pFields);
                    }
                    using (HttpResponseMessage response = await s_client.SendAsync(request, m_cancel.Token).ConfigureAwait(false))
                    {
                        body = await response.Content.ReadAsByteArrayAsync(m_cancel.Token).ConfigureAwait(false);
                        if (!response.IsSuccessStatusCode)
                        {
                            error = ((int)response.StatusCode + " " + response.ReasonPhrase).TrimEnd();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            m_error = error;
            m_bytes = body;
            m_isDone = true;
        }
    }
}
