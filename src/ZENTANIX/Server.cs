/*
 * The automation server on the "AppiumServer" object. From Awake it listens on 127.0.0.1 at the
 * port in GAME_AUTOMATION_PORT (default 4723; 0 picks a free port, read back from `port`) until the
 * object is destroyed or the application quits. Each connection is served on its own background
 * thread: one JSON object per line, {"action": "<request class name>", ...arguments}, answered with
 * one JSON line (see JobResponse). The request is built and processed on the main thread at the start
 * of the next frame while the connection's thread waits, so requests that start coroutines or
 * waits return at once and the frames go on running.
 * A pointer click sent to this object (ComplexTapElement) taps the screen point as a finger would:
 * the pointer goes down there in this frame and comes up there in the next, through Input, so all
 * that reads the pointer sees it (tk2d's UI manager, the play area); the request is answered once
 * the frame of the release has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using ZENTANIX.Responses;
using ZENTANIX.SimpleJSON;

namespace ZENTANIX
{
	public class Server : MonoBehaviour, IPointerClickHandler
	{
		public int port = 4723;
		public List<string> requestCommands = new List<string>();

		private Dictionary<string, Type> requestTypes = new Dictionary<string, Type>();
		private TcpListener listener;
		private int answerAfterFrames;

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
			foreach (Type t in typeof(JobRequest).Assembly.GetTypes())
			{
				if (t.Namespace == "ZENTANIX.Requests" && t.IsSubclassOf(typeof(JobRequest)) && !t.IsAbstract)
				{
					requestTypes[t.Name] = t;
				}
			}
			requestCommands.AddRange(requestTypes.Keys);
			requestCommands.Sort(StringComparer.Ordinal);

			string setting = Environment.GetEnvironmentVariable("GAME_AUTOMATION_PORT");
			if (!string.IsNullOrEmpty(setting))
			{
				port = int.Parse(setting);
			}
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Debug.Log("AppiumServer listening on 127.0.0.1:" + port);
			new Thread(Accept) { IsBackground = true, Name = "AppiumServer" }.Start();
		}

		void OnDestroy()
		{
			if (listener != null)
			{
				listener.Stop();
				listener = null;
			}
		}

		void OnApplicationQuit()
		{
			OnDestroy();
		}

		private void Accept()
		{
			TcpListener l = listener;
			try
			{
				while (true)
				{
					TcpClient client = l.AcceptTcpClient();
					new Thread(() => Serve(client)) { IsBackground = true, Name = "AppiumServer client" }.Start();
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		}

		private void Serve(TcpClient client)
		{
			var utf8 = new UTF8Encoding(false);
			try
			{
				using (client)
				using (var reader = new StreamReader(client.GetStream(), utf8))
				using (var writer = new StreamWriter(client.GetStream(), utf8) { AutoFlush = true, NewLine = "\n" })
				{
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						if (line.Trim().Length == 0) continue;
						JobResponse response = null;
						var done = new ManualResetEventSlim();
						EngineHost.Post(() => { answerAfterFrames = 0; response = Execute(line); Answer(done, answerAfterFrames); });
						done.Wait();
						writer.WriteLine(response.ToString());
					}
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
		}

		// Sets done at the start of a frame, after the given number of frames have run.
		private static void Answer(ManualResetEventSlim done, int frames)
		{
			if (frames == 0) done.Set();
			else EngineHost.Post(() => Answer(done, frames - 1));
		}

		// Runs on the main thread.
		private JobResponse Execute(string line)
		{
			try
			{
				JSONClass json = JSON.Parse(line) as JSONClass;
				if (json == null)
				{
					return new ErrorResponse("a request is a JSON object");
				}
				string action = json["action"];
				Type type;
				if (action == null || !requestTypes.TryGetValue(action, out type))
				{
					return new ErrorResponse("unknown action: " + action);
				}
				JobRequest request = (JobRequest)Activator.CreateInstance(type, json);
				return request.Process() ?? new StringResponse();
			}
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Debug.LogWarning("AppiumServer: " + e);
				return new ErrorResponse(e.GetType().Name + ": " + e.Message);
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			EngineHost.Press(eventData.position);
			EngineHost.Release(eventData.position);
			answerAfterFrames = 2;
		}
	}
}
