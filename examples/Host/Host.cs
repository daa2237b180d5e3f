// examples/Host: a stand-in for Unity's player. It builds the game's two scenes, runs one frame for each
// line of standard input and prints what happened in it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
	/// <summary>
	/// Objects already sent Start. Frame adds each scene object the first time it sees it, so a
	/// copy made during a frame starts on the next one, and LoadScene empties the set.
	/// </summary>
	static readonly HashSet<GameObject> started = new HashSet<GameObject>();

	public static void Main()
	{
		LoadScene(0);
		string line;
		// Ends at end of input or after a frame calls Application.Quit; that frame's line still
		// prints, as the flag is checked only before the next read.
		while (!Application.quitCalled && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine(Frame(line));
		}
		if (Application.quitCalled)
		{
			Console.WriteLine("quit");
		}
	}

	/// <summary>
	/// Scene 0 is the title, scene 1 the level; both replace the running scene.
	/// </summary>
	public static void LoadScene(int index)
	{
		// A new Scene drops every old object; clearing sceneToLoad stops the request that caused
		// this load from firing again.
		SceneManager.active = new Scene { buildIndex = index };
		SceneManager.sceneToLoad = null;
		Physics2D.ignored.Clear();
		started.Clear();
		GameObject camera = Add("Main Camera", 0, 0);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<FixDisplay>();

		GameObject backdrop = Add(index == 0 ? "Title" : "Background", 0, 0);
		backdrop.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Blank" };
		// MainMenu and Background are different types, so dynamic lets one set of member
		// assignments serve both; a misspelt member fails only at run time.
		dynamic waves = index == 0 ? backdrop.AddComponent<MainMenu>() : backdrop.AddComponent<Background>();
		// The prefabs stay out of the scene; the array keeps them in Red, Yellow, Blue order for
		// the platform loop.
		GameObject[] prefabs = { waves.Red = Wave("Red"), waves.Yellow = Wave("Yellow"), waves.Blue = Wave("Blue") };
		if (index == 0)
		{
			return;
		}

		GameObject bottom = Add("Bottom", 0, -20);
		bottom.AddComponent<BoxCollider2D>().size = new Vector2(60, 1);
		waves.Player1 = Player<Player1>("Player1", -5, backdrop, bottom);
		waves.Player2 = Player<Player2>("Player2", 5, backdrop, bottom);
		// places[i] pairs with prefabs[i]: Red at (-5, -2), Yellow at (5, -2), Blue at (20, 5).
		float[][] places = { new float[] { -5, -2 }, new float[] { 5, -2 }, new float[] { 20, 5 } };
		for (int i = 0; i < 3; i++)
		{
			GameObject platform = Add(prefabs[i].name + "Platform", places[i][0], places[i][1]);
			platform.tag = "Platform";
			platform.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
			platform.AddComponent<SpriteRenderer>().sprite = prefabs[i].GetComponent<ColorWave>().PlatformSprite;
		}

		GameObject panel = Add("PausePanel", 0, 0);
		panel.SetActive(false);
		Add("UI", 0, 0).AddComponent<GameUI>().PausePanel = panel;
	}

	static GameObject Add(string name, float x, float y)
	{
		GameObject obj = new GameObject(name);
		obj.transform.position = new Vector3(x, y);
		SceneManager.active.objects.Add(obj);
		return obj;
	}

	/// <summary>
	/// A wave prefab, kept out of the scene: a 20 x 20 box that plays for 0.3 s.
	/// </summary>
	static GameObject Wave(string color)
	{
		// Unlike Add, this object is not put in the scene; each Instantiate copy's Animation times
		// its 0.3 s from the copy's own creation.
		GameObject wave = new GameObject(color);
		wave.AddComponent<SpriteRenderer>().sprite = new Sprite { name = color };
		wave.AddComponent<Animation>().length = 0.3f;
		wave.AddComponent<PolygonCollider2D>().size = new Vector2(20, 20);
		wave.AddComponent<ColorWave>().PlatformSprite = new Sprite { name = color + "Platform" };
		return wave;
	}

	static GameObject Player<T>(string name, float x, GameObject backdrop, GameObject bottom) where T : MonoBehaviour, new()
	{
		GameObject player = Add(name, x, 0);
		player.AddComponent<Rigidbody2D>();
		player.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
		player.AddComponent<AudioSource>();
		dynamic script = player.AddComponent<T>();
		player.AddComponent<SpriteRenderer>().sprite = script.MoveSprite = new Sprite { name = "Move" };
		script.JumpSprite = new Sprite { name = "Jump" };
		script.JumpSound = new AudioClip { name = "JumpSound", length = 0.5f };
		script.MoveSound = new AudioClip { name = "MoveSound", length = 0.3f };
		script.WaveSound = new AudioClip { name = "WaveSound", length = 0.5f };
		script.Background = backdrop.GetComponent<Background>();
		script.Bottom = bottom;
		return player;
	}

	/// <summary>
	/// Runs one frame on a line of input and returns the line that describes the scene after it.
	/// </summary>
	public static string Frame(string line)
	{
		// Keys and axis last one frame: a held key must appear on every line, and a null axis
		// makes GetAxis read the keys.
		Input.keys.Clear();
		Input.axis = null;
		AudioSource.started.Clear();
		List<string[]> hits = new List<string[]>();
		// "x=0.5" sets the axis, "Player1@Bottom" a contact, "1024x768" the window, else a KeyCode
		// name; anything else is ignored.
		foreach (string token in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] size = token.Split('x');
			if (token.StartsWith("x="))
			{
				Input.axis = float.Parse(token.Substring(2), CultureInfo.InvariantCulture);
			}
			else if (token.Contains('@'))
			{
				hits.Add(token.Split('@'));
			}
			else if (size.Length == 2 && int.TryParse(size[0], out int width) && int.TryParse(size[1], out int height))
			{
				Screen.width = width;
				Screen.height = height;
			}
			else if (Enum.TryParse(token, out KeyCode key))
			{
				Input.keys.Add(key);
			}
		}

		// Each frame is 0.1 s scaled by timeScale, e.g. 0.02 s at 0.2; the clock moves before
		// Start and Update run.
		float deltaTime = 0.1f * Time.timeScale;
		Time.time += deltaTime;
		List<GameObject> objects = SceneManager.active.objects;
		foreach (GameObject obj in objects.ToList())
		{
			if (started.Add(obj))
			{
				obj.SendMessage("Start");
			}
		}
		foreach (string[] hit in hits)
		{
			GameObject player = objects.Find(obj => obj.name == hit[0]), other = objects.Find(obj => obj.name == hit[1]);
			Collider2D collider = other?.GetComponent<Collider2D>();
			// Skipped: unknown names, objects without a collider, disabled colliders, and pairs
			// given to Physics2D.IgnoreCollision as (other's collider, player's box).
			if (player == null || collider == null || !collider.enabled || Physics2D.ignored.Contains((collider, player.GetComponent<BoxCollider2D>())))
			{
				continue;
			}
			Rigidbody2D body = player.GetComponent<Rigidbody2D>();
			player.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other, relativeVelocity = body.velocity });
			// Only a falling body is stopped; a rising one keeps its upward speed.
			if (body.velocity.y < 0)
			{
				body.velocity = new Vector2(body.velocity.x, 0);
			}
		}
		foreach (GameObject obj in objects.ToList())
		{
			if (obj.activeSelf)
			{
				obj.SendMessage("Update");
			}
		}
		Camera.main.gameObject.SendMessage("OnPreCull");
		// Moves by velocity times the step, then applies gravity only while vertical speed is
		// nonzero, so a body at rest stays put; a jump at 10 from y=0 ends at y=1 with v.y = 10 -
		// 0.981 = 9.02.
		foreach (Rigidbody2D body in objects.Select(obj => obj.GetComponent<Rigidbody2D>()).Where(body => body != null))
		{
			Vector3 position = body.transform.position;
			body.transform.position = new Vector3(position.x + body.velocity.x * deltaTime, position.y + body.velocity.y * deltaTime);
			if (body.velocity.y != 0)
			{
				body.velocity = new Vector2(body.velocity.x, body.velocity.y - 9.81f * deltaTime);
			}
		}
		// The load waits until the frame has run on the old scene; Describe then shows the new
		// one.
		if (SceneManager.sceneToLoad != null)
		{
			LoadScene(SceneManager.sceneToLoad.Value);
		}
		return Describe();
	}

	/// <summary>
	/// One line: clock, scale and scene, then a part per object in list order from the first
	/// matching branch; Bottom and UI match none.
	/// </summary>
	static string Describe()
	{
		string text = $"t={Time.time:0.00} scale={Time.timeScale} scene={SceneManager.active.buildIndex}";
		foreach (GameObject obj in SceneManager.active.objects)
		{
			SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
			Rigidbody2D body = obj.GetComponent<Rigidbody2D>();
			// Wave copies have renderers too, so their branch must come before the plain renderer
			// one that prints the backdrop.
			if (body != null)
			{
				text += $" | {obj.name} {obj.transform.position} v={body.velocity} {renderer.sprite.name} flip={renderer.flipX}";
			}
			else if (obj.tag == "Platform")
			{
				text += $" | {obj.name} {(obj.GetComponent<Collider2D>().enabled ? "on" : "off")}";
			}
			else if (obj.GetComponent<ColorWave>() != null)
			{
				text += $" | wave {renderer.sprite.name}:{renderer.sortingOrder}";
			}
			else if (renderer != null)
			{
				text += $" | backdrop {renderer.sprite.name}";
			}
			else if (obj.GetComponent<Camera>() != null)
			{
				text += $" | camera {obj.GetComponent<Camera>().rect}";
			}
			else if (obj.name == "PausePanel")
			{
				text += $" | paused={obj.activeSelf}";
			}
		}
		// Clip names in play order, empty when nothing started this frame.
		return text + " | sounds " + string.Join(",", AudioSource.started.Select(clip => clip.name));
	}
}
