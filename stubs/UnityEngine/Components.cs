// Stand-in for the Unity engine's built-in components and assets. Nothing is drawn or heard: each
// keeps the state the game sets (a clip, a volume, a colour) so it can be read back.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		Rect? mPixelRect;

		public Rect pixelRect
		{
			get { return mPixelRect ?? new Rect(0, 0, Screen.width, Screen.height); }
			set { mPixelRect = value; }
		}

		/// <summary>The enabled camera tagged MainCamera; a blank scene answers with a blank one.</summary>
		public static Camera main
		{
			get
			{
				foreach (var root in EngineLoop.roots.ToArray())
					foreach (var c in root.GetComponentsInChildren<Camera>())
						if (c.enabled && c.tag == "MainCamera") return c;
				if (!SceneManagement.SceneManager.blank) return null;
				return new GameObject("Main Camera", true, false) { tag = "MainCamera" }.AddComponent<Camera>();
			}
		}

		/// <summary>Pixels from the bottom left; z is the distance in front of the camera. As in Unity,
		/// the camera's scale plays no part.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			var r = pixelRect;
			float half = orthographic ? orthographicSize : Mathf.Max(p.z, 1e-5f) * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float scale = r.height * 0.5f / half;
			return new Vector3(r.x + r.width * 0.5f + p.x * scale, r.y + r.height * 0.5f + p.y * scale, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var r = pixelRect;
			float half = orthographic ? orthographicSize : Mathf.Max(position.z, 1e-5f) * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float scale = half / (r.height * 0.5f);
			var local = new Vector3((position.x - r.x - r.width * 0.5f) * scale, (position.y - r.y - r.height * 0.5f) * scale, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying { get; private set; }

		/// <summary>The last clip played as a one-shot, with its volume.</summary>
		public AudioClip lastOneShot { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1) { lastOneShot = oneShot; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
		}

		public void SetColor(string property, Color color) { colors[property] = color; }
		public Color GetColor(string property) { Color c; return colors.TryGetValue(property, out c) ? c : Color.black; }
	}

	public class Renderer : Component
	{
		Material mShared;
		bool mOwned;
		public bool enabled = true;

		/// <summary>This renderer's own copy of its material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (!mOwned) { mShared = mShared == null ? new Material() : new Material(mShared); mOwned = true; }
				return mShared;
			}
			set { mShared = value; mOwned = false; }
		}

		/// <summary>The material shared with other renderers; a blank one when none was given.</summary>
		public Material sharedMaterial
		{
			get { return mShared ?? (mShared = new Material()); }
			set { mShared = value; mOwned = false; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class Animator : Behaviour { public float speed = 1; }
	public class Light : Behaviour { public float intensity = 1; }
	public class Rigidbody : Component { public bool freezeRotation; }
	public class Collider : Component { }

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture { }

	public class TextAsset : Object
	{
		readonly byte[] mBytes;

		public TextAsset(byte[] bytes) { mBytes = bytes; }

		public string text { get { return new UTF8Encoding(false).GetString(mBytes).TrimStart('\uFEFF'); } }

		/// <summary>A new copy on every read, as in Unity.</summary>
		public byte[] bytes { get { return (byte[])mBytes.Clone(); } }
	}
}
