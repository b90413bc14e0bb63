// Stand-in for the engine's rendering, animation, audio and camera components (UnityEngine):
// nothing is drawn or heard; each keeps what is set on it so a host can read it. See README.md.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Sprite : Object {
		public Vector2 size;

		public Sprite(string name, Vector2 size) {
			this.name = name;
			this.size = size;
		}
	}

	public class Material : Object {
		public Color color = Color.white;
	}

	public class AudioClip : Object {
		public AudioClip(string name) { this.name = name; }
	}

	public class SpriteRenderer : Behaviour {
		public Sprite sprite;
		public Material material = new Material();

		// The sprite's size times the scale, around the position.
		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale, size = sprite == null ? Vector3.zero : (Vector3)sprite.size;
				return new Bounds(transform.position, new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y), 0));
			}
		}

		internal override void Cloned() { material = new Material { color = material.color }; }
	}

	// Holds its parameters; a trigger stays set until Rebind clears them all.
	public class Animator : Behaviour {
		public Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void Rebind() { parameters.Clear(); }

		internal override void Cloned() { parameters = new Dictionary<string, object>(parameters); }
	}

	// Holds its clip, volume, whether it plays and the clips played one-shot.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public List<AudioClip> oneShots = new List<AudioClip>();

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip audioClip) { oneShots.Add(audioClip); }

		internal override void Cloned() { oneShots = new List<AudioClip>(); }
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5;

		// The first active camera whose object is tagged "MainCamera".
		public static Camera main {
			get { return Host.Active<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
		}
	}

	// A component of its own here; src only holds it in fields and sets sizeDelta.
	public class RectTransform : Component {
		public Vector2 sizeDelta;
	}
}
