using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameHost
{
	/// <summary>
	/// The player's device, one command a line: wait N, click NAME, enter NAME, exit NAME, mouse X Y,
	/// press left|right|middle, key K..., scroll D, screen, quit. NAME is an object's name or the end of
	/// its path (Parent/Child). press, key and scroll last one frame, which runs at once.
	/// </summary>
	public class Device
	{
		string scene = Application.loadedLevelName;

		/// <summary>Runs one command; false on quit.</summary>
		public bool Run(string line, TextWriter output)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return true;
			string rest = line.Trim().Substring(words[0].Length).Trim();
			switch (words[0])
			{
				case "quit": return false;
				case "wait": Frames(words.Length > 1 ? int.Parse(words[1]) : 1, output); break;
				case "click": Pointer(rest, output, (h, d) => (h as IPointerClickHandler)?.OnPointerClick(d)); break;
				case "enter": Pointer(rest, output, (h, d) => (h as IPointerEnterHandler)?.OnPointerEnter(d)); break;
				case "exit": Pointer(rest, output, (h, d) => (h as IPointerExitHandler)?.OnPointerExit(d)); break;
				case "mouse": Input.HostSetMouse(float.Parse(words[1]), float.Parse(words[2])); break;
				case "press": Press(words[1], output); Frames(1, output); break;
				case "key":
					foreach (string k in words.Skip(1)) Input.HostPressKey((KeyCode)Enum.Parse(typeof(KeyCode), k, true));
					Frames(1, output);
					break;
				case "scroll": Input.HostScroll(float.Parse(words[1])); Frames(1, output); break;
				case "screen": Screen(output); break;
				default: output.WriteLine("unknown command: " + words[0]); break;
			}
			return true;
		}

		/// <summary>Runs n frames, telling when a scene was loaded.</summary>
		public void Frames(int n, TextWriter output)
		{
			for (int i = 0; i < n; i++)
			{
				UnityEngine.Host.Frame();
				if (Application.loadedLevelName != scene)
				{
					scene = Application.loadedLevelName;
					output.WriteLine("scene " + scene);
				}
			}
		}

		/// <summary>A left press also clicks the 2D collider under the mouse, as the camera's Physics2DRaycaster does.</summary>
		static void Press(string button, TextWriter output)
		{
			int b = button == "left" ? 0 : button == "right" ? 1 : 2;
			Input.HostPressButton(b);
			if (b != 0 || Camera.main == null) return;
			Collider2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0f).collider;
			if (hit != null) Send(hit.gameObject, output, (h, d) => (h as IPointerClickHandler)?.OnPointerClick(d));
		}

		/// <summary>The active object with that name or path end; the first one made when several are.</summary>
		public static GameObject Find(string name)
		{
			return UnityEngine.Host.Objects().FirstOrDefault(o => o.name == name && !name.Contains("/") || PathOf(o).EndsWith("/" + name) || PathOf(o) == name);
		}

		/// <summary>The pointer reaches an active object, unless its own Graphic is off (Unity's raycast skips it).</summary>
		static void Pointer(string name, TextWriter output, Action<IEventSystemHandler, PointerEventData> send)
		{
			GameObject go = Find(name);
			Graphic graphic = go == null ? null : go.GetComponent<Graphic>();
			if (go == null || graphic != null && !graphic.enabled) { output.WriteLine("no active object " + name); return; }
			Send(go, output, send);
		}

		/// <summary>
		/// The event goes to the first handlers found from the object up through its parents. Only a Selectable
		/// (a button) becomes the selected object, as in Unity; a plain image leaves none.
		/// </summary>
		static void Send(GameObject go, TextWriter output, Action<IEventSystemHandler, PointerEventData> send)
		{
			PointerEventData data = new PointerEventData(null) { button = PointerEventData.InputButton.Left, selectedObject = go.GetComponent<Selectable>() != null ? go : null };
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				IEventSystemHandler[] handlers = t.gameObject.GetComponents<IEventSystemHandler>();
				if (handlers.Length == 0) continue;
				foreach (IEventSystemHandler h in handlers)
				{
					try { send(h, data); }
					catch (Exception e) { UnityEngine.Host.Errors.Add(e.ToString()); output.WriteLine("error: " + e.GetType().Name + ": " + e.Message); }
				}
				break;
			}
		}

		static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			return path;
		}

		/// <summary>The stand-in for the display: every active UI Text, as path: text.</summary>
		public static void Screen(TextWriter output)
		{
			output.WriteLine("[" + Application.loadedLevelName + ", frame " + UnityEngine.Host.FrameCount + ", speed " + Time.timeScale + "]");
			foreach (GameObject go in UnityEngine.Host.Objects())
			{
				Text text = go.GetComponent<Text>();
				if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) output.WriteLine(PathOf(go) + ": " + text.text.Replace("\n", " / "));
			}
			foreach (string label in UnityEngine.Host.Labels) output.WriteLine("label: " + label);
			output.WriteLine("hidden images: " + string.Join(", ", UnityEngine.Host.Objects().Where(o => o.GetComponent<Image>() != null && !o.GetComponent<Image>().enabled).Select(o => o.name)));
		}
	}
}
