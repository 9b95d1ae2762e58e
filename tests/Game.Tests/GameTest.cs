using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the game from its scenes through the engine stand-in, with its own data folder.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// A fresh folder per test instance, so files one test saves are never found by another.
	/// </summary>
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		// The variable is process-wide; the assembly attribute above runs tests one at a time, so
		// each test's game sees only its own folder.
		Environment.SetEnvironmentVariable(Application.DataPathVariable, dataPath);
		Driver.Echo = false;
		Driver.Log.Clear();
		Scenes.Register();
	}

	public void Dispose()
	{
		// DirectoryNotFoundException is an IOException, so a test that never wrote a file still
		// disposes without error.
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}

	protected static GUIControl Control(string text) { return Driver.Controls.FirstOrDefault(c => c.Text == text || c.Name == text); }

	protected static void Click(string text)
	{
		Assert.True(Driver.Click(text), "no enabled control " + text);
		Driver.Frames(2);
	}

	protected static void Type(string field, string text)
	{
		Assert.True(Driver.Type(field, text), "no text field " + field);
		Driver.Frames(2);
	}

	// Runs the game itself (example/Player) on this data folder with typed commands, and returns what it printed.
	protected string Play(string commands)
	{
		var start = new System.Diagnostics.ProcessStartInfo("dotnet", "Player.dll")
		{
			WorkingDirectory = System.AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
		};
		start.Environment[Application.DataPathVariable] = dataPath;
		// A fixed locale, so the printed screen does not depend on the machine's settings.
		start.Environment["LANG"] = "C";
		using (var game = System.Diagnostics.Process.Start(start))
		{
			game.StandardInput.Write(commands);
			// Closing input ends the command stream. All output is read before WaitForExit, so a
			// full output pipe cannot stall the child.
			game.StandardInput.Close();
			string screen = game.StandardOutput.ReadToEnd();
			game.WaitForExit();
			return screen;
		}
	}

	// Opens the title with a profile of this name already made.
	protected static void TitleWithProfile(string name)
	{
		Driver.Load(Scenes.Title);
		Driver.Frames(2);
		Type("Alicia", name);
		Click("OK");
		Click("Back");
	}
}
