// Stand-in for Unity's runtime services: Time, Input, Screen, Cursor, Application, PlayerPrefs, Debug,
// Resources and the asset types, the camera, renderers, sound, animation, colliders and GUI calls.
// Nothing is drawn or played: there is no renderer and no sound device.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal const float fixedStep = 0.02f;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = fixedStep;
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get; internal set; }
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Delete,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		KeypadPlus, KeypadMinus, UpArrow, DownArrow, RightArrow, LeftArrow,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly bool[] buttons = new bool[3];
		static Vector3 position, lastPosition;
		static float scroll;
		public static Vector3 mousePosition { get { return position; } }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// A key counts as pressed only in the frame after the host presses it, for GetKey too; in
		/// Unity GetKey stays true while the key is held.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttons[button]; }
		public static float GetAxis(string axis)
		{
			switch (axis)
			{
				case "Mouse X": return (position.x - lastPosition.x) * 0.1f;
				case "Mouse Y": return (position.y - lastPosition.y) * 0.1f;
				case "Mouse ScrollWheel": return scroll;
			}
			throw new ArgumentException("Input Axis " + axis + " is not setup.");
		}

		/// <summary>Host's: the device state for the next frame; keys and buttons last that one frame.</summary>
		public static void HostSetMouse(float x, float y) { position = new Vector3(x, y, 0); }
		public static void HostPressKey(KeyCode key) { keys.Add(key); }
		public static void HostPressButton(int button) { buttons[button] = true; }
		public static void HostScroll(float delta) { scroll = delta; }
		internal static void NextFrame()
		{
			keys.Clear();
			Array.Clear(buttons, 0, 3);
			scroll = 0;
			lastPosition = position;
		}
		internal static void Clear() { NextFrame(); position = lastPosition = new Vector3(Screen.width / 2, Screen.height / 2, 0); }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static void LoadLevel(string name) { Engine.pendingScene = name; }
		public static void LoadLevel(int index) { Engine.pendingScene = Host.SceneName(index); }
		public static void ExternalCall(string functionName, params object[] args)
		{
			// Only logs the call; Unity in a web build calls the page's JavaScript function.
			Debug.Log("ExternalCall " + functionName + "(" + string.Join(", ", args) + "): no browser page to call");
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live in memory only and are lost when the process ends, unlike Unity's
		/// PlayerPrefs, which are saved between runs.
		/// </summary>
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key) { int v; return ints.TryGetValue(key, out v) ? v : 0; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static bool HasKey(string key) { return ints.ContainsKey(key); }
		public static void DeleteAll() { ints.Clear(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	// ---- assets ----
	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset(string text) { content = text; }
		public string text { get { return content; } }
	}
	public class Texture : Object { }
	public sealed class Texture2D : Texture
	{
		/// <summary>
		/// Size, format and pixels are dropped, so the texture holds no image data, unlike Unity.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) { }
		public void Apply() { }
	}
	public enum TextureFormat { ARGB32 }
	public sealed class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
	}
	public class AudioClip : Object { }
	public class Material : Object { public Color color { get; set; } = Color.white; }
	public class Font : Object { public Material material { get; set; } = new Material(); }

	public static class Resources
	{
		static string root;
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>The folder that plays Assets/Resources, found above the program.</summary>
		static string Root
		{
			get
			{
				if (root != null) return root;
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "Resources")) && Directory.Exists(Path.Combine(d.FullName, "stubs")))
							return root = Path.Combine(d.FullName, "Resources");
				throw new DirectoryNotFoundException("No Resources folder above " + Directory.GetCurrentDirectory());
			}
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			if (type == typeof(GameObject) || type == typeof(Object))
			{
				GameObject prefab = Host.Prefab(path);
				if (prefab != null) return prefab;
			}
			string key = path + "|" + type.Name;
			Object asset;
			if (Host.assets.TryGetValue(path, out asset) && type.IsInstanceOfType(asset)) return asset;
			if (assets.TryGetValue(key, out asset)) return asset;
			string dir = Path.GetDirectoryName(Path.Combine(Root, path));
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(path)) continue;
				switch (Path.GetExtension(file))
				{
					case ".txt": case ".xml": case ".csv": case ".json": asset = new TextAsset(File.ReadAllText(file)); break;
					// Image files give an empty Sprite or Texture2D without their pixels, and
					// sound files an empty AudioClip.
					case ".png": case ".jpg": asset = type == typeof(Sprite) ? new Sprite() : (Object)new Texture2D(1, 1, TextureFormat.ARGB32, false); break;
					case ".wav": case ".ogg": asset = new AudioClip(); break;
					case ".mat": asset = new Material(); break;
					case ".ttf": asset = new Font(); break;
					default: continue;
				}
				if (!type.IsInstanceOfType(asset)) { asset = null; continue; }
				asset.name = Path.GetFileName(path);
				return assets[key] = asset;
			}
			return null;
		}
	}

	// ---- components that keep state for the scripts ----
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (go.tag == "MainCamera" && !go.destroyed && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}
		float Aspect { get { return (float)Screen.width / Screen.height; } }
		/// <summary>
		/// Every camera is taken as orthographic and unrotated, looking along +z; Unity also
		/// applies the camera's rotation and perspective projection.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (v.x * 2 - 1) * orthographicSize * Aspect, p.y + (v.y * 2 - 1) * orthographicSize, p.z + v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 p = transform.position;
			return new Vector3(((w.x - p.x) / (orthographicSize * Aspect) + 1) / 2, ((w.y - p.y) / orthographicSize + 1) / 2, w.z - p.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 v = WorldToViewportPoint(w);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		Material mat;
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
		/// <summary>
		/// Built from the transform's position and lossy scale, not from the drawn mesh or sprite
		/// as in Unity.
		/// </summary>
		public Bounds bounds { get { return new Bounds { center = transform.position, extents = transform.lossyScale / 2 }; } }
	}
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}
	public sealed class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position) { }
		public void SetWidth(float start, float end) { }
	}
	public sealed class TrailRenderer : Renderer { }
	public sealed class TextMesh : Component { public string text { get; set; } = ""; }

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop; in Unity it turns false when the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed { get; set; } = 1f;
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		internal override void Remap(Func<object, object> map) { parameters = new Dictionary<string, object>(parameters); }
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public sealed class Canvas : Behaviour { public RenderMode renderMode { get; set; } public Camera worldCamera { get; set; } }
	public sealed class CanvasGroup : Behaviour
	{
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}

	public class GUIElement : Behaviour { }
	public sealed class GUITexture : GUIElement
	{
		public Color color { get; set; } = Color.gray;
		public Texture texture { get; set; }
	}
	public class GUIStyle { public Font font { get; set; } }
	public class GUI
	{
		public static Color contentColor { get; set; } = Color.white;
		/// <summary>
		/// Records the text for the host instead of drawing it; position and style are ignored.
		/// </summary>
		public static void Label(Rect position, string text) { Host.Labels.Add(text); }
		public static void Label(Rect position, string text, GUIStyle style) { Host.Labels.Add(text); }
		public static void DrawTexture(Rect position, Texture image) { }
	}
	public sealed class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	// ---- physics ----
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
	public class MeshCollider : Collider { }
	/// <summary>Marks the object that receives its child colliders' trigger messages.</summary>
	public sealed class Rigidbody : Component { }
	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D { }
	public class CircleCollider2D : Collider2D { }

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Physics2D
	{
		/// <summary>
		/// Direction and distance are ignored: only colliders that contain the origin count, and
		/// the last one found wins, unlike Unity, which casts along the ray and gives the nearest
		/// hit.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
		{
			Collider2D best = null;
			foreach (GameObject go in Engine.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Collider2D c in go.GetComponents<Collider2D>())
					if (c.enabled && Physics.Contains(c.transform, c is CircleCollider2D, origin)) best = c;
			}
			return new RaycastHit2D { collider = best };
		}
	}

	/// <summary>Trigger overlaps: each 3D collider is a sphere of diameter 1 scaled by its object's x and y; 2D boxes are unit squares.</summary>
	public static class Physics
	{
		static HashSet<long> overlaps = new HashSet<long>();
		internal static void Clear() { overlaps.Clear(); }

		internal static bool Contains(Transform t, bool circle, Vector2 point)
		{
			Vector3 p = t.position, s = t.lossyScale;
			if (circle) return Vector2.Distance(p, point) <= 0.5f * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			return Math.Abs(point.x - p.x) <= Math.Abs(s.x) / 2 && Math.Abs(point.y - p.y) <= Math.Abs(s.y) / 2;
		}

		static List<Collider> Live()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is Collider && ((Collider)c).enabled && !c.destroyed) list.Add((Collider)c);
			}
			return list;
		}

		/// <summary>
		/// Any two enabled colliders on different objects are tested, with no trigger flag or
		/// Rigidbody needed as Unity requires, and only OnTriggerEnter and OnTriggerExit are sent,
		/// never OnTriggerStay.
		/// </summary>
		internal static void Step()
		{
			List<Collider> live = Live();
			HashSet<long> now = new HashSet<long>();
			Dictionary<int, Collider> byId = new Dictionary<int, Collider>();
			Vector3[] pos = new Vector3[live.Count];
			float[] radius = new float[live.Count];
			for (int i = 0; i < live.Count; i++)
			{
				byId[live[i].GetInstanceID()] = live[i];
				pos[i] = live[i].transform.position;
				Vector3 s = live[i].transform.lossyScale;
				radius[i] = 0.5f * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			}
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					if (live[i].go == live[j].go) continue;
					float dx = pos[i].x - pos[j].x, dy = pos[i].y - pos[j].y, dz = pos[i].z - pos[j].z, r = radius[i] + radius[j];
					if (dx * dx + dy * dy + dz * dz >= r * r) continue;
					int a = live[i].GetInstanceID(), b = live[j].GetInstanceID();
					long key = a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
					now.Add(key);
					if (!overlaps.Contains(key)) Pair(live[i], live[j], "OnTriggerEnter");
				}
			foreach (long key in overlaps)
			{
				if (now.Contains(key)) continue;
				Collider a, b;
				if (byId.TryGetValue((int)(key >> 32), out a) && byId.TryGetValue((int)(uint)key, out b)) Pair(a, b, "OnTriggerExit");
			}
			overlaps = now;
		}

		static void Pair(Collider a, Collider b, string message)
		{
			Deliver(a, b, message);
			Deliver(b, a, message);
		}
		static void Deliver(Collider self, Collider other, string message)
		{
			if (self.destroyed || other.destroyed) return;
			Engine.Send(self.go, message, other);
			for (Transform t = self.transform.parentTr; t != null; t = t.parentTr)
				if (t.go.GetComponent<Rigidbody>() != null) { Engine.Send(t.go, message, other); break; }
		}
	}
}
