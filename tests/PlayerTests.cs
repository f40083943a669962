// Each job played through the player, as a user runs it: scene 0 loaded, one frame a line.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class PlayerTests
{
	static readonly string Profile = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

	// A launch of the player; Frame sends one line and returns all it printed up to that frame's line.
	class Game : IDisposable
	{
		readonly Process process;
		public readonly string Launch;
		public Game(string platform = "WindowsPlayer")
		{
			ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Blueprint.dll") + " " + platform)
				{ RedirectStandardInput = true, RedirectStandardOutput = true };
			process = Process.Start(start);
			Launch = ReadUntil("texture: ");
		}
		string ReadUntil(string mark)
		{
			string text = "", line;
			do { text += (line = process.StandardOutput.ReadLine()) + "\n"; } while (!line.Contains(mark));
			return text;
		}
		public string Frame(string line = "")
		{
			process.StandardInput.WriteLine(line);
			return ReadUntil(" | forward ");
		}
		public void Dispose() { process.Kill(); process.WaitForExit(); }
	}

	[Fact]
	public void LaunchWithNoProfileShowsTheMainMenuAndTheFirstBlueprint()
	{
		File.Delete(Profile);
		using Game game = new Game();
		Assert.Contains("PlayHaven: open notification", game.Launch);
		Assert.Contains("texture: cars/ferrari_360_spider_2003", game.Launch);
		Assert.StartsWith("[Continue] [Tutorial] [New Game] [More Games] |", game.Frame());
	}
}
