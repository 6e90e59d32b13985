// Stand-in for the Unity engine: WWW, WWWForm, WWWTranscoder (over UnityWebRequest).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.Networking;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        UnityWebRequest m_Request;
        AssetBundle m_CachedBundle;
        bool m_FromCache;
        readonly string m_Url;
        Texture2D m_Texture;

        public WWW(string url)
        {
            m_Url = url;
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }
        public WWW(string url, WWWForm form)
        {
            m_Url = url;
            m_Request = UnityWebRequest.Post(url, form);
            m_Request.chunkedTransfer = false;
            m_Request.SendWebRequest();
        }
        public WWW(string url, byte[] postData)
        {
            m_Url = url;
            m_Request = new UnityWebRequest(url, postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST);
            if (postData != null)
            {
                UploadHandlerRaw up = new UploadHandlerRaw(postData);
                up.contentType = "application/x-www-form-urlencoded";
                m_Request.uploadHandler = up;
            }
            m_Request.downloadHandler = new DownloadHandlerBuffer();
            m_Request.SendWebRequest();
        }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url;
            m_Request = new UnityWebRequest(url, postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST);
            UploadHandlerRaw up = postData != null ? new UploadHandlerRaw(postData) : null;
            if (up != null) { up.contentType = "application/x-www-form-urlencoded"; m_Request.uploadHandler = up; }
            if (headers != null)
                foreach (var kv in headers)
                {
                    if (up != null && string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) up.contentType = kv.Value;
                    else m_Request.SetRequestHeader(kv.Key, kv.Value);
                }
            m_Request.downloadHandler = new DownloadHandlerBuffer();
            m_Request.SendWebRequest();
        }
        WWW(string url, Hash128 hash, uint crc)
        {
            m_Url = url;
            string cached = Caching.CachedFile(url, hash);
            if (cached != null)
            {
                m_FromCache = true;
                m_CachedBundle = AssetBundle.LoadFromFile(cached);
                return;
            }
            m_Request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(url, hash, crc), null);
            m_Request.SendWebRequest();
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0u); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url, new Hash128(0, 0, 0, (uint)version), crc); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return LoadFromCacheOrDownload(url, hash, 0u); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) { return new WWW(url, hash, crc); }
        public static WWW LoadFromCacheOrDownload(string url, CachedAssetBundle cachedBundle, uint crc) { return new WWW(url, cachedBundle.hash, crc); }

        public override bool keepWaiting { get { return !isDone; } }
        public bool isDone { get { return m_FromCache || m_Request.isDone; } }
        public float progress { get { return isDone ? 1f : Math.Max(0f, m_Request.downloadProgress); } }
        public float uploadProgress { get { return isDone ? 1f : Math.Max(0f, m_Request.uploadProgress); } }
        public int bytesDownloaded { get { return m_FromCache ? 0 : (int)m_Request.downloadedBytes; } }
        public string url { get { return m_Url; } }
        public ThreadPriority threadPriority { get; set; }
        public bool keepAlive { get; set; }

        public string error
        {
            get
            {
                if (m_FromCache || !m_Request.isDone) return null;
                if (m_Request.isNetworkError) return m_Request.error;
                if (m_Request.responseCode >= 400)
                {
                    string reason = m_Request.error ?? "";
                    int sp = reason.IndexOf(' ');
                    return sp >= 0 ? reason.Substring(sp + 1) : reason;
                }
                return null;
            }
        }

        bool WaitNotDone()
        {
            if (isDone) return false;
            Debug.LogError("You are trying to load data from a www stream which has not completed the download yet.\nYou need to yield the download or wait until isDone returns true.");
            return true;
        }

        public byte[] bytes
        {
            get
            {
                if (WaitNotDone() || m_FromCache) return new byte[0];
                DownloadHandler dh = m_Request.downloadHandler;
                if (dh == null || dh is DownloadHandlerAssetBundle) return new byte[0];
                return dh.data ?? new byte[0];
            }
        }
        public int size { get { return bytes.Length; } }
        public string text
        {
            get
            {
                if (WaitNotDone() || m_FromCache) return "";
                DownloadHandler dh = m_Request.downloadHandler;
                if (dh == null || dh is DownloadHandlerAssetBundle) return "";
                return dh.text ?? "";
            }
        }
        public Texture2D texture { get { return CreateTextureFromDownloadedData(false); } }
        public Texture2D textureNonReadable { get { return CreateTextureFromDownloadedData(true); } }
        Texture2D CreateTextureFromDownloadedData(bool markNonReadable)
        {
            if (WaitNotDone()) return new Texture2D(2, 2);
            // This stub keeps the first decoded texture in m_Texture and returns it on every later
            // call, so texture and textureNonReadable share one object and markNonReadable only
            // counts on the first call. Unity's WWW allocates a new Texture2D on each access.
            if (m_Texture == null)
            {
                m_Texture = new Texture2D(2, 2);
                m_Texture.LoadImage(bytes, markNonReadable);
            }
            return m_Texture;
        }
        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (WaitNotDone()) return;
            if (texture == null) throw new ArgumentNullException("texture");
            texture.LoadImage(bytes);
        }
        public AssetBundle assetBundle
        {
            get
            {
                if (m_FromCache) return m_CachedBundle;
                if (WaitNotDone()) return null;
                DownloadHandlerAssetBundle dab = m_Request.downloadHandler as DownloadHandlerAssetBundle;
                if (dab != null) return dab.assetBundle;
                byte[] data = bytes;
                return AssetBundle.LoadFromMemory(data);
            }
        }
        /// <summary>
        /// This stub never decodes the download. Every GetAudioClip overload returns a fresh clip
        /// of 44100 samples, one channel, 44100 Hz, named after the URL's file name, and the
        /// threeD, stream and audioType arguments are ignored. Unity builds the clip from the
        /// downloaded audio data.
        /// </summary>
        public AudioClip GetAudioClip() { return AudioClip.Create(Path.GetFileNameWithoutExtension(m_Url ?? "clip"), 44100, 1, 44100, false); }
        public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(); }
        public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(); }
        public AudioClip GetAudioClip(bool threeD, bool stream, int audioType) { return GetAudioClip(); }
        public AudioClip GetAudioClipCompressed() { return GetAudioClip(); }

        public Dictionary<string, string> responseHeaders
        {
            get
            {
                Dictionary<string, string> res = new Dictionary<string, string>();
                if (m_FromCache || !m_Request.isDone) return res;
                Dictionary<string, string> h = m_Request.GetResponseHeaders();
                if (h != null) foreach (var kv in h) res[kv.Key.ToUpperInvariant()] = kv.Value;
                if (m_Request.responseCode > 0) res["STATUS"] = "HTTP/1.1 " + m_Request.responseCode + " " + ((System.Net.HttpStatusCode)m_Request.responseCode);
                return res;
            }
        }

        public void Dispose()
        {
            if (m_Request != null) { m_Request.Dispose(); }
        }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e) { return UnityWebRequest.EscapeURL(s, e); }
        public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
        public static string UnEscapeURL(string s, Encoding e) { return UnityWebRequest.UnEscapeURL(s, e); }
    }

    public class WWWForm
    {
        readonly List<byte[]> m_FormData = new List<byte[]>();
        readonly List<string> m_FieldNames = new List<string>();
        readonly List<string> m_FileNames = new List<string>();
        readonly List<string> m_Types = new List<string>();
        readonly byte[] m_Boundary;
        bool m_ContainsFiles;

        public WWWForm()
        {
            m_Boundary = Encoding.ASCII.GetBytes("standin" + Guid.NewGuid().ToString("N").Substring(0, 22));
        }

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e)
        {
            m_FieldNames.Add(fieldName);
            m_FileNames.Add(null);
            m_FormData.Add(e.GetBytes(value ?? ""));
            m_Types.Add("text/plain; charset=\"" + e.WebName + "\"");
        }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_ContainsFiles = true;
            bool isPng = contents != null && contents.Length > 8 && contents[0] == 0x89 && contents[1] == 0x50;
            if (fileName == null) fileName = fieldName + (isPng ? ".png" : ".dat");
            if (mimeType == null) mimeType = isPng ? "image/png" : "application/octet-stream";
            m_FieldNames.Add(fieldName);
            m_FileNames.Add(fileName);
            m_FormData.Add(contents ?? new byte[0]);
            m_Types.Add(mimeType);
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                if (m_ContainsFiles) h["Content-Type"] = "multipart/form-data; boundary=\"" + Encoding.UTF8.GetString(m_Boundary) + "\"";
                else h["Content-Type"] = "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    if (m_ContainsFiles)
                    {
                        byte[] dDash = Encoding.ASCII.GetBytes("--");
                        byte[] crlf = Encoding.ASCII.GetBytes("\r\n");
                        for (int i = 0; i < m_FormData.Count; i++)
                        {
                            ms.Write(crlf, 0, 2);
                            ms.Write(dDash, 0, 2);
                            ms.Write(m_Boundary, 0, m_Boundary.Length);
                            ms.Write(crlf, 0, 2);
                            StringBuilder sb = new StringBuilder();
                            sb.Append("Content-Type: ").Append(m_Types[i]).Append("\r\n");
                            sb.Append("Content-disposition: form-data; name=\"").Append(m_FieldNames[i]).Append('"');
                            if (m_FileNames[i] != null) sb.Append("; filename=\"").Append(m_FileNames[i]).Append('"');
                            sb.Append("\r\n\r\n");
                            byte[] head = Encoding.UTF8.GetBytes(sb.ToString());
                            ms.Write(head, 0, head.Length);
                            ms.Write(m_FormData[i], 0, m_FormData[i].Length);
                        }
                        ms.Write(crlf, 0, 2);
                        ms.Write(dDash, 0, 2);
                        ms.Write(m_Boundary, 0, m_Boundary.Length);
                        ms.Write(dDash, 0, 2);
                        ms.Write(crlf, 0, 2);
                    }
                    else
                    {
                        for (int i = 0; i < m_FormData.Count; i++)
                        {
                            if (i > 0) ms.WriteByte((byte)'&');
                            byte[] k = Encoding.UTF8.GetBytes(WWWTranscoder.DataEncode(m_FieldNames[i]));
                            byte[] v = Encoding.UTF8.GetBytes(WWWTranscoder.DataEncode(Encoding.UTF8.GetString(m_FormData[i])));
                            ms.Write(k, 0, k.Length);
                            ms.WriteByte((byte)'=');
                            ms.Write(v, 0, v.Length);
                        }
                    }
                    return ms.ToArray();
                }
            }
        }
    }

    public static class WWWTranscoder
    {
        public static string URLEncode(string toEncode) { return URLEncode(toEncode, Encoding.UTF8); }
        public static string URLEncode(string toEncode, Encoding e)
        {
            if (toEncode == null) return null;
            byte[] bytes = e.GetBytes(toEncode);
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
        public static string DataEncode(string toEncode) { return URLEncode(toEncode); }
        public static string DataEncode(string toEncode, Encoding e) { return URLEncode(toEncode, e); }
        public static string URLDecode(string toEncode) { return URLDecode(toEncode, Encoding.UTF8); }
        public static string URLDecode(string toEncode, Encoding e)
        {
            if (toEncode == null) return null;
            List<byte> bytes = new List<byte>();
            byte[] src = Encoding.UTF8.GetBytes(toEncode);
            for (int i = 0; i < src.Length; i++)
            {
                byte b = src[i];
                if (b == '+') bytes.Add((byte)' ');
                else if (b == '%' && i + 2 < src.Length && IsHex(src[i + 1]) && IsHex(src[i + 2]))
                {
                    bytes.Add(Convert.ToByte(((char)src[i + 1]).ToString() + (char)src[i + 2], 16));
                    i += 2;
                }
                else bytes.Add(b);
            }
            return e.GetString(bytes.ToArray());
        }
        public static string DataDecode(string toDecode) { return URLDecode(toDecode); }
        static bool IsHex(byte b) { return (b >= '0' && b <= '9') || (b >= 'a' && b <= 'f') || (b >= 'A' && b <= 'F'); }
        public static bool SevenBitClean(string s)
        {
            foreach (char c in s) if (c < 32 || c > 126) return false;
            return true;
        }
    }
}
