// Stand-in for the Unity engine's built-in components and assets that the scripts touch (Camera, Animator,
// SpriteRenderer, CanvasGroup, Sprite, Texture, Texture2D): they keep the values set on them.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>The first active camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (var go in GameObject.all)
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera camera && camera.enabled)
						return camera;
				return null;
			}
		}
	}

	/// <summary>Records the parameters and triggers set on it; nothing is animated.</summary>
	public class Animator : Behaviour
	{
		internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		internal readonly List<string> triggers = new List<string>();

		public void SetBool(string name, bool value) => bools[name] = value;

		public void SetTrigger(string name) => triggers.Add(name);
	}

	public class SpriteRenderer : Component
	{
		public int sortingOrder { get; set; }

		public Sprite sprite { get; set; }

		public Color color { get; set; } = Color.white;
	}

	public class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1;
	}

	public class Sprite : Object { }

	public class Texture : Object { }

	/// <summary>A blank texture; nothing reads its size.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}
}
