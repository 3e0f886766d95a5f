using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts the game as the program does and plays it through the buttons' names; positions are set up as the Test button does.
public class GameTests {
	/// <summary>
	/// Everything the stub prints (sounds, logs, ads) lands here, so tests assert on it as text.
	/// </summary>
	StringWriter output = new StringWriter ();

	/// <summary>
	/// Engine state is static and shared, so tests run one at a time and each resets Quit before
	/// loading.
	/// </summary>
	public GameTests () {
		Console.SetOut (output);
		Engine.Quit = false;
		Program.Load ();
	}

	static GameObject Find (string name) {
		// The first object with that name, or null, in which case Shows and Sprite throw.
		return Engine.Objects.Find (o => o.name == name);
	}
	static bool Shows (string name) {
		// Hidden slots keep an active object but a disabled Image, so both must hold.
		return Find (name).activeInHierarchy && Find (name).GetComponent<Image> ().enabled;
	}
	static string Sprite (string name) {
		// Null when hidden, so comparing to a sprite name also checks that the object shows.
		return Shows (name) ? Find (name).GetComponent<Image> ().sprite.name : null;
	}
	static GameController Game {
		get { return Find ("GameController").GetComponent<GameController> (); }
	}
	static object Field (string name) {
		// Reads private fields by name; renaming them breaks the tests only at run time.
		return typeof(GameController).GetField (name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue (Game);
	}
	static List<GameController.TokenColor> Colors {
		get { return (List<GameController.TokenColor>)Field ("TokenColors"); }
	}
	static void Play (params string[] lines) {
		foreach (var line in lines) {
			Program.Enter (line);
		}
	}
	/// <summary>
	/// Adds tokens to the board and takes as many from home, without checking home had them; a
	/// repeated slot stacks tokens there.
	/// </summary>
	static void Place (int color, params int[] slots) {
		Colors [color].TokensOnBoard.AddRange (slots);
		Colors [color].numberOfTokensOnHome -= slots.Length;
	}
	// Rolls, fixes the dice, and clicks the two tokens given, or else the first lighted token.
	static void Turn (int first, string click, int second, string secondClick) {
		Play ("Dice1");
		// Overwrites the random roll after it is made, so the moves that follow are fixed.
		Game.DiceValues = new List<int> { first, second };
		// A null click takes the first lighted token in object order.
		Play (click ?? Lighted ());
		Play (secondClick ?? Lighted ());
	}
	static string Lighted () {
		// Null when nothing is lighted, clickable and active.
		return Engine.Objects.Find (o => o.GetComponent<Button> () is Button b && b.IsActive () && b.interactable && Sprite (o.name)?.EndsWith ("_lighted") == true)?.name;
	}
	// Player 1 gets red, blue and purple; player 2 green, yellow and orange.
	static void TwoPlayers () {
		// Picks alternate between the two players, starting with player 1.
		Play ("OK", "TwoPlayers", "Red", "Green", "Blue", "Yellow", "Purple", "Orange");
	}
	// The player takes the first colour shown each time; returns the computer's colours.
	static List<int> VsComputer () {
		Play ("OK", "VsComputer");
		for (int i = 0; i < 3; i++) {
			// The wait lets the computer take its colour before the player's next pick.
			Play (Game.ColorChoiceButtons.Find (o => o.activeSelf).name, "wait 1");
		}
		// Index 1 is the computer; index 0 is the player.
		return ((List<GameController.Player>)Field ("Players")) [1].colorsControlled;
	}
	// The player plays any move on their turns, until the condition holds.
	static void PlayAgainstComputer (Func<bool> until) {
		// Capped at 30 steps so a stuck game fails its assertions instead of looping forever.
		for (int i = 0; i < 30 && !until (); i++) {
			if (Shows ("DiceArrow")) {
				Turn (1, null, 1, null);
			} else {
				Play ("wait 1");
			}
		}
	}
	int Count (string text) {
		// Counts non-overlapping occurrences: "a Sound: roll b Sound: roll" splits into 3 parts,
		// giving 2.
		return output.ToString ().Split (text).Length - 1;
	}

	[Fact]
	public void StartShowsTutorialAndModesWithMusicAdAndScreen () {
		Assert.True (Shows ("Tutorial"));
		Assert.True (Shows ("TwoPlayers") && Shows ("ThreePlayers") && Shows ("VsComputer"));
		Assert.Contains ("Sound: menumusic", output.ToString ());
		Assert.Contains ("Ad shown", output.ToString ());
		Assert.Equal ((800, 600, true), (Screen.width, Screen.height, Screen.fullScreen));
		// Spoiled on purpose, so the 2 s refresh has to restore 4:3.
		Camera.main.aspect = 1;
		Play ("wait 2");
		Assert.Equal (4f / 3f, Camera.main.aspect);
		Assert.Contains ("Sound: chiptune (loop)", output.ToString ());
	}

	[Fact]
	public void OkHidesTutorial () {
		Play ("OK");
		Assert.False (Shows ("Tutorial"));
	}

	[Fact]
	public void ChoosingModeHidesMenuAndShowsColors () {
		Play ("ThreePlayers");
		Assert.False (Shows ("Menu"));
		Assert.All (Game.ColorChoiceButtons, o => Assert.True (Shows (o.name)));
	}

	[Fact]
	public void ComputerPicksItsColorsAndGameStartsWithRedLighted () {
		var computer = VsComputer ();
		Assert.Equal (3, computer.Count);
		Assert.All (Game.ColorChoiceButtons, o => Assert.False (o.activeSelf));
		var player = ((List<GameController.Player>)Field ("Players")) [0].colorsControlled;
		// VsColor0 to VsColor5 list the player's colours first, then the computer's.
		Assert.Equal (player.Concat (computer).Select (c => Game.ColorNames [c]), Enumerable.Range (0, 6).Select (i => Sprite ("VsColor" + i).Replace ("_lighted", "")));
		Assert.Equal ("red_lighted", Sprite ("VsColor0"));
		Assert.True (Shows ("DiceArrow"));
	}

	[Fact]
	public void RollLightsDiceAndTokensOnlyWhenDue () {
		TwoPlayers ();
		Play ("Dice1");
		string dice = Sprite ("Dice1") + Sprite ("Dice2");
		// Only the first die lights up after a roll.
		Assert.Matches ("^dice[1-6]_lighteddice[1-6]$", dice);
		Assert.Equal ("red_lighted", Sprite ("RedHome1"));
		Assert.Equal ("red", Sprite ("TurnIndicator"));
		Play ("Dice2");
		// A second roll in the same turn changes nothing and plays no second roll sound.
		Assert.Equal (dice, Sprite ("Dice1") + Sprite ("Dice2"));
		Assert.Equal (1, Count ("Sound: roll"));
	}

	[Fact]
	public void LeavingHomeSendsEnemyOnFirstSlotHome () {
		TwoPlayers ();
		Place (1, 0);
		// A slot clicked before any token has left home is rejected.
		Play ("Dice1", "Slot5", "RedHome1");
		Assert.Contains ("Slot5 can't be clicked now", output.ToString ());
		Assert.Equal ("red_lighted", Sprite ("Slot0"));
		Assert.False (Shows ("RedHome4"));
		Assert.Equal (4, Colors [1].numberOfTokensOnHome);
		Assert.Contains ("Sound: capture3", output.ToString ());
	}

	[Fact]
	public void MoveByDieThenTurnPassesToGreen () {
		TwoPlayers ();
		Turn (1, "RedHome1", 6, "Slot0");
		Assert.Equal ("red", Sprite ("Slot6"));
		Assert.False (Shows ("Slot0"));
		Assert.Equal ("green_lighted", Sprite ("VsColor3"));
		Assert.True (Shows ("DiceArrow"));
	}

	[Fact]
	public void MovesEnterHomeColumnFinishOnLastSlotAndWrapRound () {
		TwoPlayers ();
		Place (0, 89, 92);
		Place (1, 93, 105);
		Turn (5, "Slot89", 6, "Slot92");
		Assert.Equal ("red", Sprite ("Slot94"));
		Assert.Equal ("red", Sprite ("Slot96"));
		// Green's 93 + 5 passes the end of the ring and lands on Slot2; 105 + 2 finishes on
		// Slot107.
		Turn (5, "Slot93", 2, "Slot105");
		Assert.Equal ("green", Sprite ("Slot2"));
		Assert.Equal ("green", Sprite ("Slot107"));
		Assert.Equal (1, Colors [1].numberOfFinishedTokens);
		Play ("Slot107");
		Assert.Contains ("Slot107 can't be clicked now", output.ToString ());
	}

	[Fact]
	public void CaptureSendsEnemyStackHomeAndLeavesSamePlayersToken () {
		TwoPlayers ();
		Place (0, 10);
		Place (1, 16, 16);
		Place (2, 16);
		Turn (6, "Slot10", 1, "RedHome1");
		Assert.Equal (4, Colors [1].numberOfTokensOnHome);
		Assert.Equal (new List<int> { 16 }, Colors [2].TokensOnBoard);
		Assert.Equal (new List<int> { 16, 0 }, Colors [0].TokensOnBoard);
	}

	[Fact]
	public void TurnGoesToNextUnfinishedColorAndThePlayerWhoHoldsIt () {
		Play ("OK", "ThreePlayers", "Green", "Blue", "Red", "Yellow", "Purple", "Orange");
		// Green is finished, so after red the turn skips to blue (index 2), which player 2 (index
		// 1) chose.
		Colors [1].numberOfFinishedTokens = 4;
		Turn (1, "RedHome1", 1, "RedHome1");
		Assert.Equal (new List<int> { 0, 0 }, Colors [0].TokensOnBoard);
		Assert.Equal (2, (int)Field ("IndexOfCurrentColor"));
		Assert.Equal (1, (int)Field ("IndexOfCurrentPlayer"));
	}

	[Fact]
	public void ComputerRollsAndMovesUntilPlayersTurn () {
		var computer = VsComputer ();
		PlayAgainstComputer (() => Colors [computer [0]].TokensOnBoard.Count > 0 && Shows ("DiceArrow"));
		Assert.True (Colors [computer [0]].TokensOnBoard.Count > 0);
		Assert.True (Shows ("DiceArrow"));
		// A click on a token the computer has lighted leaves its turn to it.
		PlayAgainstComputer (() => !Shows ("DiceArrow") && Lighted () != null);
		Play (Lighted ());
		PlayAgainstComputer (() => Shows ("DiceArrow"));
		Assert.True (Shows ("DiceArrow"));
	}

	[Fact]
	public void PlayerWinsTwoPlayerGameAndSceneReloads () {
		TwoPlayers ();
		Play ("Test");
		// Blue and purple are finished, so player 1 only needs red home.
		Colors [2].numberOfFinishedTokens = Colors [4].numberOfFinishedTokens = 4;
		Turn (5, "Slot96", 6, "Slot96");
		Turn (1, null, 1, null);
		Turn (1, null, 1, null);
		Turn (1, null, 1, null);
		Assert.False (Shows ("Player1Won"));
		Turn (5, "Slot96", 5, "Slot96");
		Assert.True (Shows ("Player1Won"));
		Assert.Contains ("Sound: win", output.ToString ());
		// Long enough for the win image to give way to a reloaded scene.
		Play ("wait 9");
		Assert.True (Shows ("Menu"));
		Assert.False (Shows ("Player1Won"));
	}

	[Fact]
	public void ComputerWinsWithItsOwnImage () {
		var computer = VsComputer ();
		Colors [computer [0]].numberOfFinishedTokens = Colors [computer [1]].numberOfFinishedTokens = 4;
		// One step short of the last slot, with the other three tokens counted as finished.
		Place (computer [2], Colors [computer [2]].LastSlot - 1);
		Colors [computer [2]].numberOfTokensOnHome = 0;
		Colors [computer [2]].numberOfFinishedTokens = 3;
		PlayAgainstComputer (() => Shows ("ComputerWon"));
		Assert.True (Shows ("ComputerWon"));
		Assert.False (Shows ("Player2Won"));
	}

	[Fact]
	public void ComputerMovesOnlyTokensThatArentFinished () {
		var computer = VsComputer ();
		foreach (var c in computer) {
			Place (c, Colors [c].LastSlot, Colors [c].LastSlot, Colors [c].LastSlot, Colors [c].FirstSlot + 1);
			Colors [c].numberOfFinishedTokens = 3;
		}
		// Eight rolls give the computer several turns with only the unfinished token able to move.
		PlayAgainstComputer (() => Count ("Sound: roll") >= 8);
		Assert.All (computer, c => Assert.Equal (3, Colors [c].numberOfFinishedTokens));
	}

	[Fact]
	public void SoundButtonStopsAndRestartsMusic () {
		// Three seconds passes the point where the menu music would give way to chiptune.
		Play ("Sound", "wait 3");
		Assert.Equal ("sound_no", Sprite ("Sound"));
		Assert.DoesNotContain ("chiptune", output.ToString ());
		Play ("Sound");
		Assert.Equal ("sound", Sprite ("Sound"));
		Assert.Equal (2, Count ("Sound: menumusic"));
	}

	[Fact]
	public void GateSendsTokenToOppositeGateWithSounds () {
		TwoPlayers ();
		Place (0, 2);
		Turn (6, "Slot2", 1, "RedHome1");
		Assert.Equal ("red", Sprite ("Slot56"));
		Assert.Contains ("Sound: roll", output.ToString ());
		Assert.Contains ("Sound: gatetrvl", output.ToString ());
		Assert.Contains ("Sound: move2", output.ToString ());
	}

	[Fact]
	public void ExitQuits () {
		Play ("Exit");
		Assert.True (Engine.Quit);
	}

	[Fact]
	public void ArrowSwingsAndIndicatorPulses () {
		TwoPlayers ();
		var arrow = new List<float> ();
		for (int i = 0; i < 40; i++) {
			// Each sample is one 0.05 s frame.
			Engine.Run (0.05f);
			arrow.Add (Find ("DiceArrow").transform.localPosition.x);
		}
		Play ("Dice1");
		var scale = new List<float> ();
		for (int i = 0; i < 40; i++) {
			Engine.Run (0.05f);
			scale.Add (Find ("TurnIndicator").transform.localScale.x);
		}
		Assert.True (arrow.Min () < -30 && arrow.Max () > 30);
		Assert.True (scale.Min () < 0.55f && scale.Max () > 0.95f);
	}

	[Fact]
	public void TestButtonPutsRedAndOrangeNearTheEnd () {
		TwoPlayers ();
		Play ("Test", "Dice1");
		Assert.Equal ("red_lighted", Sprite ("Slot96"));
		Assert.False (Shows ("RedHome1"));
		Assert.Equal (new List<int> { 79, 79, 79, 79 }, Colors [5].TokensOnBoard);
	}
}
