using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts the game as the program does and plays it through the buttons' names.
public class GameTests {
	StringWriter output = new StringWriter ();

	public GameTests () {
		Console.SetOut (output);
		Engine.Quit = false;
		Program.Load ();
	}

	static bool Shows (string name) {
		var item = Engine.Objects.Find (o => o.name == name);
		return item.activeInHierarchy && item.GetComponent<Image> ().enabled;
	}

	[Fact]
	public void StartShowsTutorialAndModesWithMusicAndAd () {
		Assert.True (Shows ("Tutorial"));
		Assert.True (Shows ("TwoPlayers") && Shows ("ThreePlayers") && Shows ("VsComputer"));
		Assert.Contains ("Sound: menumusic", output.ToString ());
		Assert.Contains ("Ad shown", output.ToString ());
	}
}
