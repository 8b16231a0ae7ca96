/*
 * Drives the game from standard input. It registers the scene builders, loads Init, and then
 * handles input one line at a time. Blank lines and lines starting with # are skipped. Any other
 * line is split into a command word and the rest, and Run maps the word to one Engine call. The
 * loop ends at end of input, on quit, or once the game has called Application.Quit. Run returns
 * false for an unknown word or a malformed drag or key argument, and Main then echoes the line as
 * unknown.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: does the engine's part (the scenes, built in code by Scenes), loads Init and runs,
/// taking one typed command a line from standard input.
/// </summary>
public static class Program
{
	public static void Main()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scenes.Register();
		Engine.LoadScene("Init");
		string line;
		while (!Engine.QuitCalled && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			string arg = words.Length > 1 ? words[1].Trim() : "";
			if (words[0] == "quit") break;
			if (!Run(words[0], arg)) Console.WriteLine("unknown command: " + line);
		}
	}

	static bool Run(string command, string arg)
	{
		switch (command)
		{
			case "wait": Engine.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture)); return true;
			case "click": if (!Engine.Click(arg)) Console.WriteLine("nothing to click: " + arg); return true;
			case "drag":
				// The object name can hold spaces, so the last space separates it from the x. For
				// example, "drag Music Volume 2.5" gives the name "Music Volume" and x 2.5.
				int space = arg.LastIndexOf(' ');
				if (space < 0) return false;
				string name = arg.Substring(0, space);
				if (!Engine.Drag(name, float.Parse(arg.Substring(space + 1), CultureInfo.InvariantCulture))) Console.WriteLine("nothing to click: " + name);
				return true;
			case "key":
				if (!Enum.TryParse(arg, out KeyCode key)) return false;
				Engine.PressKey(key);
				return true;
			case "hold": Engine.SetAxis(arg, 1f); return true;
			case "release": Engine.SetAxis(arg, 0f); return true;
			case "touch": if (!Engine.Touch(arg)) Console.WriteLine("nothing to touch: " + arg); return true;
			case "untouch": Engine.Untouch(); return true;
			case "pause": Engine.ApplicationPause(true); return true;
			case "resume": Engine.ApplicationPause(false); return true;
			case "show": foreach (string l in Engine.Show()) Console.WriteLine(l); return true;
		}
		return false;
	}
}
