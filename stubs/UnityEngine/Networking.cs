// Stand-in for the Unity engine's web requests (UnityWebRequest, DownloadHandler(Texture), WWWForm),
// written for this machine: real HTTP through HttpClient (which takes the standard proxy setting).
// isHttpError is a status of 400 and up, isNetworkError a transport failure.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
        internal readonly List<(string name, byte[] data, string fileName)> m_files = new List<(string, byte[], string)>();

        public void AddField(string __name, string __value) { m_fields.Add(new KeyValuePair<string, string>(__name, __value)); }
        public void AddField(string __name, int __value) { AddField(__name, __value.ToString()); }
        public void AddBinaryData(string __name, byte[] __data, string __fileName) { m_files.Add((__name, __data, __fileName)); }

        internal HttpContent ToContent()
        {
            if (m_files.Count == 0) return new FormUrlEncodedContent(m_fields);
            var _multi = new MultipartFormDataContent();
            // Part names quoted as multipart forms write them (HttpClient would leave them bare).
            foreach (var _f in m_fields) _multi.Add(new StringContent(_f.Value), "\"" + _f.Key + "\"");
            foreach (var _f in m_files) _multi.Add(new ByteArrayContent(_f.data), "\"" + _f.name + "\"", _f.fileName);
            return _multi;
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_data = new byte[0];
        public string text { get { return System.Text.Encoding.UTF8.GetString(m_data); } }
        internal virtual void Received(byte[] __data) { m_data = __data; }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D m_texture;
        public DownloadHandlerTexture(bool __readable) { }

        public Texture2D texture
        {
            get
            {
                if (m_texture == null)
                {
                    m_texture = new Texture2D(2, 2);
                    m_texture.LoadImage(m_data);
                }
                return m_texture;
            }
        }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task m_task;
        public override bool isDone { get { return m_task.IsCompleted; } }
    }

    public class UnityWebRequest
    {
        private static readonly HttpClient m_client = new HttpClient();
        private readonly string m_url;
        private WWWForm m_form;
        private int m_status;
        private bool m_networkError;

        public UnityWebRequest(string __url) { m_url = __url; }

        public static UnityWebRequest Get(string __url) { return new UnityWebRequest(__url) { downloadHandler = new DownloadHandler() }; }
        public static UnityWebRequest Post(string __url, WWWForm __form) { return new UnityWebRequest(__url) { m_form = __form, downloadHandler = new DownloadHandler() }; }

        public DownloadHandler downloadHandler { get; set; }
        public bool isHttpError { get { return m_status >= 400; } }
        public bool isNetworkError { get { return m_networkError; } }
        public long responseCode { get { return m_status; } }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            return new UnityWebRequestAsyncOperation { m_task = Task.Run(Send) };
        }

        private async Task Send()
        {
            try
            {
                var _message = new HttpRequestMessage(m_form == null ? HttpMethod.Get : HttpMethod.Post, m_url);
                if (m_form != null) _message.Content = m_form.ToContent();
                using var _response = await m_client.SendAsync(_message);
                var _data = await _response.Content.ReadAsByteArrayAsync();
                downloadHandler?.Received(_data);
                m_status = (int)_response.StatusCode;
            }
            catch (Exception)
            {
                m_networkError = true;
            }
        }
    }
}
