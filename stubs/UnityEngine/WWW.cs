// Stand-in for the Unity engine's WWW: real HTTP through System.Net.Http, started at construction.
// GET without body, POST of bytes (form content type). assetBundle reads the response as a zip
// (see AssetBundle.cs). LoadFromCacheOrDownload keeps a copy in Caching's folder.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(100) };
		readonly string m_Url;
		internal Task m_Task;
		volatile bool m_Done;
		byte[] m_Bytes;
		string m_Error;
		AssetBundle m_Bundle;
		string m_CacheFile;
		long m_Expected = -1, m_Received;

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, byte[] postData)
		{
			m_Url = url;
			Start(postData);
		}
		WWW(string url, string cacheFile)
		{
			m_Url = url;
			m_CacheFile = cacheFile;
			if (File.Exists(cacheFile)) { m_Bytes = File.ReadAllBytes(cacheFile); m_Done = true; return; }
			Start(null);
		}

		void Start(byte[] postData)
		{
			lock (Engine.pendingWww) Engine.pendingWww.Add(this);
			m_Task = Task.Run(async () =>
			{
				try
				{
					var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, m_Url);
					if (postData != null)
					{
						req.Content = new ByteArrayContent(postData);
						req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					}
					using (var resp = await s_Client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead))
					{
						m_Expected = resp.Content.Headers.ContentLength ?? -1;
						var ms = new MemoryStream();
						using (var s = await resp.Content.ReadAsStreamAsync())
						{
							var buf = new byte[16384]; int n;
							while ((n = await s.ReadAsync(buf, 0, buf.Length)) > 0) { ms.Write(buf, 0, n); m_Received += n; }
						}
						m_Bytes = ms.ToArray();
						if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
						else if (m_CacheFile != null)
						{
							Directory.CreateDirectory(Path.GetDirectoryName(m_CacheFile));
							File.WriteAllBytes(m_CacheFile, m_Bytes);
						}
					}
				}
				catch (Exception e)
				{
					m_Error = e is TaskCanceledException ? "Request timeout" : (e.InnerException ?? e).Message;
					if (string.IsNullOrEmpty(m_Error)) m_Error = "Cannot connect to destination host";
					m_Bytes = m_Bytes ?? new byte[0];
				}
				finally
				{
					m_Done = true;
					lock (Engine.pendingWww) Engine.pendingWww.Remove(this);
				}
			});
		}

		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
		{
			var key = Uri.EscapeDataString(url) + "_" + hash;
			return new WWW(url, Path.Combine(Caching.CacheFolder, key));
		}

		public bool isDone => m_Done;
		public override bool keepWaiting => !m_Done;
		public float progress => m_Done ? 1f : m_Expected > 0 ? Math.Min(0.99f, (float)m_Received / m_Expected) : 0f;
		public string error => m_Done ? m_Error : null;
		public byte[] bytes => m_Done ? (m_Bytes ?? new byte[0]) : new byte[0];
		public string text
		{
			get
			{
				var b = bytes;
				int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, start, b.Length - start);
			}
		}
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_Done || m_Error != null) return null;
				if (m_Bundle == null && (m_Bundle = AssetBundle.LoadFromMemory(m_Bytes)) != null)
					m_Bundle.name = Uri.TryCreate(m_Url, UriKind.Absolute, out var u) ? Path.GetFileName(u.AbsolutePath) : Path.GetFileName(m_Url);
				return m_Bundle;
			}
		}
		/// <summary>
		/// Does nothing here, so the request still runs to its end, unlike Unity, where Dispose
		/// aborts the download and frees its data.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s)
		{
			if (s == null) return null;
			var sb = new StringBuilder();
			foreach (var b in Encoding.UTF8.GetBytes(s))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
