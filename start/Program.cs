// The start program: does the host's part that Unity would do with the missing scenes. Registers the
// scene builders and prefabs, loads "Loading", starts the automation server and runs frames at 60 per
// second until Application.Quit or the end of standard input; each line of that input goes to HostInput.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		bool inputEnded = false;
		var reader = new Thread(() =>
		{
			try
			{
				string line;
				while ((line = Console.In.ReadLine()) != null) { var l = line; EngineHost.Post(() => HostInput.Line(l)); }
			}
			catch (Exception) { }
			inputEnded = true;
		}) { IsBackground = true, Name = "stdin" };
		reader.Start();

		GameStart.RegisterAll();
		GameStart.Boot();
		GameStart.CreateServer();

		var clock = Stopwatch.StartNew();
		long frame = 0;
		const double step = 1000.0 / 60.0;
		while (!EngineHost.QuitRequested && !inputEnded)
		{
			EngineHost.Frame();
			frame++;
			double ahead = frame * step - clock.Elapsed.TotalMilliseconds;
			if (ahead > 0) Thread.Sleep(TimeSpan.FromMilliseconds(ahead));
			else if (ahead < -250) frame = (long)(clock.Elapsed.TotalMilliseconds / step); // fell behind: do not race to catch up
		}
		EngineHost.Quit();
		return 0;
	}
}
