/*
 * Drives Host frame by frame. Game.Play resets the engine's static clock, window and flags, loads
 * a scene and feeds input lines; each test then asserts on the printed line or on objects found by
 * name. Expected numbers follow from the 0.1 s frame step and the host's contact and gravity
 * rules.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
	/// <summary>
	/// Loads a scene as examples/Host builds it, with the engine's clock and window as at start, and
	/// plays the lines; returns the last printed line.
	/// </summary>
	public static string Play(int scene, params string[] lines)
	{
		// LoadScene clears only scene objects, started objects and ignored pairs, so the rest of
		// the static state is reset here.
		Time.time = 0f;
		Time.timeScale = 1f;
		Screen.width = 1920;
		Screen.height = 1080;
		Application.isEditor = Application.quitCalled = false;
		GL.cleared = null;
		Host.LoadScene(scene);
		// ToList runs every line in order; LastOrDefault straight on a Select over an array may
		// call the selector for the last line only.
		return lines.Select(Host.Frame).ToList().LastOrDefault();
	}

	public static GameObject Find(string name) => SceneManager.active.objects.Find(obj => obj.name == name);

	public static List<SpriteRenderer> Waves() =>
		SceneManager.active.objects.Where(obj => obj.GetComponent<ColorWave>() != null).Select(obj => obj.GetComponent<SpriteRenderer>()).ToList();

	public static Vector2 Velocity(string player) => Find(player).GetComponent<Rigidbody2D>().velocity;
}

public class GameplayTests
{
	[Fact]
	public void TitlePlaysSlowWavesUntilAnyKeyStartsTheLevel()
	{
		Game.Play(0, Enumerable.Repeat("", 20).ToArray());
		Assert.Equal(0.2f, Time.timeScale);
		Assert.NotEqual("Blank", Game.Find("Title").GetComponent<SpriteRenderer>().sprite.name);
		Assert.All(Game.Waves(), wave => Assert.True(wave.GetComponent<Animation>().isPlaying));
		Assert.Contains("scale=1 scene=1", Host.Frame("K"));
	}

	[Fact]
	public void CameraKeepsSixteenByNineAndClearsToBlack()
	{
		Game.Play(1, "1024x768");
		// 1024x768 is 4:3: a 16:9 view fills 1024 * 9 / 16 = 576 rows, 0.75 of the height, centred
		// at (1 - 0.75) / 2 = 0.125.
		Assert.Equal(new Rect(0f, 0.125f, 1f, 0.75f), Camera.main.rect);
		Assert.Equal(Color.black, GL.cleared);
	}

	[Fact]
	public void KeyboardPlayerMovesRightAndJumps()
	{
		// A gives -10, so Player1 goes from -5 to -5 - 10 * 0.1 = -6.
		string step = Game.Play(1, "A");
		Assert.Contains("Player1 (-6, 0) v=(-10, 0) Move flip=False | Player2 (5, 0) v=(0, 0)", step);
		Assert.EndsWith("sounds MoveSound", step);
		// D turns the speed to +10, back to -5; the jump lifts y to 1 and gravity leaves 10 -
		// 0.981 = 9.02.
		string line = Host.Frame("D Space");
		Assert.Contains("Player1 (-5, 1) v=(10, 9.02) Jump flip=True", line);
		Assert.Contains("sounds JumpSound", line);
	}

	[Fact]
	public void JoystickPlayerMovesByTheAxisAndJumps()
	{
		Assert.EndsWith("v=(5, 0) Move flip=True | RedPlatform on | YellowPlatform on | BluePlatform on | paused=False | sounds MoveSound", Game.Play(1, "x=0.5"));
		string line = Host.Frame("x=-1 Joystick1Button0");
		Assert.Contains("Player2 (4.5, 1) v=(-10, 9.02) Jump flip=False", line);
		Assert.Contains("sounds JumpSound", line);
	}

	[Fact]
	public void WaveAtThePlayerIgnoresThePlayersAndBecomesTheBackdrop()
	{
		Game.Play(1, "", "", "J");
		SpriteRenderer wave = Assert.Single(Game.Waves());
		Assert.Equal(("Red", 2, -5f), (wave.sprite.name, wave.sortingOrder, wave.transform.position.x));
		Collider2D collider = wave.GetComponent<PolygonCollider2D>();
		Assert.Equal(new[] { (collider, Game.Find("Player1").GetComponent<Collider2D>()), (collider, Game.Find("Player2").GetComponent<Collider2D>()) }, Physics2D.ignored);
		// Three more frames outlast the wave's 0.3 s, after which it is gone and the backdrop
		// shows its colour.
		Assert.Contains("backdrop Red", Host.Frame("") + Host.Frame("") + Host.Frame(""));
		Assert.Empty(Game.Waves());
	}

	[Fact]
	public void CoveredPlatformOfTheWavesColourStopsBeingSolid()
	{
		// If centred on Player1 at (-5, 0), the Red wave's 20 by 20 box spans -15..5 and -10..10
		// and holds RedPlatform (-7..-3, -2.5..-1.5) whole, so it goes off.
		Assert.Contains("RedPlatform off | YellowPlatform on | BluePlatform on", Game.Play(1, "", "", "J", ""));
	}

	[Fact]
	public void EscapePausesAndYQuits()
	{
		Assert.Contains("paused=True", Game.Play(1, "Escape"));
		Host.Frame("Y");
		Assert.True(Application.quitCalled);
	}
}

public class PlayerTests
{
	static readonly string[] Players = { "Player1", "Player2" };

	[Fact]
	public void OnlyOneJumpUntilALandingWhileFalling()
	{
		string jump = "Space Joystick1Button0", land = "Player1@YellowPlatform Player2@YellowPlatform";
		Game.Play(1, jump, jump, land);
		// One launch and three frames of gravity leave 10 - 3 * 0.981 = 7.06; a second launch on
		// frame two would leave 8.04, so staying under 8 shows it was refused.
		Assert.All(Players, player => Assert.True(Game.Velocity(player).y < 8f));
		Assert.All(Players, player => Assert.Equal("Jump", Game.Find(player).GetComponent<SpriteRenderer>().sprite.name));
		// After eleven frames v.y is 10 - 11 * 0.981, below zero, so the landing counts as falling
		// and restores Move.
		Game.Play(1, jump, "", "", "", "", "", "", "", "", "", "", land);
		Assert.All(Players, player => Assert.Equal("Move", Game.Find(player).GetComponent<SpriteRenderer>().sprite.name));
		Host.Frame("W Joystick1Button0");
		Assert.All(Players, player => Assert.True(Game.Velocity(player).y > 8f));
	}

	[Fact]
	public void WavesWaitTwoTenthsOfASecondAndTakeTheFirstKey()
	{
		// Exactly one wave per player is expected, Red and Blue; the fourth frame, only 0.1 s
		// later, adds none.
		Game.Play(1, "", "", "J K L Joystick1Button2 Joystick1Button3", "K Joystick1Button3");
		Assert.Equal(new[] { "Red", "Blue" }, Game.Waves().Select(wave => wave.sprite.name));
		Game.Play(1, "", "", "", "", "", "K L");
		Assert.Equal("Yellow", Assert.Single(Game.Waves()).sprite.name);
	}

	[Fact]
	public void PlayersWrapAtBothEdges()
	{
		Game.Play(1);
		foreach (float edge in new[] { -26.5f, 26.5f })
		{
			Game.Find("Player1").transform.position = Game.Find("Player2").transform.position = new Vector3(edge, 3f);
			Host.Frame("");
			Assert.All(Players, player => Assert.Equal(edge > 0 ? -26f : 26f, Game.Find(player).transform.position.x));
		}
	}

	[Fact]
	public void TouchingBottomReloadsTheLevel()
	{
		foreach (string player in Players)
		{
			Game.Play(1, "D", "D");
			GameObject moved = Game.Find(player);
			// The rebuilt scene lists the camera and a Blank backdrop again, with Player1 back at
			// (-5, 0).
			Assert.Contains("scene=1 | camera (0, 0, 1, 1) | backdrop Blank | Player1 (-5, 0)", Host.Frame(player + "@Bottom"));
			Assert.NotSame(moved, Game.Find(player));
		}
	}
}

public class FixDisplayTests
{
	[Fact]
	public void PillarboxesAWideWindowAndRecomputesOnlyOnResize()
	{
		// 2560x1080 is wider than 16:9: 1080 * 16 / 9 = 1920 columns, 0.75 of the width.
		Game.Play(1, "2560x1080");
		Assert.Equal(0.75f, Camera.main.rect.width, 3);
		Camera.main.rect = new Rect(0f, 0f, 1f, 1f);
		Host.Frame("");
		Assert.Equal(1f, Camera.main.rect.width);
		Application.isEditor = true;
		GL.cleared = null;
		Host.Frame("1920x1080");
		Assert.Equal(new Rect(0f, 0f, 1f, 1f), Camera.main.rect);
		Assert.Null(GL.cleared);
	}
}

public class MainMenuTests
{
	[Fact]
	public void EachWaveIsANewColourSortedAboveTheLiveOnes()
	{
		// Each new wave's order must be one above the highest wave still live, or 2 when none is,
		// and its colour must differ from the previous new wave.
		Game.Play(0);
		string lastColor = null;
		for (int frame = 0; frame < 100; frame++)
		{
			List<SpriteRenderer> before = Game.Waves();
			Host.Frame("");
			List<SpriteRenderer> live = Game.Waves().Intersect(before).ToList();
			foreach (SpriteRenderer wave in Game.Waves().Except(before))
			{
				Assert.Equal(live.Select(old => old.sortingOrder).DefaultIfEmpty(1).Max() + 1, wave.sortingOrder);
				Assert.NotEqual(lastColor, wave.sprite.name);
				lastColor = wave.sprite.name;
			}
		}
	}
}

public class ColorWaveTests
{
	[Fact]
	public void PlatformNotFullyCoveredKeepsItsCollider()
	{
		Assert.Contains("RedPlatform on | YellowPlatform on", Game.Play(1, "", "", "Joystick1Button1", ""));
	}
}

public class GameUITests
{
	[Fact]
	public void NResumesAndYQuitsOnlyWhilePaused()
	{
		// Without a pause, Y and N do nothing; after Escape, N resumes, so the later Y no longer
		// quits.
		Assert.Contains("paused=False", Game.Play(1, "Y", "N"));
		Assert.False(Application.quitCalled);
		Assert.Contains("paused=False", Game.Play(1, "Escape", "N", "Y"));
		Assert.False(Application.quitCalled);
	}
}
