// Stand-in for the Unity engine: WWW and WWWForm, real HTTP through HttpClient on a background task; file paths read the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
namespace UnityEngine {
	public class WWWForm {
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();
		readonly string boundary = "----WWWForm" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) {
			files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}
		public Dictionary<string, string> headers {
			get {
				return new Dictionary<string, string> { { "Content-Type", files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + boundary + "\"" } };
			}
		}
		public byte[] data {
			get {
				if (files.Count == 0) {
					StringBuilder sb = new StringBuilder();
					foreach (KeyValuePair<string, string> f in fields) {
						if (sb.Length > 0) sb.Append('&');
						sb.Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
					}
					return Encoding.UTF8.GetBytes(sb.ToString());
				}
				MemoryStream ms = new MemoryStream();
				Action<string> put = s => { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
				foreach (KeyValuePair<string, string> f in fields)
					put("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n" + f.Value + "\r\n");
				foreach (Tuple<string, byte[], string, string> f in files) {
					put("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item3 + "\"\r\nContent-Type: " + f.Item4 + "\r\n\r\n");
					ms.Write(f.Item2, 0, f.Item2.Length);
					put("\r\n");
				}
				put("--" + boundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable {
		static readonly HttpClient s_client;
		volatile bool m_done;
		byte[] m_bytes = new byte[0];
		string m_error;
		Texture2D m_texture;
		AssetBundle m_bundle;

		static WWW() {
			// A self-made TLS certificate is accepted for loopback hosts only.
			ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, errors) => {
				if (errors == SslPolicyErrors.None) return true;
				HttpWebRequest req = sender as HttpWebRequest;
				return req != null && IsLoopback(req.RequestUri);
			};
			HttpClientHandler handler = new HttpClientHandler();
			try { handler.ServerCertificateCustomValidationCallback = (msg, cert, chain, errors) => errors == SslPolicyErrors.None || IsLoopback(msg.RequestUri); }
			catch (NotImplementedException) { }
			s_client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(60) };
		}
		static bool IsLoopback(Uri u) { return u != null && (u.Host == "127.0.0.1" || u.Host == "localhost" || u.Host == "::1" || u.Host == "[::1]"); }

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			this.url = url;
			Uri uri;
			bool isFile = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || (!url.Contains("://") && Path.IsPathRooted(url));
			if (isFile) { ReadFile(url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url); return; }
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { m_error = "<url> malformed"; m_done = true; return; }
			HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
			if (postData != null) req.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (KeyValuePair<string, string> h in headers)
					if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) { if (req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
					else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
			Task.Run(() => Send(req));
		}

		void ReadFile(string path) {
			try { m_bytes = File.ReadAllBytes(path); }
			catch (Exception e) { m_error = "Couldn't open file " + path + ": " + e.Message; }
			m_done = true;
		}

		async Task Send(HttpRequestMessage req) {
			try {
				using (HttpResponseMessage resp = await s_client.SendAsync(req).ConfigureAwait(false)) {
					m_bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!resp.IsSuccessStatusCode) m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			} catch (Exception e) {
				Exception inner = e;
				while (inner.InnerException != null) inner = inner.InnerException;
				m_error = inner.Message;
			}
			m_done = true;
		}

		/// <summary>
		/// Version and crc are ignored and nothing is cached, so every call downloads again, unlike
		/// Unity, which reuses a cached copy of that version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		/// <summary>
		/// The encoding argument is ignored and UTF-8 is always used, where Unity encodes with the
		/// given one.
		/// </summary>
		public static string EscapeURL(string s, Encoding e) { return s == null ? null : WebUtility.UrlEncode(s); }

		public string url { get; private set; }
		public bool isDone { get { return m_done; } }
		/// <summary>
		/// Stays at 0.5 until the request ends, then jumps to 1; Unity reports the actual download
		/// fraction.
		/// </summary>
		public float progress { get { return m_done ? 1f : 0.5f; } }
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
		public string text { get { return m_done ? Encoding.UTF8.GetString(m_bytes) : ""; } }
		public Texture2D texture {
			get {
				if (m_texture == null && m_done) { m_texture = new Texture2D(2, 2); m_texture.LoadImage(m_bytes); }
				return m_texture;
			}
		}
		public AssetBundle assetBundle { get { if (m_bundle == null && m_done && m_error == null) m_bundle = AssetBundle.LoadFromMemory(m_bytes); return m_bundle; } }
		public override bool keepWaiting { get { return !m_done; } }
		/// <summary>
		/// Does nothing, so a running request still finishes; Unity aborts it and frees its
		/// resources.
		/// </summary>
		public void Dispose() { }
	}
}
