// Stand-in for UnityEngine (Unity 4.6 API): WWW, real HTTP(S) through HttpClient and file:// reads, polled for isDone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_http = new HttpClient();
		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		volatile bool m_done;
		byte[] m_bytes = new byte[0];
		string m_error;
		readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();

		static int s_pending;

		public WWW(string url)
		{
			this.url = url;
			Interlocked.Increment(ref s_pending);
			Task.Run(() => Fetch(url));
		}

		// While a request is on its way, a frame lasts its length in real time too (as on a device), so an
		// answer comes in the frames a device would see it in, not after a timeout counted in frames alone.
		internal static void WaitWhilePending(float seconds)
		{
			var end = DateTime.UtcNow.AddSeconds(seconds);
			while (Volatile.Read(ref s_pending) > 0 && DateTime.UtcNow < end)
				Thread.Sleep(1);
		}

		public string url { get; private set; }
		public bool isDone { get { return m_done; } }
		/// <summary>
		/// Progress is 0 until the whole answer is in and then 1, whereas Unity's WWW rises through
		/// fractions as data arrives.
		/// </summary>
		public float progress { get { return m_done ? 1f : 0f; } }
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
		public string text { get { return m_done ? Encoding.UTF8.GetString(m_bytes) : ""; } }
		public Dictionary<string, string> responseHeaders { get { return m_done ? m_headers : new Dictionary<string, string>(); } }
		public Texture2D texture
		{
			get { var t = new Texture2D(2, 2); if (m_done && m_bytes.Length > 0) t.LoadImage(m_bytes); return t; }
		}

		public void Dispose() { m_cancel.Cancel(); }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

		async Task Fetch(string address)
		{
			try
			{
				Uri uri;
				if (!Uri.TryCreate(address, UriKind.Absolute, out uri)) { m_error = "<url> malformed"; return; }
				if (uri.IsFile)
				{
					try { m_bytes = await File.ReadAllBytesAsync(uri.LocalPath, m_cancel.Token); }
					catch (Exception) { m_error = "Couldn't open file " + uri.LocalPath; }
					return;
				}
				if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) { m_error = "Unsupported protocol: " + uri.Scheme; return; }
				using (var response = await s_http.GetAsync(uri, m_cancel.Token))
				{
					m_headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (var h in response.Headers) m_headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (var h in response.Content.Headers) m_headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					m_bytes = await response.Content.ReadAsByteArrayAsync(m_cancel.Token);
					if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (OperationCanceledException) { m_error = "Aborted"; }
			catch (Exception e) { m_error = e.Message; }
			finally { m_done = true; Interlocked.Decrement(ref s_pending); }
		}
	}
}
