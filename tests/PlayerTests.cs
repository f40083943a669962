// The game played through the player, as a user runs it: scene 0 loaded, one frame a line.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	static readonly string Profile = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

	static void SetProfile(int level, int state) { File.WriteAllText(Profile, $"Level={level}\nState={state}\n"); }

	// A launch of the player; Frame sends lines and returns all it printed up to the last frame's line.
	class Game : IDisposable
	{
		readonly Process process;
		readonly bool touch;
		public readonly string Launch;
		public Game(string platform = "WindowsPlayer")
		{
			touch = platform == "Android";
			process = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Blueprint.dll") + " " + platform)
				{ RedirectStandardInput = true, RedirectStandardOutput = true });
			Launch = ReadUntil("texture: ");
		}
		string ReadUntil(string mark)
		{
			string text = "", line;
			do { text += (line = process.StandardOutput.ReadLine()) + "\n"; } while (!line.Contains(mark));
			return text;
		}
		public string Frame(params string[] lines) => string.Concat(lines.Select(line =>
		{
			process.StandardInput.WriteLine(line);
			return ReadUntil(" | forward ");
		}));
		// A mouse move, or a one-finger drag put down at (0, 0) after a frame with no finger.
		public string Move(double dx, double dy) => touch
			? Frame("", "touch 0 0", FormattableString.Invariant($"touch {dx} {dy}"))
			: Frame(FormattableString.Invariant($"mouse {dx} {dy}"));
		// A two-finger twist, counter-clockwise by degrees.
		public string Twist(double degrees) => Frame("", "touch 0 0 100 0",
			FormattableString.Invariant($"touch 0 0 {100 * Math.Cos(degrees * Math.PI / 180)} {100 * Math.Sin(degrees * Math.PI / 180)}"));
		public bool Exited => process.WaitForExit(5000);
		public void Dispose() { process.Kill(); }
	}

	// Forward then up, as the last frame printed them.
	static float[] Vectors(string frames) => Regex.Matches(frames.Substring(frames.LastIndexOf("| forward")), @"-?\d+\.\d+")
		.Select(m => float.Parse(m.Value, CultureInfo.InvariantCulture)).ToArray();

	// The move (0.3 degree a unit) that turns forward about world Y, then X, onto +Z.
	static (double x, double y) Alignment(string frames)
	{
		float[] v = Vectors(frames);
		double yaw = Math.Atan2(-v[0], v[2]), pitch = Math.Atan2(v[1], Math.Sqrt(v[0] * v[0] + v[2] * v[2]));
		return (-yaw * 180 / Math.PI / 0.3, pitch * 180 / Math.PI / 0.3);
	}

	// Mouse X, or a drag's x, that turns forward 30 degrees about world Y away from +Z, so that no
	// solve comes by chance; and the x of forward that it gives.
	static int Away(float[] v) => v[0] > 0 ? -100 : 100;
	static double YawedX(float[] v) => v[0] * Math.Cos(-Away(v) * Math.PI / 600) + v[2] * Math.Sin(-Away(v) * Math.PI / 600);

	// The roll that brings up onto +Y, once forward is on +Z.
	static double Roll(string frames) => 90 - Math.Atan2(Vectors(frames)[4], Vectors(frames)[3]) * 180 / Math.PI;

	static string Solve(Game game, string frames)
	{
		(double x, double y) = Alignment(frames);
		return game.Move(x, y);
	}

	[Fact]
	public void LaunchWithNoProfileShowsTheMainMenuAndTheFirstBlueprint()
	{
		File.Delete(Profile);
		using Game game = new Game();
		Assert.Contains("PlayHaven: open notification", game.Launch);
		Assert.Contains("texture: cars/ferrari_360_spider_2003", game.Launch);
		Assert.StartsWith("[Continue] [Tutorial] [New Game] [More Games] |", game.Frame(""));
	}

	[Fact]
	public void MainMenuContinuesTheSavedLevelAndNewGameStartsAtTheFirst()
	{
		SetProfile(5, 1);
		using (Game game = new Game())
		{
			Assert.Contains("\n[Pause] [More Games] Level 6 |", game.Frame("click Continue", ""));
		}
		using (Game game = new Game())
		{
			string frames = game.Frame("click New Game", "");
			Assert.Contains("texture: cars/ferrari_360_spider_2003", frames);
			Assert.Contains("\n[Pause] [More Games] Level 1 |", frames);
			Assert.Equal("Level=0\nState=0\n", File.ReadAllText(Profile));
		}
	}

	[Fact]
	public void GameScreenAloneTurnsAndMoreGamesAsksTheAdService()
	{
		File.Delete(Profile);
		using Game game = new Game();
		float[] menu = Vectors(game.Frame(""));
		Assert.Equal(menu, Vectors(game.Frame("mouse 100 0")));
		string more = game.Frame("click More Games", "click Continue", "click More Games");
		Assert.Equal(2, Regex.Matches(more, "PlayHaven: content request more_games").Count);
		Assert.Contains("\n[Pause] [More Games] Level 1 |", more);
		Assert.NotEqual(menu, Vectors(game.Frame("mouse 100 0")));
	}

	[Fact]
	public void MouseTurnsAboutWorldAxesAndSolvesWhenForwardIsBack()
	{
		SetProfile(0, 0);
		using Game game = new Game();
		float[] before = Vectors(game.Frame(""));
		float[] yawed = Vectors(game.Frame($"mouse {Away(before)} 0"));
		Assert.Equal(before[1], yawed[1], 0.001);
		Assert.Equal(YawedX(before), yawed[0], 0.001);
		string pitched = game.Frame($"mouse 0 {(yawed[1] > 0 ? -100 : 100)}");
		Assert.Equal(yawed[0], Vectors(pitched)[0], 0.001);
		Assert.Contains("Ferrari 360 Spider (2003) [Next] [Restart] [Quit] [More Games] |", Solve(game, pitched));
		Assert.Equal("Level=1\nState=0\n", File.ReadAllText(Profile));
	}

	[Fact]
	public void TouchDragsAndTwistsAndSolvesOnlyWithUpBack()
	{
		SetProfile(0, 0);
		using Game game = new Game("Android");
		float[] before = Vectors(game.Frame(""));
		float[] dragged = Vectors(game.Move(Away(before), 0));
		Assert.Equal(before[1], dragged[1], 0.001);
		Assert.Equal(YawedX(before), dragged[0], 0.001);
		float[] twisted = Vectors(game.Twist(90));
		Assert.Equal(dragged[2], twisted[2], 0.001);
		Assert.Equal(-dragged[1], twisted[0], 0.001);
		// A twist from or to two fingers at one spot gives NaN, and is skipped.
		Assert.Equal(twisted, Vectors(game.Frame("touch 5 5 5 5", "touch 0 0 100 0")));
		// Forward 3 degrees short of +Z, up turned a quarter off +Y, then forward onto +Z.
		(double x, double y) = Alignment(game.Frame(""));
		string near = game.Move(x, y + 10);
		string off = Solve(game, game.Twist(Roll(near) + 90));
		Assert.Equal(1, Vectors(off)[2], 0.001);
		Assert.DoesNotContain("[Next]", off);
		Assert.Contains("Ferrari 360 Spider (2003) [Next]", game.Twist(Roll(off)));
	}

	[Fact]
	public void CompletedScreenRestartsQuitsAndGoesNext()
	{
		SetProfile(0, 0);
		using Game game = new Game();
		Solve(game, game.Frame(""));
		Assert.Contains("PlayHaven: content request more_games", game.Frame("click More Games"));
		string restarted = game.Frame("click Restart");
		Assert.Contains("[Quit] [More Games] [Pause] [More Games] Level 1 |", restarted);
		Assert.NotEqual(new float[] { 0, 0, 1, 0, 1, 0 }, Vectors(restarted));
		Solve(game, restarted);
		Assert.StartsWith("[Continue]", game.Frame("click Quit", "").Split('\n')[^2]);
		Assert.Equal("Level=0\nState=1\n", File.ReadAllText(Profile));
		Solve(game, game.Frame("click Continue"));
		string next = game.Frame("click Next", "");
		Assert.Contains("PlayHaven: content request main_menu", next);
		Assert.Contains("texture: cars/honda_civic_type_r_2007", next);
		Assert.Contains("\n[Pause] [More Games] Level 2 |", next);
	}

	[Fact]
	public void PauseStopsInputUntilResumedAndRestartsOrQuits()
	{
		SetProfile(0, 0);
		using Game game = new Game();
		float[] before = Vectors(game.Frame("click Pause"));
		string paused = game.Frame("mouse 100 0");
		Assert.StartsWith("[Resume] [Restart] [Quit] |", paused);
		Assert.Equal(before, Vectors(paused));
		float[] resumed = Vectors(game.Frame("click Resume", $"mouse {Away(before)} 0"));
		Assert.NotEqual(before, resumed);
		string restarted = game.Frame("click Pause", "click Restart");
		Assert.Contains("\n[Resume] [Restart] [Quit] [Pause] [More Games] Level 1 |", restarted);
		Assert.NotEqual(resumed, Vectors(restarted));
		Assert.StartsWith("[Continue]", game.Frame("click Pause", "click Quit", "").Split('\n')[^2]);
		Assert.Equal("Level=0\nState=1\n", File.ReadAllText(Profile));
	}

	[Theory, InlineData("WindowsPlayer"), InlineData("Android")]
	public void TutorialTeachesOneAxisAtATimeThenCompletes(string platform)
	{
		SetProfile(0, 1);
		Game game = null;
		string start;
		// A scramble that has the yaw or the pitch right already would skip a step: launch again.
		do
		{
			game?.Dispose();
			game = new Game(platform);
			start = game.Frame("click Tutorial");
		} while (Math.Abs(Vectors(start)[0]) < 0.1 || Math.Abs(Vectors(start)[1]) < 0.1);
		using (game)
		{
			string horizontal = game.Move(0, 100);
			Assert.Matches("dialog_window finger_(left|right) ", horizontal);
			Assert.Equal(Vectors(start), Vectors(horizontal));
			string vertical = game.Move(Alignment(horizontal).x, 0);
			Assert.Matches("dialog_window finger_(up|down) ", vertical);
			Assert.Equal(Vectors(vertical), Vectors(game.Move(100, 0)));
			string rotate = game.Move(0, Alignment(vertical).y);
			// On Android the twist step follows, unless the scramble left up right already.
			if (platform == "Android" && !rotate.Contains("[Next]"))
			{
				Assert.Matches("dialog_window finger_rot[12] ", rotate);
				rotate = game.Twist(Roll(rotate));
			}
			Assert.Contains("Ferrari 360 Spider (2003) [Next]", rotate);
		}
	}

	[Fact]
	public void EscapeQuits()
	{
		File.Delete(Profile);
		using Game game = new Game();
		game.Frame("escape");
		Assert.True(game.Exited);
	}

	[Fact]
	public void LaunchOpensTheGameAfterASolveAndTheMenuAfterQuit()
	{
		SetProfile(0, 0);
		using (Game game = new Game())
		{
			Assert.Contains("[Next]", Solve(game, game.Frame("")));
		}
		using (Game game = new Game())
		{
			Assert.Contains("texture: cars/honda_civic_type_r_2007", game.Launch);
			Assert.StartsWith("[Pause] [More Games] Level 2 |", game.Frame("click Pause", "click Quit"));
		}
		using (Game game = new Game())
		{
			Assert.StartsWith("[Continue] [Tutorial] [New Game] [More Games] |", game.Frame(""));
		}
	}

	// Rules the play rests on: the last level and the projected mesh.

	[Fact]
	public void TheLastLevelHasNoNextAndIsStoredAgainWhenSolved()
	{
		SetProfile(72, 0);
		using (Game game = new Game())
		{
			Assert.Contains("texture: cars/vw_tiguan_trend_2008", game.Launch);
			string last = game.Frame("");
			Assert.Contains("Level 73 |", last);
			Assert.Contains("Volkswagen Tiguan Trend (2008) [Restart] [Quit] [More Games] |", Solve(game, last));
		}
		// On Windows the tutorial's last step also completes with forward 2 degrees short of +Z.
		using (Game game = new Game())
		{
			string vertical = game.Move(Alignment(game.Frame("click Pause", "click Quit", "click Tutorial")).x, 0);
			Assert.Contains("[Restart]", game.Move(0, Alignment(vertical).y - 2 / 0.3));
		}
		using (Game game = new Game())
		{
			Assert.Contains("texture: cars/vw_tiguan_trend_2008", game.Launch);
		}
	}

	[Fact]
	public void EveryCornerLiesOnTheScreenRayOfTheFlatGridAtItsOwnDepth()
	{
		File.Delete(Profile);
		Vector3[] vertices = Player.LoadScene().GetComponent<MeshFilter>().mesh.vertices;
		Matrix4x4 viewProjection = Camera.main.projectionMatrix * Camera.main.worldToCameraMatrix;
		Assert.Equal(12 * 12 * 4, vertices.Length);
		for (int i = 0; i < vertices.Length; i++)
		{
			int corner = i % 4, x = i / 48 + (corner == 1 || corner == 2 ? 1 : 0), y = i / 4 % 12 + (corner >= 2 ? 1 : 0);
			Vector3 flat = viewProjection.MultiplyPoint(new Vector3(x * 12 - 72, y * 12 - 72, 0));
			Vector3 placed = viewProjection.MultiplyPoint(vertices[i]);
			Assert.Equal(flat.x, placed.x, 0.0001);
			Assert.Equal(flat.y, placed.y, 0.0001);
		}
		Assert.True(vertices.Select(v => v.z).Distinct().Count() > 12);
	}
}
