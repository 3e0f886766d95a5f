// The console start, doing what Unity and the scene file did: it loads GameScene, then reads a line at a time,
// a button's name to click it or "wait N" to run N seconds, runs one second of game time and prints the screen.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {

	public static void Main () {
		Load ();
		string line;
		while (!Engine.Quit && (line = Console.ReadLine ()) != null) {
			Enter (line.Trim ());
		}
	}

	public static void Load () {
		SceneManager.Scenes ["GameScene"] = GameScene.Build;
		SceneManager.LoadScene ("GameScene");
		Engine.Run (1);
		PrintScreen ();
	}

	public static void Enter (string line) {
		if (line.StartsWith ("wait ")) {
			Engine.Run (float.Parse (line.Substring (5)));
		} else {
			Click (line);
		}
		Engine.Run (1);
		PrintScreen ();
	}

	// As Unity would: only a button that is active, enabled and interactable takes a click.
	static void Click (string name) {
		var button = Engine.Objects.Find (o => o.name == name && o.GetComponent<Button> () != null)?.GetComponent<Button> ();
		if (button == null) {
			Console.WriteLine ("There is no button " + name);
		} else if (!button.IsActive () || !button.interactable) {
			Console.WriteLine (name + " can't be clicked now");
		} else {
			button.onClick.Invoke ();
		}
	}

	static void PrintScreen () {
		Console.WriteLine ("Screen " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " full screen" : "") + ", camera aspect " + Camera.main.aspect.ToString ("0.00"));
		foreach (var item in Engine.Objects) {
			var image = item.GetComponent<Image> ();
			if (image == null || !image.IsActive ()) {
				continue;
			}
			var t = item.transform;
			Console.WriteLine ("  " + item.name + (image.sprite == null ? "" : ": " + image.sprite.name)
				+ (t.localPosition.x == 0 && t.localPosition.y == 0 ? "" : " at (" + t.localPosition.x.ToString ("0") + ", " + t.localPosition.y.ToString ("0") + ")")
				+ (t.localScale.x == 1 ? "" : " scale " + t.localScale.x.ToString ("0.00")));
		}
	}
}
