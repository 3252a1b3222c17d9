// Stand-in for the Unity engine: WWW and WWWForm. A WWW makes a real request with System.Net.Http
// (GET, or POST of the given bytes with the given headers), started on creation on a background
// task; a file:// URL or a plain path reads the local file. It is a CustomYieldInstruction, so a
// coroutine that yields it waits until isDone. As in Unity: error is null on success, else
// "<code> <reason>" for an HTTP error status or the failure's message; responseHeaders carries the
// status line under "STATUS". InFlight counts the requests not done yet: while there is one, the
// player loop lets each frame last at least its step of real time (see PlayerLoop), so timeouts
// that the game counts on Time do not run out before a real answer can come.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		/// <summary>The headers a form is posted with (a new dictionary on each call, as in Unity).</summary>
		public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];

		public string url { get; }
		public bool isDone => m_Done;
		public float progress => m_Done ? 1f : 0f;
		public byte[] bytes => m_Bytes;
		public string text => Encoding.UTF8.GetString(m_Bytes);
		public string error { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public override bool keepWaiting => !m_Done;

		public WWW(string url) : this(url, null, null) { }

		static int s_InFlight;

		/// <summary>The requests started and not done yet.</summary>
		public static int InFlight => Volatile.Read(ref s_InFlight);

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Interlocked.Increment(ref s_InFlight);
			Task.Run(() => Run(postData, headers));
		}

		async Task Run(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var local = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : !url.Contains("://") ? url : null;
				if (local != null) { m_Bytes = File.ReadAllBytes(local); return; }
				using (var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url))
				{
					if (postData != null) request.Content = new ByteArrayContent(postData);
					foreach (var h in headers ?? new Dictionary<string, string>())
					{
						if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
					using (var response = await s_Client.SendAsync(request, m_Cancel.Token))
					{
						var found = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						foreach (var h in response.Headers.Concat(response.Content.Headers)) found[h.Key] = string.Join(", ", h.Value);
						found["STATUS"] = string.Format("HTTP/{0} {1} {2}", response.Version, (int)response.StatusCode, response.ReasonPhrase);
						m_Bytes = await response.Content.ReadAsByteArrayAsync();
						responseHeaders = found;
						if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				m_Done = true;
				Interlocked.Decrement(ref s_InFlight);
			}
		}

		/// <summary>The bundle in the downloaded bytes, named after the URL's file.</summary>
		public AssetBundle assetBundle => AssetBundle.FromBytes(Path.GetFileName(url.Split('?')[0]), m_Bytes);

		public AudioClip GetAudioClip(bool threeD, bool stream) { return AudioClip.FromFile(Path.GetFileNameWithoutExtension(url.Split('?')[0]), m_Bytes); }

		public void Dispose() { m_Cancel.Cancel(); }
	}
}
