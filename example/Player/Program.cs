// The host: registers the game's scenes, opens the title and plays its menus from typed commands.
using System;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Registers the scene builders, loads the title and calls Driver.Frames(2) before the first
	/// prompt. It then handles one command per input line until Driver.QuitRequested turns true.
	/// </summary>
	public static void Main()
	{
		Scenes.Register();
		Driver.Load(Scenes.Title);
		Driver.Frames(2);
		Console.WriteLine("Commands: show, click TEXT, nth N TEXT, type FIELD-TEXT NEW-TEXT, key KEYCODE, hold KEYCODE, release KEYCODE, frames N, quit");
		string line;
		while (!Driver.QuitRequested)
		{
			// A null from ReadLine means input has ended, and that quits the same way as the quit
			// command.
			if ((line = Console.ReadLine()) == null) { Driver.Quit(); return; }
			// Splitting at the first space only keeps the spaces inside the argument: "click A B"
			// gives the command "click" and the text "A B".
			string[] words = line.Trim().Split(new[] { ' ' }, 2);
			string rest = words.Length > 1 ? words[1] : "";
			// For click and nth, a typed backslash-n becomes a real line break, so a control whose
			// text spans two lines can still be named.
			if (words[0] == "click" || words[0] == "nth") rest = rest.Replace("\\n", "\n");
			switch (words[0])
			{
				case "show":
					foreach (GUIControl c in Driver.Controls) Console.WriteLine("  " + c);
					break;
				case "click":
					if (!Driver.Click(rest)) Console.WriteLine("No enabled control \"" + rest + "\" on the screen.");
					Driver.Frames(2);
					break;
				case "nth":
					string[] nth = rest.Split(new[] { ' ' }, 2);
					int which;
					// "nth 2 OK" asks for control 2 among those with the text OK. A missing text,
					// a non-number or a failed click all print the same message, and a failed
					// parse stops before Click is called.
					if (nth.Length < 2 || !int.TryParse(nth[0], out which) || !Driver.Click(nth[1], which)) Console.WriteLine("No enabled control number " + nth[0] + " \"" + (nth.Length > 1 ? nth[1] : "") + "\" on the screen.");
					Driver.Frames(2);
					break;
				case "type":
					string[] parts = rest.Split(new[] { ' ' }, 2);
					// The field is named by its current text up to the first space, so that text
					// is one word; everything after it, possibly nothing, is the new text.
					if (!Driver.Type(parts[0], parts.Length > 1 ? parts[1] : "")) Console.WriteLine("No text field \"" + parts[0] + "\" on the screen.");
					Driver.Frames(2);
					break;
				case "key":
				case "hold":
				case "release":
					KeyCode key;
					// KeyCode names match ignoring case. An unknown name prints a message and
					// breaks out before any frames run.
					if (!Enum.TryParse(rest, true, out key)) { Console.WriteLine("No key \"" + rest + "\"."); break; }
					if (words[0] == "key") Driver.Press(key); else if (words[0] == "hold") Driver.Hold(key); else Driver.Release(key);
					Driver.Frames(2);
					break;
				case "frames":
					int n;
					// A missing or non-numeric count runs one frame.
					Driver.Frames(int.TryParse(rest, out n) ? n : 1);
					break;
				case "quit":
					Driver.Quit();
					return;
				case "":
					break;
				default:
					Console.WriteLine("Commands: show, click TEXT, nth N TEXT, type FIELD-TEXT NEW-TEXT, key KEYCODE, hold KEYCODE, release KEYCODE, frames N, quit");
					break;
			}
		}
	}
}
