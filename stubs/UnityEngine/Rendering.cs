// Stand-in for Unity's rendering, animation, audio and GUI: nothing is drawn or played, it is recorded to be printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width = 256, height = 256;
	}

	// A blank placeholder sprite: a name and a size in world units.
	public class Sprite : Object
	{
		public Vector2 size = new Vector2(1, 1);
		public Sprite(string name, float width = 1, float height = 1) { this.name = name; size = new Vector2(width, height); }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string name, string text) { this.name = name; this.text = text; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		/// <summary>
		/// A zero-size box at the position in this stub; Unity gives the world-space bounds of the
		/// drawn geometry.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector2 size = sprite != null ? sprite.size : Vector2.zero;
				return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
			}
		}
	}

	// Keeps parameters and the played state; fires the animation events that a scene gives a state.
	public class Animator : Behaviour
	{
		public float speed = 1;
		public string state = "";
		public Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public List<Event> events = new List<Event>();
		float stateTime;
		bool fired;

		public class Event { public string state, function; public float time; }

		// Stand-in only: when STATE is entered, FUNCTION is sent to this object after SECONDS.
		public Animator OnState(string state, float seconds, string function)
		{
			events.Add(new Event { state = state, time = seconds, function = function });
			return this;
		}
		void Enter(string s) { state = s; stateTime = 0; fired = false; }
		public void Play(string s) { Enter(s); }
		public void Play(string s, int layer, float normalizedTime) { Enter(s); fired = normalizedTime >= 1; }
		/// <summary>
		/// Unity sets a trigger parameter that drives transitions; this stub instead enters a state
		/// with the trigger's name.
		/// </summary>
		public void SetTrigger(string name) { Enter(name); }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }

		internal void Tick()
		{
			if (!enabled || destroyed) return;
			stateTime += Time.deltaTime * speed;
			if (fired) return;
			Event e = events.FirstOrDefault(x => x.state == state);
			if (e != null && stateTime + 1e-4f >= e.time)
			{
				fired = true;
				Engine.Send(gameObject, e.function, null);
			}
		}
		public override string ToString()
		{
			return state + string.Concat(bools.Where(b => b.Value).Select(b => " " + b.Key));
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		public void Play() { if (!isPlaying) Engine.Log("sound: " + (clip != null ? clip.name : name)); isPlaying = true; }
		/// <summary>
		/// The delay is ignored here and the sound starts at once; Unity starts it after delay
		/// seconds.
		/// </summary>
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { if (isPlaying) Engine.Log("sound stopped: " + (clip != null ? clip.name : name)); isPlaying = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { if (clip != null) Engine.Log("sound: " + clip.name); }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		static Camera mainCamera;
		/// <summary>
		/// Unlike Unity, which gives the first enabled camera tagged MainCamera or null, this stub
		/// makes one camera on first use and never gives null.
		/// </summary>
		public static Camera main
		{
			get
			{
				if (mainCamera == null) mainCamera = new Camera();
				return mainCamera;
			}
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = 2 * orthographicSize / Screen.height;
			return new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z - 10);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float unit = 2 * orthographicSize / Screen.height;
			return new Vector3(p.x / unit + Screen.width / 2f, p.y / unit + Screen.height / 2f, 0);
		}
	}

	public static class Screen
	{
		public static int width = 1280, height = 1024;
		public static float dpi = 0;
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	[Serializable]
	public class GUIStyle
	{
		public FontStyle fontStyle;
		public int lineHeight = 24, charWidth = 12;
		public float CalcHeight(GUIContent content, float width)
		{
			int perLine = Math.Max(1, (int)(width / charWidth));
			return lineHeight * (content.text ?? "").Split('\n').Sum(l => 1 + l.Length / perLine);
		}
	}

	public static class GUI
	{
		internal static readonly List<string> labels = new List<string>();
		public static IReadOnlyList<string> Labels { get { return labels; } }
		public static Color color = Color.white;
		public static Matrix4x4 matrix;
		public static void Label(Rect r, string text, GUIStyle style) { labels.Add(text); }
		public static void DrawTexture(Rect r, Texture t) { }
		public static void BeginGroup(Rect r) { }
		public static void EndGroup() { }
	}
}
