// Stand-in for the Unity engine (not Unity's code): renderers, sprites, meshes, camera, animator, sound and effects.
// Nothing is drawn or played: the state the scripts set is kept for the host to read.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();

		internal override Component CloneTo(GameObject go)
		{
			var r = (Renderer)base.CloneTo(go);
			r.material = new Material { color = material.color };
			return r;
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height) { this.width = width; this.height = height; name = "Texture2D"; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }

		/// <summary>
		/// The pivot is ignored and not stored, unlike Unity's Sprite.Create, which keeps it on the
		/// sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, name = texture.name }; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		internal bool dynamic;

		public void Clear()
		{
			vertices = normals = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}

		public void MarkDynamic() { dynamic = true; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	// An orthographic camera looking along its forward (+z unrotated).
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get
			{
				var go = Engine.Active(o => o.tag == "MainCamera" && o.GetComponent<Camera>() && o.GetComponent<Camera>().enabled);
				return go ? go.GetComponent<Camera>() : null;
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float unit = 2 * orthographicSize / Screen.height;
			var t = transform;
			var origin = t.position + t.right * ((position.x - Screen.width / 2f) * unit) + t.up * ((position.y - Screen.height / 2f) * unit);
			return new Ray(origin, t.forward);
		}
	}

	public class Animator : Behaviour
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		internal bool playback = true;

		/// <summary>
		/// A trigger stays set here, since no state machine consumes it the way Unity's does.
		/// </summary>
		public void SetTrigger(string name) { parameters[name] = true; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void StopPlayback() { playback = false; }

		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0; }

		internal override Component CloneTo(GameObject go)
		{
			var a = (Animator)base.CloneTo(go);
			a.parameters = new Dictionary<string, object>(parameters);
			return a;
		}
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true once Play is called, with no clip or end. In Unity it turns false
		/// when playback stops or there is nothing to play.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	// Plays from the moment it is made (or cloned) for its duration in game time.
	public class ParticleSystem : Component
	{
		public float duration = 5;
		double started = Time.now;

		public bool isPlaying { get { return Time.now - started < duration; } }

		internal override Component CloneTo(GameObject go)
		{
			var p = (ParticleSystem)base.CloneTo(go);
			p.started = Time.now;
			return p;
		}
	}

	public static class Gizmos
	{
		public static Color color;

		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public class GUIContent
	{
		public string text;

		public GUIContent(string text) { this.text = text; }
	}

	// Measures with a fixed plain font: 8 pixels a character, 16 a line.
	public class GUIStyle
	{
		public Vector2 CalcSize(GUIContent content)
		{
			int width = 0;
			var lines = content.text.Split('\n');
			foreach (var l in lines) { width = System.Math.Max(width, l.Length); }
			return new Vector2(width * 8 + 8, lines.Length * 16 + 4);
		}
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle();
		public GUIStyle box = new GUIStyle();
	}

	// Each draw is kept as a line of text for the host to read after the frame.
	public static class GUI
	{
		public static GUISkin skin = new GUISkin();

		static void Draw(string kind, Rect position, string text) { Engine.Drawn.Add(kind + " " + position + " " + text.Replace("\n", " / ")); }

		public static void Label(Rect position, string text) { Draw("Label", position, text); }
		public static void Box(Rect position, string text) { Draw("Box", position, text); }
		public static void DrawTexture(Rect position, Texture2D image) { Draw("Texture", position, image ? image.name : "none"); }

		/// <summary>
		/// This returns true on the frame the mouse button goes down inside the rectangle, whereas
		/// Unity's GUI.Button fires when the button is released.
		/// </summary>
		public static bool Button(Rect position, string text)
		{
			Draw("Button", position, text);
			var m = Input.mousePosition;
			return Input.GetKeyDown(KeyCode.Mouse0) && position.Contains(new Vector2(m.x, Screen.height - m.y));
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed, writable fields, unlike Unity's Screen.width and Screen.height, which
		/// are read-only and follow the real screen.
		/// </summary>
		public static int width = 800;
		public static int height = 600;
	}

	public static class Debug
	{
		public static void Log(object message) { System.Console.WriteLine(message); }
	}
}
