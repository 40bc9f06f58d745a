// Stands in for the Unity engine: WWW, real HTTP GET/POST through HttpClient, file:// reads and the asset bundle in them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_kClient = new HttpClient();
		static readonly List<Task> s_ltPending = new List<Task>();

		readonly string m_strURL;
		byte[] m_abyBytes = new byte[0];
		string m_strError;
		AssetBundle m_kAssetBundle;
		Dictionary<string, string> m_dicHeaders = new Dictionary<string, string>();
		volatile bool m_bDone;

		public WWW(string url) : this(url, null, null)
		{
		}

		// With postData the request is a POST; headers go on the request (Content-* ones on its body).
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_strURL = url;
			if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				// Read at the start of the next frame, when requests are answered.
				lock (s_ltPending)
					s_ltPending.Add(new Task(() => ReadFile(url)));
				return;
			}
			HttpRequestMessage kRequest = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
			if (postData != null)
			{
				kRequest.Content = new ByteArrayContent(postData);
				kRequest.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> kv in headers)
				{
					if (kv.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						if (kRequest.Content == null)
							continue;
						kRequest.Content.Headers.Remove(kv.Key);
						kRequest.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
					}
					else
					{
						kRequest.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
					}
				}
			}
			Task kTask = Send(kRequest);
			lock (s_ltPending)
				s_ltPending.Add(kTask);
		}

		void ReadFile(string strURL)
		{
			string strPath = Uri.UnescapeDataString(strURL.Substring(5));
			while (strPath.StartsWith("//"))
				strPath = strPath.Substring(1);
			try
			{
				m_abyBytes = File.ReadAllBytes(strPath);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				m_strError = "Couldn't open file " + strPath;
			}
			m_bDone = true;
		}

		async Task Send(HttpRequestMessage kRequest)
		{
			try
			{
				using (HttpResponseMessage kResponse = await s_kClient.SendAsync(kRequest).ConfigureAwait(false))
				{
					byte[] abyBody = await kResponse.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					Dictionary<string, string> dicHeaders = new Dictionary<string, string>();
					dicHeaders["STATUS"] = "HTTP/" + kResponse.Version + " " + (int)kResponse.StatusCode + " " + kResponse.ReasonPhrase;
					foreach (KeyValuePair<string, HeaderStringValues> kv in kResponse.Headers.NonValidated.Concat(kResponse.Content.Headers.NonValidated))
						dicHeaders[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					m_abyBytes = abyBody;
					m_dicHeaders = dicHeaders;
					if (!kResponse.IsSuccessStatusCode)
						m_strError = (int)kResponse.StatusCode + " " + kResponse.ReasonPhrase;
				}
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException)
			{
				m_strError = e.Message;
			}
			m_bDone = true;
		}

		// Reads the files asked for and blocks until the requests in flight are answered, so that a request made in one
		// frame is done by the next.
		internal static void WaitForPending()
		{
			Task[] akTasks;
			lock (s_ltPending)
			{
				akTasks = s_ltPending.ToArray();
				s_ltPending.Clear();
			}
			foreach (Task kTask in akTasks)
			{
				if (kTask.Status == TaskStatus.Created)
					kTask.RunSynchronously();
			}
			if (akTasks.Length > 0)
				Task.WaitAll(akTasks, TimeSpan.FromSeconds(UnityHost.RequestTimeoutSeconds));
		}

		public bool isDone
		{
			get { return m_bDone; }
		}

		public float progress
		{
			get { return m_bDone ? 1f : 0f; }
		}

		public string error
		{
			get { return m_bDone ? m_strError : null; }
		}

		public byte[] bytes
		{
			get { return m_bDone ? m_abyBytes : new byte[0]; }
		}

		public string text
		{
			get { return m_bDone ? Encoding.UTF8.GetString(m_abyBytes).TrimStart('\uFEFF') : ""; }
		}

		// The bundle in the bytes (a placeholder file, see AssetBundle), built once.
		public AssetBundle assetBundle
		{
			get
			{
				if (m_kAssetBundle == null && m_bDone && m_strError == null)
					m_kAssetBundle = new AssetBundle(m_abyBytes, Path.GetFileName(m_strURL));
				return m_kAssetBundle;
			}
		}

		public Dictionary<string, string> responseHeaders
		{
			get { return m_bDone ? m_dicHeaders : new Dictionary<string, string>(); }
		}

		public void Dispose()
		{
		}
	}
}
