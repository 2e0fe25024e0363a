// The host's lines on standard input, run on the main thread between frames, as the device (or the
// Unity editor) would deliver them: "Escape" presses the device's back button once.
using UnityEngine;

public static class HostInput
{
	public static void Line(string line)
	{
		var words = line.Trim().Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		switch (words[0])
		{
			case "Escape":
				EngineHost.Key(KeyCode.Escape);
				break;
			default:
				Debug.LogWarning("unknown input line: " + line);
				break;
		}
	}
}
