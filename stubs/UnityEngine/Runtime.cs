// Stand-in for the rest of the Unity engine the game calls: Time, Input, Camera, Physics2D and
// 2D colliders, Resources, PlayerPrefs, Application, Screen, Debug, scenes, and the components
// with no behaviour of their own here (audio, animation, particles, renderers: no device draws
// or plays anything). The Android bridge classes do nothing: there is no device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime;
		public static float timeScale = 1f;
		/// <summary>Raised once a frame after Update and the coroutines (the tween library runs on it).</summary>
		internal static event Action onFrame;
		internal static void RaiseFrame() { if (onFrame != null) onFrame(); }
	}

	public enum KeyCode { A, R, S, Z, Escape }

	/// <summary>The host sets the mouse and keys; key and button edges last one frame.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static bool mouseHeld, mouseDown, mouseUp;
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		public static void PressKey(KeyCode key) { keysDown.Add(key); }
		public static void MouseDown(Vector3 at) { mousePosition = at; mouseHeld = mouseDown = true; }
		public static void MouseMove(Vector3 at) { mousePosition = at; }
		public static void MouseUp(Vector3 at) { mousePosition = at; mouseHeld = false; mouseUp = true; }
		internal static void EndFrame() { keysDown.Clear(); mouseDown = mouseUp = false; }
	}

	/// <summary>Maps screen to world one to one.</summary>
	public class Camera : Behaviour
	{
		static Camera mainCamera;
		public float aspect = 0.5625f;
		public static Camera main
		{
			get
			{
				var cam = FindObjectOfType<Camera>();
				if (cam) return cam;
				if (!mainCamera) mainCamera = new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>();
				return mainCamera;
			}
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
	}

	public class Collider2D : Behaviour
	{
		internal virtual bool Holds(Vector2 p) { return false; }
	}
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override bool Holds(Vector2 p)
		{
			var s = transform.lossyScale;
			var c = (Vector2)transform.position;
			return Math.Abs(p.x - c.x) <= Math.Abs(size.x * s.x) / 2f && Math.Abs(p.y - c.y) <= Math.Abs(size.y * s.y) / 2f;
		}
	}

	public static class Physics2D
	{
		/// <summary>The active collider whose box holds the point; the last one built wins, as the one drawn on top.</summary>
		public static Collider2D OverlapPoint(Vector2 point)
		{
			return Host.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>())
				.LastOrDefault(c => c.enabled && c.Holds(point));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Texture : Object
	{
		public int width, height;
	}
	public enum TextureFormat { RGB24 }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		public byte[] EncodeToPNG() { return new byte[0]; }
	}

	/// <summary>Missing art: every sprite is blank, named after its path.</summary>
	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { name = "created" };
		}
	}

	public static class Resources
	{
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			if (type == typeof(TextAsset))
			{
				var file = Path.Combine(root, path + ".xml");
				return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
			}
			if (type == typeof(Sprite)) return new Sprite { name = path };
			return Host.Prefab(path);
		}
	}

	/// <summary>Kept in PlayerPrefs.json in persistentDataPath, written on each change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;
		static string loadedFrom;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				}
				return values;
			}
		}
		static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			Save();
		}
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			JsonElement v;
			return Values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
		}
		public static string GetString(string key, string defaultValue = "")
		{
			JsonElement v;
			return Values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}
	}

	public enum RuntimePlatform { Android, LinuxPlayer }

	public static class Application
	{
		/// <summary>From the setting PERSISTENT_DATA_PATH, so each run or test can have its own folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.CurrentDirectory, "save");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
	}

	public static class Screen
	{
		public static int width = 720, height = 1280;
	}

	public static class Debug
	{
		public static void Log(object message) { }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
	}

	/// <summary>No clips exist: nothing plays.</summary>
	public class Animator : Behaviour
	{
		public void Play(string stateName) { }
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class TextMesh : Component
	{
		public string text = "";
	}

	/// <summary>No network here: every request ends at once with an error.</summary>
	public class WWW
	{
		public WWW(string url) { }
		public string text { get { return string.Empty; } }
		public string error { get { return "no network"; } }
		public float progress { get { return 1f; } }
	}

	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex;
		public string name { get { return Host.SceneName(buildIndex); } }
		public static bool operator ==(Scene a, Scene b) { return a.buildIndex == b.buildIndex; }
		public static bool operator !=(Scene a, Scene b) { return a.buildIndex != b.buildIndex; }
		public override bool Equals(object o) { return o is Scene s && s == this; }
		public override int GetHashCode() { return buildIndex; }
	}

	/// <summary>A load takes effect at the end of the frame, as in the player.</summary>
	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { buildIndex = Host.sceneIndex }; }
		/// <summary>Only the active scene is loaded; another name gives an invalid scene.</summary>
		public static Scene GetSceneByName(string name)
		{
			return new Scene { buildIndex = Host.SceneIndex(name) == Host.sceneIndex ? Host.sceneIndex : -1 };
		}
		public static void LoadScene(string name) { Host.pendingScene = name; }
	}
}
