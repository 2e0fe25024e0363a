// Stand-in for Unity's WWW and UnityEngine.Networking.UnityWebRequest (with
// DownloadHandlerBuffer and the async operation SendWebRequest returns). Requests are real HTTP
// through HttpClient, started in the background; the result becomes visible on the main thread at
// the start of the frame after the response arrived (isDone, error, data). The setting
// GAME_HTTP_BASE (default http://127.0.0.1:8080) replaces the scheme and host[:port] of every URL;
// path and query are kept (file:// URLs read the local file). A failed connection is reported in error, never thrown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	/// <summary>One HTTP exchange shared by WWW and UnityWebRequest.</summary>
	internal sealed class HttpJob
	{
		static readonly HttpClient client = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();

		public bool done;
		public byte[] data = new byte[0];
		public long code;
		public string status;
		public string error;

		/// <summary>Replaces scheme and host[:port] by GAME_HTTP_BASE; null when the URL is not http(s).</summary>
		public static string MapUrl(string url)
		{
			if (url != null && !url.Contains("://")) url = "http://" + url;
			Uri u;
			if (!Uri.TryCreate(url, UriKind.Absolute, out u) || (u.Scheme != "http" && u.Scheme != "https")) return null;
			return Application.httpBase + u.PathAndQuery;
		}

		/// <summary>Runs the exchange in the background; a file:// URL reads the local file instead.</summary>
		public void Start(string url, string method, byte[] body, IDictionary<string, string> headers)
		{
			Uri file = null;
			bool isFile = url != null && url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) && Uri.TryCreate(url, UriKind.Absolute, out file);
			string target = isFile ? file.LocalPath : MapUrl(url);
			Task.Run(async () =>
			{
				try
				{
					if (target == null) throw new ArgumentException("Malformed URL");
					if (isFile)
					{
						if (!File.Exists(target)) throw new ArgumentException("Couldn't open file " + target);
						data = File.ReadAllBytes(target);
						status = string.Empty;
					}
					else await Send(target, method, body, headers);
				}
				catch (Exception e)
				{
					error = e is ArgumentException ? e.Message : cancel.IsCancellationRequested ? "Request aborted" : "Cannot connect to destination host";
				}
				EngineHost.Post(() => done = true);
			});
		}

		async Task Send(string target, string method, byte[] body, IDictionary<string, string> headers)
		{
			var req = new HttpRequestMessage(new HttpMethod(method), target);
			if (body != null) req.Content = new ByteArrayContent(body);
			if (headers != null)
				foreach (var h in headers)
					if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
					{
						req.Content.Headers.Remove(h.Key);
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
			if (req.Content != null && req.Content.Headers.ContentType == null)
				req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			using (HttpResponseMessage res = await client.SendAsync(req, cancel.Token))
			{
				data = await res.Content.ReadAsByteArrayAsync();
				code = (long)res.StatusCode;
				status = code + " " + res.ReasonPhrase;
			}
		}

		public void Abort() { cancel.Cancel(); }
	}

	public class DownloadHandler : IDisposable
	{
		internal HttpJob job;
		public bool isDone { get { return job != null && job.done; } }
		public byte[] data { get { return isDone ? job.data : null; } }
		public string text { get { return isDone ? Encoding.UTF8.GetString(job.data) : null; } }
		public void Dispose() { }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler { }

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
		public override bool isDone { get { return webRequest.isDone; } }
		public override float progress { get { return webRequest.isDone ? 1f : 0f; } }
	}

	public class UnityWebRequest : IDisposable
	{
		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		HttpJob job;

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

		public string url { get; set; }
		public string method { get; set; }
		public DownloadHandler downloadHandler { get; set; }

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (job != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again.");
			job = new HttpJob();
			if (downloadHandler != null) downloadHandler.job = job;
			job.Start(url, method, null, headers);
			return new UnityWebRequestAsyncOperation { webRequest = this };
		}

		[Obsolete("Use SendWebRequest")]
		public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

		public bool isDone { get { return job != null && job.done; } }
		public bool isNetworkError { get { return isDone && job.status == null; } }
		public bool isError { get { return isNetworkError; } }
		public long responseCode { get { return isDone ? job.code : 0; } }
		public string error
		{
			get { return !isDone ? null : job.error ?? (job.code >= 400 ? "HTTP/1.1 " + job.status : null); }
		}

		public void Dispose() { }
	}
}

namespace UnityEngine
{
	using UnityEngine.Networking;

	/// <summary>GET, or POST when post data is given; a yield on it waits until isDone.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly HttpJob job = new HttpJob();

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			job.Start(url, postData == null ? "GET" : "POST", postData, headers);
		}

		public string url { get; private set; }
		public bool isDone { get { return job.done; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public override bool keepWaiting { get { return !isDone; } }

		/// <summary>Null while pending and on success; the status line ("404 Not Found") or the failure otherwise.</summary>
		public string error { get { return !isDone ? null : job.error ?? (job.code >= 400 ? job.status : null); } }
		public byte[] bytes { get { return isDone ? job.data : new byte[0]; } }
		public string text { get { return isDone ? Encoding.UTF8.GetString(job.data) : string.Empty; } }

		public static string EscapeURL(string s) { return System.Web.HttpUtility.UrlEncode(s, Encoding.UTF8); }

		public void Dispose() { job.Abort(); }
	}
}
