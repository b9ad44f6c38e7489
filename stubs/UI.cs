// Stand-in for the game engine's UI, sprite and audio components and its event system: plain
// values that the host draws as text in `show`; buttons and sliders run the handlers the host
// wires to them.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class SpriteRenderer : Component {
		public Color color = new Color(1, 1, 1, 1);
	}

	public class AudioSource : Component {
		public float volume = 1;
		public float pitch = 1;
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Image : Component {
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Button : Component {
		public bool interactable = true;
		public readonly List<Action> onClick = new List<Action>();
	}

	/// <summary>A changed value runs the change handlers, as a drag or a script would.</summary>
	public class Slider : Component {
		float current;
		public readonly List<Action> onValueChanged = new List<Action>();

		public float value {
			get { return current; }
			set {
				if (value == current) return;
				current = value;
				foreach (Action handler in onValueChanged) handler();
			}
		}
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem {
		public static EventSystem current = new EventSystem();
		public GameObject currentSelectedGameObject;
	}
}
