// Stand-in for the engine's UI, event system and scene manager (UnityEngine.UI,
// UnityEngine.EventSystems, UnityEngine.SceneManagement), with what src/ calls. See README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Sprite sprite;
	}

	public class Text : Behaviour {
		public string text = "";
	}

	public class CanvasScaler : Behaviour {
		public float scaleFactor = 1;
		public float referencePixelsPerUnit = 100;
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour {
		public static EventSystem current;

		void OnEnable() { current = this; }

		// Every active object with an enabled Image whose rectangle, its RectTransform's sizeDelta
		// around its position in screen pixels, holds the pointer position.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
			foreach (UI.Image image in Host.Active<UI.Image>()) {
				RectTransform rt = image.GetComponent<RectTransform>();
				Vector3 p = image.transform.position;
				if (image.enabled && rt && Math.Abs(eventData.position.x - p.x) <= rt.sizeDelta.x / 2 && Math.Abs(eventData.position.y - p.y) <= rt.sizeDelta.y / 2) {
					raycastResults.Add(new RaycastResult { gameObject = image.gameObject });
				}
			}
		}
	}

	public class PointerEventData {
		public Vector2 position;

		public PointerEventData(EventSystem eventSystem) { }
	}

	public struct RaycastResult {
		public GameObject gameObject;
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name;
	}

	// LoadScene takes effect at the end of the frame; what the new scene holds is the host's to
	// build, through sceneBuilder.
	public static class SceneManager {
		public static Action<string> sceneBuilder;

		public static void LoadScene(string sceneName) { Host.pendingScene = sceneName; }
		public static Scene GetActiveScene() { return new Scene { name = Host.scene }; }
	}
}
