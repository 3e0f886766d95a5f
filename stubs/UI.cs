// Stands in for Unity UI: images that the start prints, and buttons that it clicks by name.
using System;

namespace UnityEngine.UI {

	public class Image : Behaviour {
		public Sprite sprite;

		public bool IsActive () {
			return isActiveAndEnabled;
		}
	}

	public class Button : Behaviour {
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent ();

		public bool IsActive () {
			return isActiveAndEnabled;
		}

		public class ButtonClickedEvent {
			Action calls;

			public void AddListener (Action call) {
				calls += call;
			}
			public void Invoke () {
				calls ();
			}
		}
	}
}
