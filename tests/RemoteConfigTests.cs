using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

public class RemoteConfigTests
{
	[Fact]
	public void FetchDownloadsTheDataFileWhenTheChecksumDiffersAndNotWhenItMatches()
	{
		TestGame.Fresh();
		PriveLio.Platform.Init(); // the Firebase check the model's Init asks for
		string local = Path.Combine(Application.persistentDataPath, "levelData.bin.bytes");
		File.WriteAllText(local, "old level data");
		byte[] data = Encoding.UTF8.GetBytes("new level data " + Guid.NewGuid());
		string checksum = Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant();
		string config = "{\"ApkVersion\":\"" + PriveLio.NativeInterface.GetBundleVersion() + "\",\"checksum\":\"" + checksum
			+ "\",\"DataVersion\":\".d7\",\"DataURL\":\"https://example.com/levels\",\"AndroidURL\":\"gs://levels-bucket/data/levelData.bin.bytes\"}";

		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var server = new HttpListener();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		Environment.SetEnvironmentVariable("GAME_HTTP_BASE", "http://127.0.0.1:" + port);
		var hits = new List<string>();
		AsyncCallback answer = null;
		answer = ar =>
		{
			HttpListenerContext ctx;
			try { ctx = server.EndGetContext(ar); server.BeginGetContext(answer, null); } catch (Exception) { return; }
			string path = ctx.Request.Url.AbsolutePath;
			lock (hits) hits.Add(path);
			byte[] body = path == "/remoteconfig.json" ? Encoding.UTF8.GetBytes(config) : path == "/levels-bucket/data/levelData.bin.bytes" ? data : null;
			if (body == null) ctx.Response.StatusCode = 404;
			else ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		};
		server.BeginGetContext(answer, null);
		try
		{
			var model = RemoteConfigDataModel.s_Instance;
			var fetched = new List<bool>();
			var downloaded = new List<bool>();
			Action<bool> onFetch = ok => { lock (fetched) fetched.Add(ok); };
			Action<bool> onDownload = ok => { lock (downloaded) downloaded.Add(ok); };
			model.OnFetchComplete += onFetch;
			model.OnDownloadComplete += onDownload;
			try
			{
				model.Init();
				var fetch = model.FetchDataAsync();
				Until(() => fetch.IsCompleted && Count(downloaded) == 1, "no download after the fetch");
				Assert.True(fetch.IsCompletedSuccessfully);
				Assert.Equal(new[] { true }, fetched);
				Assert.Equal(data, File.ReadAllBytes(local));

				// The stored file now matches the remote checksum: the fetch reports success and downloads nothing.
				string version = DWATTHelper.Version;
				fetch = model.FetchDataAsync();
				Until(() => fetch.IsCompleted, "second fetch not done");
				System.Threading.Thread.Sleep(200);
				Assert.Equal(new[] { true, true }, fetched);
				Assert.Equal(1, Count(downloaded));
				Assert.Equal(version + ".d7", DWATTHelper.Version);
				lock (hits) Assert.Equal(new[] { "/remoteconfig.json", "/levels-bucket/data/levelData.bin.bytes", "/remoteconfig.json" }, hits);

				// A new checksum, and the storage no longer has the file: the failed download is reported.
				config = config.Replace(checksum, new string('0', 32));
				data = null;
				fetch = model.FetchDataAsync();
				Until(() => fetch.IsCompleted && Count(downloaded) == 2, "no report of the failed download");
				Assert.Equal(new[] { true, false }, downloaded);
			}
			finally
			{
				model.OnFetchComplete -= onFetch;
				model.OnDownloadComplete -= onDownload;
			}
		}
		finally
		{
			server.Close();
			Environment.SetEnvironmentVariable("GAME_HTTP_BASE", null);
		}
	}

	// The fetch and the download run over real sockets: frames go on while waiting up to 20 s of wall time.
	static void Until(Func<bool> cond, string what)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (!cond() && clock.Elapsed.TotalSeconds < 20) { EngineHost.Frame(); System.Threading.Thread.Sleep(5); }
		Assert.True(cond(), what);
	}

	static int Count(List<bool> l) { lock (l) return l.Count; }
}
