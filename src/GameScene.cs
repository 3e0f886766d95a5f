// Builds GameScene in code, as GameScene.unity held it: its objects, the public fields that the scripts read, and what each button calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene {

	/// <summary>
	/// Runs inside SceneManager.LoadPending at the start of an engine frame, before that frame
	/// gathers its behaviours, so every component added here gets Awake and Start in that same
	/// frame, after all the fields below are set.
	/// </summary>
	public static void Build () {
		var camera = new GameObject ("Main Camera");
		camera.AddComponent<AspectRatioSetter> ().MainCamera = camera.AddComponent<Camera> ();

		var game = new GameObject ("GameController").AddComponent<GameController> ();
		game.ColorNames = new List<string> { "red", "green", "blue", "yellow", "purple", "orange" };
		game.TeleportIndexes = new List<int> { 8, 24, 40, 56, 72, 88 };
		game.DiceValues = new List<int> ();
		game.Slots = new GameObject ("Slots");
		// Each of the 132 slots becomes a child of Slots in creation order, so child i calls
		// OnTokenClicked (i); Slot7, for example, passes 7. Image and Button start disabled, so a
		// slot is neither printed nor clickable until a script enables them.
		for (int i = 0; i < 132; i++) {
			// Each pass gets its own copy because the lambdas would otherwise share the loop
			// variable and all pass 132.
			int index = i;
			var slot = Add ("Slot" + i, game.Slots, "red", () => game.OnTokenClicked (index));
			slot.GetComponent<Image> ().enabled = false;
			slot.GetComponent<Button> ().enabled = false;
		}
		game.PlayerTokenParents = new List<GameObject> ();
		game.ColorChoiceButtons = new List<GameObject> ();
		for (int c = 0; c < 6; c++) {
			int color = c;
			// Capitalises the first letter, so "red" gives the names RedHome, RedHome1 to RedHome4
			// and the choice button Red.
			string name = char.ToUpper (game.ColorNames [c] [0]) + game.ColorNames [c].Substring (1);
			var home = new GameObject (name + "Home");
			for (int i = 1; i <= 4; i++) {
				// All four tokens of a colour call the same handler with no index, and their
				// buttons start disabled.
				Add (name + "Home" + i, home, game.ColorNames [c], game.OnHomeTokenClicked).GetComponent<Button> ().enabled = false;
			}
			game.PlayerTokenParents.Add (home);
			// Colour choice buttons start inactive.
			game.ColorChoiceButtons.Add (Add (name, null, game.ColorNames [c], () => game.ChooseColor (color), false));
		}
		game.DiceImages = new List<Image> ();
		for (int i = 1; i <= 2; i++) {
			game.DiceImages.Add (Add ("Dice" + i, null, "dice0", game.RollDice).GetComponent<Image> ());
		}
		game.DiceArrow = Add ("DiceArrow", null, null);
		game.DiceArrow.AddComponent<ArrowMover> ();
		game.TurnIndicator = Add ("TurnIndicator", null, null, null, false);
		game.TurnIndicator.AddComponent<IndicatorScaler> ();
		game.vsColors = new List<Image> ();
		// The eight VsColor images, and the three VsText images below, start with their Image
		// disabled, so none shows until a script enables it.
		for (int i = 0; i < 8; i++) {
			game.vsColors.Add (Add ("VsColor" + i, null, null).GetComponent<Image> ());
			game.vsColors [i].enabled = false;
		}
		game.vsTexts = new List<Image> ();
		for (int i = 0; i < 3; i++) {
			game.vsTexts.Add (Add ("VsText" + i, null, null).GetComponent<Image> ());
			game.vsTexts [i].enabled = false;
		}
		game.menuPanel = Add ("Menu", null, null);
		game.PlayerChoiceButtons = new List<GameObject> ();
		string[] modes = { "TwoPlayers", "ThreePlayers", "VsComputer" };
		for (int i = 0; i < 3; i++) {
			int mode = i;
			game.PlayerChoiceButtons.Add (Add (modes [i], game.menuPanel, null, () => game.ChoosePlayers (mode)));
		}
		game.WonImages = new List<GameObject> ();
		foreach (var name in new [] { "Player1Won", "Player2Won", "Player3Won", "ComputerWon" }) {
			game.WonImages.Add (Add (name, null, null, null, false));
		}
		Add ("Exit", null, null, game.OnExitClicked);
		Add ("Test", null, null, game.TestValues);

		var audio = new GameObject ("AudioController");
		audio.AddComponent<AudioController> ().audioSource = audio.AddComponent<AudioSource> ();
		var music = new GameObject ("MusicController");
		var musicController = music.AddComponent<MusicController> ();
		musicController.audioSource = music.AddComponent<AudioSource> ();
		musicController.SoundButton = Add ("Sound", null, "sound", musicController.OnSoundButtonClicked).GetComponent<Image> ();
		new GameObject ("AdController").AddComponent<AdController> ();

		var tutorial = Add ("Tutorial", null, null);
		// OK is a child of Tutorial, so deactivating Tutorial also hides OK and stops it taking
		// clicks.
		Add ("OK", tutorial, null, tutorial.AddComponent<TutorialController> ().OnOkClick);
	}

	// A UI object with an Image showing the named sprite, and a Button where it calls something.
	static GameObject Add (string name, GameObject parent, string sprite, Action onClick = null, bool active = true) {
		var item = new GameObject (name);
		if (parent != null) {
			item.transform.SetParent (parent.transform);
		}
		// Every object gets an Image, so it is printed while active; the sprite stays null when no
		// name is given or no matching PNG is found.
		item.AddComponent<Image> ().sprite = sprite == null ? null : Resources.Load<Sprite> (sprite);
		if (onClick != null) {
			item.AddComponent<Button> ().onClick.AddListener (onClick);
		}
		// Set last: the engine wakes an inactive object's behaviours only once it becomes active
		// in the hierarchy.
		item.SetActive (active);
		return item;
	}
}
