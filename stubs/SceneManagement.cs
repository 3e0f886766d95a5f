// Stands in for Unity's scene loading: the start registers each scene's builder by name; a load drops the old scene's objects, invokes and coroutines and builds the new one at the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {

	public static class SceneManager {
		public static Dictionary<string, Action> Scenes = new Dictionary<string, Action> ();
		static string pending;

		public static void LoadScene (string sceneName) {
			pending = sceneName;
		}
		internal static void LoadPending () {
			if (pending != null) {
				// Drops every object; Unity keeps DontDestroyOnLoad ones.
				Engine.Clear ();
				Scenes [pending] ();
				pending = null;
			}
		}
	}
}
