// A stand-in for the Unity engine, not the engine: only the members that src/, examples/Host and the tests
// call, so that the game's scripts build and run. No physics, rendering or audio; the host plays those parts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum KeyCode { A, D, J, K, L, N, W, Y, Space, Escape, LeftArrow, RightArrow, Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button3 }

	public class Object
	{
		public string name;

		/// <summary>
		/// The copy and each of its components' copies join the running scene; the original stays out of it.
		/// </summary>
		public static GameObject Instantiate(GameObject original)
		{
			GameObject copy = new GameObject(original.name + "(Clone)");
			copy.components.Clear();
			foreach (Component component in original.components)
			{
				Component clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			SceneManager.GetActiveScene().objects.Add(copy);
			return copy;
		}

		public static void Destroy(GameObject obj)
		{
			SceneManager.GetActiveScene().objects.Remove(obj);
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly float created = Time.time;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
		}

		public bool activeSelf { get; private set; } = true;
		public Transform transform => GetComponent<Transform>();

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			SceneManager.GetActiveScene().objects.Where(obj => obj.activeSelf && obj.tag == tag).ToArray();

		/// <summary>
		/// Calls the method, private or public, on each MonoBehaviour of this object that has one.
		/// </summary>
		public void SendMessage(string methodName, params object[] value)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>())
			{
				behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, value);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component { public Vector3 position; }

	public class Behaviour : Component { public bool enabled = true; }

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) => Console.WriteLine(message);
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public override string ToString() => $"({x:0.##}, {y:0.##})";
	}

	public struct Vector3
	{
		public float x, y;
		public Vector3(float x, float y) { this.x = x; this.y = y; }
		public override string ToString() => $"({x:0.##}, {y:0.##})";
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public override string ToString() => $"({x:0.###}, {y:0.###}, {width:0.###}, {height:0.###})";
	}

	public struct Color
	{
		public float a;
		public static Color black => new Color { a = 1f };
	}

	public struct Bounds
	{
		public Vector3 min, max;
		public bool Contains(Vector3 point) => point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public int sortingOrder;
		public bool flipX;
	}

	/// <summary>
	/// Plays for its length in game time from its object's creation.
	/// </summary>
	public class Animation : Behaviour
	{
		public float length;
		public bool isPlaying => Time.time < gameObject.created + length;
	}

	public class AudioClip : Object { public float length; }

	public class AudioSource : Behaviour
	{
		/// <summary>The clips started since the host last cleared this.</summary>
		public static readonly List<AudioClip> started = new List<AudioClip>();
		float end;

		public bool isPlaying => Time.time < end;

		public void PlayOneShot(AudioClip clip)
		{
			end = Time.time + clip.length;
			started.Add(clip);
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool freezeRotation;
	}

	/// <summary>
	/// A box of the size that the scene sets, centred on its object.
	/// </summary>
	public class Collider2D : Behaviour
	{
		public Vector2 size;

		public Bounds bounds
		{
			get
			{
				Vector3 p = transform.position;
				return new Bounds { min = new Vector3(p.x - size.x / 2, p.y - size.y / 2), max = new Vector3(p.x + size.x / 2, p.y + size.y / 2) };
			}
		}
	}

	public class BoxCollider2D : Collider2D { }

	public class PolygonCollider2D : Collider2D { }

	public class Collision2D
	{
		public GameObject gameObject;
		public Vector2 relativeVelocity;
	}

	public static class Physics2D
	{
		public static readonly List<(Collider2D, Collider2D)> ignored = new List<(Collider2D, Collider2D)>();
		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) => ignored.Add((collider1, collider2));
	}

	/// <summary>
	/// Reads the keys and the analog value that the host set for the current frame.
	/// </summary>
	public static class Input
	{
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static float? axis;

		public static bool anyKeyDown => keys.Count > 0;
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

		// "Horizontal", Unity's default axis, also reads the arrow keys and A/D; other axes read the joystick alone.
		public static float GetAxis(string axisName) =>
			axis ?? (axisName != "Horizontal" ? 0f : GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? -1f : GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f);
	}

	public static class Time
	{
		public static float time;
		public static float timeScale = 1f;
	}

	public static class Random
	{
		public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
		public static float Range(float min, float max) => min + (float)System.Random.Shared.NextDouble() * (max - min);
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")[0].GetComponent<Camera>();
	}

	public static class GL
	{
		public static Color? cleared;
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) => cleared = backgroundColor;
	}

	public static class Application
	{
		public static bool isEditor;
		public static bool quitCalled;
		public static void Quit() => quitCalled = true;
	}
}

namespace UnityEngine.SceneManagement
{
	public class Scene
	{
		public int buildIndex;
		public readonly List<GameObject> objects = new List<GameObject>();
	}

	public static class SceneManager
	{
		public static Scene active;
		public static int? sceneToLoad;
		public static Scene GetActiveScene() => active;
		public static void LoadScene(int sceneBuildIndex) => sceneToLoad = sceneBuildIndex;
	}
}
