// What the editor held: small helpers the scene and prefab builders use to make objects, as a
// scene file would describe them (a RectTransform on every UI object).
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
	public static GameObject Go(string name, Transform parent, bool active = true)
	{
		var go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent, false);
		if (!active) go.SetActive(false);
		return go;
	}

	public static GameObject Go(string name, Transform parent, float x, float y, bool active = true)
	{
		var go = Go(name, parent, active);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Go(name, parent, active).AddComponent<T>();
	}

	public static Text Text(string name, Transform parent, string text = "")
	{
		var t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	public static Image Image(string name, Transform parent, bool active = true)
	{
		var image = Add<Image>(name, parent, active);
		image.sprite = Resources.Load<Sprite>("Images/Texture/" + name);
		return image;
	}

	/// <summary>A button with its image, and a label child "Text" when a label is given.</summary>
	public static Button Button(string name, Transform parent, string label = null, bool active = true)
	{
		var go = Go(name, parent, active);
		go.AddComponent<Image>();
		var button = go.AddComponent<Button>();
		if (label != null) Text("Text", go.transform, label);
		return button;
	}

	/// <summary>A button wired in the editor to call target's method by name on click.</summary>
	public static Button Button(string name, Transform parent, Component target, string method, object arg = null)
	{
		var button = Button(name, parent);
		button.onClick.AddPersistentListener(target, method, arg);
		return button;
	}

	public static BoxCollider2D Collider(GameObject go, float width, float height)
	{
		var box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		return box;
	}

	public static Canvas Canvas(string name = "Canvas")
	{
		return Add<Canvas>(name, null);
	}

	/// <summary>A prefab asset, as a field set in the editor would point to it.</summary>
	public static GameObject Prefab(string path)
	{
		return Resources.Load<GameObject>(path);
	}
}
