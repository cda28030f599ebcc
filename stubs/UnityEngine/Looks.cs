// Stand-in for the Unity engine: camera projection and looks (renderers, materials, textures, sounds) kept as state.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f;

		/// <summary>
		/// This returns the first enabled camera whatever its tag, while Unity returns the first
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>()) if (c != null && c.enabled) return c;
				return null;
			}
		}

		float Scale => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) / (Screen.height * 0.5f);

		// Direction through a screen point, with a forward component of 1.
		Vector3 Through(Vector3 p)
		{
			Quaternion q = transform.rotation;
			float s = Scale;
			return q * new Vector3((p.x - Screen.width * 0.5f) * s, (p.y - Screen.height * 0.5f) * s, 1);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 d = Through(p);
			return new Ray(transform.position + d.normalized * nearClipPlane, d);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + Through(p) * p.z;

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float s = Scale * l.z;
			return new Vector3(Screen.width * 0.5f + l.x / s, Screen.height * 0.5f + l.y / s, l.z);
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		internal object owner;
		public Material() { }
		public Material(Material m) { name = m.name; color = m.color; mainTexture = m.mainTexture; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;

		public Material sharedMaterial { get => mat; set => mat = value; }

		// The renderer's own copy; a renderer copied by Instantiate makes its own on first use.
		public Material material
		{
			get
			{
				if (mat == null || !ReferenceEquals(mat.owner, this)) material = mat == null ? new Material() : new Material(mat);
				return mat;
			}
			set { mat = value; if (value != null) value.owner = this; }
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>
		/// Only the PNG width and height are read here, with no pixels. Unity also decodes the
		/// image and accepts JPG data.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G' || data[12] != 'I' || data[15] != 'R') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Sprite : Object { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Animator : Behaviour
	{
		public string lastState;
		public void SetTrigger(string name) { lastState = name; }
		public void Play(string state) { lastState = state; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1, time;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		/// <summary>
		/// The delay is ignored here and the sound counts as playing at once, while Unity starts it
		/// after the delay.
		/// </summary>
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { isPlaying = false; }
	}
}
