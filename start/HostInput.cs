// The host's lines on standard input, run on the main thread between frames, as the device (or the
// Unity editor) would deliver them: a key the code reads, by its KeyCode name ("Escape", the device's back
// button; "UpArrow", "DownArrow", "LeftArrow", "RightArrow", "A"), is pressed once; "mouse <button> <x> <y>"
// presses a mouse button (0 left, 1 right) at a screen point and lets it up on the next frame;
// "set <element id> <field> <value>" and "call <element id> <method> [<arg> ...]" are the inspector,
// on the automation's element ids; values are ints, floats, strings, enum names and comma lists.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class HostInput
{
	public static void Line(string line)
	{
		var words = line.Trim().Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		try
		{
			switch (words[0])
			{
				case "Escape": case "UpArrow": case "DownArrow": case "LeftArrow": case "RightArrow": case "A":
					EngineHost.Key(Enum.Parse<KeyCode>(words[0]));
					break;
				case "mouse":
					var at = new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
					if (words[1] == "0") EngineHost.Click(at);
					else if (words[1] == "1") { EngineHost.Move(at); EngineHost.Key(KeyCode.Mouse1); }
					else throw new ArgumentException("no mouse button " + words[1]);
					break;
				case "set":
					var target = ZENTANIX.JobRequest.GetElementById(words[1]);
					var field = target.GetType().GetField(words[2]) ?? throw new ArgumentException("no field " + words[2] + " on " + target.GetType().Name);
					field.SetValue(target, Value(field.FieldType, string.Join(" ", words.Skip(3))));
					break;
				case "call":
					target = ZENTANIX.JobRequest.GetElementById(words[1]);
					var method = target.GetType().GetMethods().FirstOrDefault(m => m.Name == words[2] && m.GetParameters().Length == words.Length - 3)
						?? throw new ArgumentException("no method " + words[2] + " with " + (words.Length - 3) + " arguments on " + target.GetType().Name);
					var args = method.GetParameters().Select((p, i) => Value(p.ParameterType, words[3 + i])).ToArray();
					if (method.Invoke(target, args) is object result) line += " = " + result;
					break;
				default:
					Debug.LogWarning("unknown input line: " + line);
					return;
			}
			Debug.Log(line);
		}
		catch (Exception e)
		{
			Debug.LogWarning("input line failed: " + line + ": " + (e is TargetInvocationException ? e.InnerException : e).Message);
		}
	}

	static object Value(Type type, string text)
	{
		if (type.IsArray)
		{
			var parts = text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			var array = Array.CreateInstance(type.GetElementType(), parts.Length);
			for (int i = 0; i < parts.Length; i++) array.SetValue(Value(type.GetElementType(), parts[i].Trim()), i);
			return array;
		}
		return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}
}
