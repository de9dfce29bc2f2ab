// A plain stand-in for the Unity engine's UI and events: the fields the scripts set, drawn nowhere.
namespace UnityEngine.UI {
	public class Image : MonoBehaviour {
		public Sprite sprite;
		public Color color = new Color(1f, 1f, 1f);
	}

	public class Text : MonoBehaviour {
		public string text = "";
		public Color color = new Color(0f, 0f, 0f);
	}

	public class RawImage : MonoBehaviour {
		public Texture texture;
	}

	public class Button : MonoBehaviour { }
}

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		UnityAction listeners;

		public void AddListener(UnityAction call) { listeners += call; }
		public void Invoke() { listeners?.Invoke(); }
	}
}
