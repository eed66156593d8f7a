using System;
using UnityEngine;

namespace GameHost
{
	/// <summary>Short builders for the objects that scenes and prefabs hold.</summary>
	public static class Make
	{
		/// <summary>An object under parent (or at the root) with the given components, in order.</summary>
		public static GameObject Obj(string name, Transform parent, params Type[] components)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		/// <summary>A UI object: a RectTransform and the given components.</summary>
		public static GameObject UI(string name, Transform parent, params Type[] components)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<RectTransform>();
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		/// <summary>UI objects, one per name, each with the same components.</summary>
		public static void UIs(Transform parent, string names, params Type[] components)
		{
			foreach (string name in names.Split(' ')) UI(name, parent, components);
		}

		public static GameObject Tagged(this GameObject go, string tag) { go.tag = tag; return go; }
		public static GameObject At(this GameObject go, float x, float y, float z = 0) { go.transform.localPosition = new Vector3(x, y, z); return go; }
		public static GameObject Scaled(this GameObject go, float x, float y) { go.transform.localScale = new Vector3(x, y, 1); return go; }
		public static GameObject Inactive(this GameObject go) { go.SetActive(false); return go; }
	}
}
