/*
 * Runs a six-colour, two-dice race game on a 96-slot ring, with a private home stretch of six
 * slots per colour numbered above 95. Players come from a menu (ChoosePlayers), pick colours in
 * turn (ChooseColor / ChooseColorAi) until all six are taken, and then StartGame hands the turn to
 * whoever owns colour 0. Each turn rolls two dice, and the token moves consume
 * DiceValues[ActiveDice] one after the other. After the second move NextTurn advances the colour
 * and its owning player. Human clicks and the AI path (PlayAsAI, scheduled with Invoke) share the
 * same move rules and the same Player/TokenColor state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class GameController : MonoBehaviour {
	public GameObject menuPanel;
	public List<Image> vsColors;
	public List<Image> vsTexts;
	/// <summary>
	/// Indexed by player index for human winners; index 3 is shown whenever the winner is an AI.
	/// </summary>
	public List<GameObject> WonImages;
	public GameObject DiceArrow;
	/// <summary>
	/// Read as six entries arranged so that entry k teleports to entry (k+3) % 6; a list of any
	/// other length breaks that lookup.
	/// </summary>
	public List<int> TeleportIndexes;
	public GameObject TurnIndicator;
	public List<string> ColorNames;
	public List<Image> DiceImages;
	/// <summary>
	/// Replaced on every roll: [0] is the first die and [1] the second, each 1 to 6, and ActiveDice
	/// picks the one the next move uses.
	/// </summary>
	public List<int> DiceValues;
	bool _CanRollDice;
	/// <summary>
	/// Called from CheckGameFinished and schedules a reload of the scene ten seconds later.
	/// </summary>
	public void FinishGame(int playerIndex)
	{
		AudioController.Instance.PlayWin ();
		if(Players[playerIndex].isAI){
			WonImages [3].SetActive (true);
		} else {
			WonImages [playerIndex].SetActive (true);
		}
		// Invoke looks the method up by name, so renaming ReloadScene silently stops the reload.
		Invoke ("ReloadScene", 10f);
	}
	public void ReloadScene()
	{
		Application.LoadLevel ("GameScene");
	}
	/// <summary>
	/// Setting this also swaps the UI. True shows the dice arrow for a human and hides the turn
	/// indicator. False hides the arrow and, for a human, shows the indicator with the current
	/// colour's sprite.
	/// </summary>
	bool CanRollDice {
		get {
			return _CanRollDice;
		}
		set {
			if (value) {
				// Players is still null when Start sets this to false, because the list is created
				// on the line after that call.
				if(Players != null){
					if (!Players [IndexOfCurrentPlayer].isAI) {
						DiceArrow.SetActive (true);
					}
				}
				TurnIndicator.SetActive (false);
			} else {
				
				DiceArrow.SetActive (false);
				if (Players != null) {
					if (!Players [IndexOfCurrentPlayer].isAI) {
						TurnIndicator.SetActive (true);
						TurnIndicator.GetComponent<Image> ().sprite =  Resources.Load<Sprite> (ColorNames [IndexOfCurrentColor]);
					}
				}
			}
			_CanRollDice = value;
		}
	}
	string _type;
	int ActiveDice;
	public string Type {
		get{ 
			return _type;
		}
		set{ 
			_type = value;
		}
	}
	public void OnExitClicked()
	{
		Application.Quit ();
	}
	/// <summary>
	/// One parent per colour, each holding four child slots for that colour's tokens waiting at
	/// home.
	/// </summary>
	public List<GameObject> PlayerTokenParents;
	public List<GameObject> PlayerChoiceButtons;
	public List<GameObject> ColorChoiceButtons;
	int colorChoiceCounter;
	/// <summary>
	/// Filled from Slots' children in order, so a board index is a child index. Home-stretch
	/// indices go up to 131 (colour 5's LastSlot), so Slots needs a child for each of them.
	/// </summary>
	List<Image> CachedTokenLocations;
	public GameObject Slots;
	/// <summary>
	/// IndexOfCurrentColor cycles 0..5 over colours, and IndexOfCurrentPlayer is a position in
	/// Players that must own that colour.
	/// </summary>
	int IndexOfCurrentPlayer;
	int IndexOfCurrentColor;
	List<Player> Players;
	List<TokenColor> TokenColors;

	public void CacheTokenLocations(){
		CachedTokenLocations = new List<Image> ();
		for (int i = 0, c =  Slots.transform.childCount; i < c; i++) {
			CachedTokenLocations.Add (Slots.transform.GetChild (i).GetComponent<Image> ());
		}
	}
	public void InitializeTokenColors(){
		TokenColors = new List<TokenColor> ();
		for (int i = 0; i < 6; i++) {
			TokenColors.Add (new TokenColor (i));
		}
	}
	// Use this for initialization
	public void Start () {
		CacheTokenLocations ();
		InitializeTokenColors ();
		// Runs before Players exists, which the null checks in the CanRollDice setter allow for.
		CanRollDice = false;
		Players = new List<Player> ();
	}
	/// <summary>
	/// The token is shown lit and clickable while the first die is in play (ActiveDice 0), and
	/// plain but still clickable otherwise.
	/// </summary>
	public void ActivateActiveColorsTokenAtLocation(int indexToActivate){
		if (ActiveDice == 0) {
				CachedTokenLocations [indexToActivate].sprite = Resources.Load<Sprite> (ColorNames [IndexOfCurrentColor]+"_lighted");
		} else {

			CachedTokenLocations [indexToActivate].sprite = Resources.Load<Sprite> (ColorNames [IndexOfCurrentColor]);
		}
		CachedTokenLocations [indexToActivate].GetComponent<Button> ().enabled = true;
		CachedTokenLocations [indexToActivate].GetComponent<Button> ().interactable = true;
		CachedTokenLocations[indexToActivate].enabled = true;
	}
	/// <summary>
	/// Human handler for bringing a token out of home. It puts the token on the colour's FirstSlot
	/// whatever the die shows and uses up the active die.
	/// </summary>
	public void OnHomeTokenClicked(){
		if (Players [IndexOfCurrentPlayer].isAI)
			return;
		if (!Players [IndexOfCurrentPlayer].isAI) {
			AudioController.Instance.PlayMove ();
			TokenColors[IndexOfCurrentColor].numberOfTokensOnHome -= 1;
			// A token leaving home always lands on FirstSlot, colourIndex * 16; colour 2, for
			// example, enters at 32.
			int startSlot = TokenColors[IndexOfCurrentColor].FirstSlot;
			// Captures run before the current colour's home slots are redrawn, because
			// HighlightColorsHomeTokens for a captured colour first clears the current colour's
			// home slots.
			CheckEnemyAtTarget (startSlot);
			DiceImages [ActiveDice].sprite = Resources.Load<Sprite> ("dice0");
			// After the first die the colour stays selectable and the second die is lit; after the
			// second die the turn passes on.
			if (ActiveDice == 0) {
				TokenColors [IndexOfCurrentColor].TokensOnBoard.Add (startSlot);
				HighlightColorsHomeTokens (true,IndexOfCurrentColor);
				HighlightColorsBoardTokens (true, IndexOfCurrentColor);
				DiceImages [1].sprite = Resources.Load<Sprite> ("dice" + DiceValues [1] + "_lighted");
			} else {
				TokenColors [IndexOfCurrentColor].TokensOnBoard.Add (startSlot);
				HighlightColorsHomeTokens (false,IndexOfCurrentColor);
				HighlightColorsBoardTokens (false, IndexOfCurrentColor);
				NextTurn ();
			}
		}
		if (Players [IndexOfCurrentPlayer].isAI)
			Invoke ("PlayAsAI", 0.75f);
		// Moves past the die just used; after the second move this reaches 2 until the next roll
		// resets it to 0.
		ActiveDice++;

	}
	/// <summary>
	/// Sends home every token of another player on the target slot. RemoveAll takes all of that
	/// colour's tokens there at once and adds that count to numberOfTokensOnHome. Colours of the
	/// current player are never captured.
	/// </summary>
	public void CheckEnemyAtTarget(int targetBoardIndex){
		foreach (var p in Players) {
			foreach (var color in p.colorsControlled) {
				for(int i = 0; i <TokenColors[color].TokensOnBoard.Count;i++) {
					if (TokenColors[color].TokensOnBoard[i] == targetBoardIndex && p.playerIndex != IndexOfCurrentPlayer) {
						var removed = TokenColors[color].TokensOnBoard.RemoveAll(c => c == targetBoardIndex);

						AudioController.Instance.PlayCapture ();
						TokenColors [color].numberOfTokensOnHome += removed;

						HighlightColorsHomeTokens (false, color);

					}
				}
			}
		}
	}
	/// <summary>
	/// For the current player's other colours, puts a token found on boardIndex back to its plain
	/// sprite.
	/// </summary>
	public void ActivateAlliesTokenOnMove(int boardIndex){
		foreach (var item in Players) {
			if (item.playerIndex == IndexOfCurrentPlayer) {
				foreach (var color in item.colorsControlled) {
					if (color != IndexOfCurrentColor) {
						foreach (var tokenIndex in TokenColors[color].TokensOnBoard) {
							if (tokenIndex == boardIndex) {
								CachedTokenLocations [tokenIndex].sprite = Resources.Load<Sprite> (ColorNames [color]);

							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Sets colour 0's four tokens on slot 96, the first slot of its home stretch, and colour 5's
	/// four on slot 79, the slot before its FirstSlot 80.
	/// </summary>
	public void TestValues()
	{
		TokenColors [0].numberOfTokensOnHome = 0;
		TokenColors [0].TokensOnBoard.Add (96);
		TokenColors [0].TokensOnBoard.Add (96);
		TokenColors [0].TokensOnBoard.Add (96);
		TokenColors [0].TokensOnBoard.Add (96);

		TokenColors [5].numberOfTokensOnHome = 0;
		TokenColors [5].TokensOnBoard.Add (79);
		TokenColors [5].TokensOnBoard.Add (79);
		TokenColors [5].TokensOnBoard.Add (79);
		TokenColors [5].TokensOnBoard.Add (79);
	}
	/// <summary>
	/// Human move of the token on BoardIndex by the active die. It works out the landing slot,
	/// handles the home-stretch entry, finishing, teleport and capture, then either lights the
	/// second die or ends the turn.
	/// </summary>
	public void OnTokenClicked(int BoardIndex)
	{
		if (Players [IndexOfCurrentPlayer].isAI)
			return;
		if (!Players [IndexOfCurrentPlayer].isAI) {
			CachedTokenLocations [BoardIndex].enabled = false;
			CachedTokenLocations [BoardIndex].GetComponent<Button> ().enabled = false;
			DiceImages [ActiveDice].sprite = Resources.Load<Sprite> ("dice0");
			// For example, colour 1 (FirstSlot 16, LastSlot 107) on slot 94 with a 4 gives 98.
			// That is below LastSlot-5 = 102, so it wraps to 98 % 96 = 2.
			int NewBoardIndex = BoardIndex + DiceValues [ActiveDice];
			if (BoardIndex + DiceValues [ActiveDice] < TokenColors [IndexOfCurrentColor].LastSlot - 5) {
				NewBoardIndex %= 96;
			}
			// The ring slot just before this colour's FirstSlot, the last ring slot its tokens
			// pass before they turn off; colour 0 has FirstSlot 0, so this wraps to 95.
			int boardPreLastSlotIndex = TokenColors [IndexOfCurrentColor].FirstSlot - 1;
			if (boardPreLastSlotIndex<0) {
				boardPreLastSlotIndex = 95;
			}
			// A token within seven slots before that point whose move would pass it enters the
			// first home-stretch slot. For example, colour 1 on 13 with a 5 gives 18 > 15, so it
			// lands on 102.
			if (BoardIndex <= boardPreLastSlotIndex && BoardIndex >= boardPreLastSlotIndex-6 && NewBoardIndex > boardPreLastSlotIndex) {
				NewBoardIndex = TokenColors [IndexOfCurrentColor].LastSlot - 5;
			} else if (NewBoardIndex >= TokenColors [IndexOfCurrentColor].LastSlot) {
				TokenColors [IndexOfCurrentColor].numberOfFinishedTokens += 1;
				NewBoardIndex = TokenColors [IndexOfCurrentColor].LastSlot; 
				CheckGameFinished ();
			}
			if (TeleportIndexes.FindIndex (i => i == NewBoardIndex) > -1) {
				// For example, landing on the entry at index 1 moves the token to
				// TeleportIndexes[4], and index 4 maps back to 1.
				NewBoardIndex = TeleportIndexes [(TeleportIndexes.FindIndex (i => i == NewBoardIndex) + 3) % 6];
				AudioController.Instance.PlayTeleport ();
			} else {
				AudioController.Instance.PlayMove ();
			}
			// Captures come before the add, so the moving token itself is never removed.
			// RemoveAt/FindIndex removes only one token from the old slot when several of this
			// colour share it.
			if (ActiveDice == 0) {
				CheckEnemyAtTarget (NewBoardIndex);
				TokenColors [IndexOfCurrentColor].TokensOnBoard.Add (NewBoardIndex);
				TokenColors [IndexOfCurrentColor].TokensOnBoard.RemoveAt (TokenColors [IndexOfCurrentColor].TokensOnBoard.FindIndex (c => c == BoardIndex));
				HighlightColorsHomeTokens (true,IndexOfCurrentColor);
				RefreshBoard ();
				DiceImages [1].sprite = Resources.Load<Sprite> ("dice" + DiceValues [1] + "_lighted");
				// A colour that has just finished its fourth token gives up its second die.
				if (TokenColors [IndexOfCurrentColor].numberOfFinishedTokens >= 4) {
					NextTurn ();
				}
			} else {
				CheckEnemyAtTarget (NewBoardIndex);

				TokenColors [IndexOfCurrentColor].TokensOnBoard.Add (NewBoardIndex);

				TokenColors [IndexOfCurrentColor].TokensOnBoard.RemoveAt (TokenColors [IndexOfCurrentColor].TokensOnBoard.FindIndex (c => c == BoardIndex));


				HighlightColorsHomeTokens (false,IndexOfCurrentColor);
				RefreshBoard ();
				NextTurn ();
			}
		}
		// After NextTurn the current player may be an AI, and in that case its play is started
		// here.
		if (Players [IndexOfCurrentPlayer].isAI)
			Invoke ("PlayAsAI", 0.75f);
		ActiveDice++;
	}
	/// <summary>
	/// Steps to the next colour that still has fewer than four finished tokens, then to the first
	/// player from the current one onward who controls it. It re-arms rolling and updates the
	/// versus panel.
	/// </summary>
	public void NextTurn()
	{
		IndexOfCurrentColor=(IndexOfCurrentColor+1)%6;
		if (TokenColors [IndexOfCurrentColor].numberOfFinishedTokens >= 4) {
			while (TokenColors [IndexOfCurrentColor].numberOfFinishedTokens >= 4) {
				IndexOfCurrentColor = (IndexOfCurrentColor + 1) % 6;
			}
		}
		if (Players [IndexOfCurrentPlayer].colorsControlled.FindIndex (c => c == IndexOfCurrentColor) <= -1) {
			while (Players [IndexOfCurrentPlayer].colorsControlled.FindIndex (c => c == IndexOfCurrentColor) <= -1) {
				IndexOfCurrentPlayer++;
				if (IndexOfCurrentPlayer >= Players.Count) {
					IndexOfCurrentPlayer = 0;
				}
			}
		}
		HighlightColorsHomeTokens (false, IndexOfCurrentColor);
		HighlightColorsBoardTokens (false, IndexOfCurrentColor);
		CanRollDice = true;
		ShowVs ();
		// Lights the versus icon whose sprite is the new colour's plain sprite.
		foreach (var item in vsColors) {
			if (item.isActiveAndEnabled && item.sprite.name == ColorNames [IndexOfCurrentColor]) {
				item.sprite = Resources.Load <Sprite> (ColorNames [IndexOfCurrentColor] + "_lighted");
			}
		}
	}
	/// <summary>
	/// AI turn step. It rolls if allowed, then either enters a home token or moves a random movable
	/// one. With both options available it chooses by a 50/50 draw, since Random.Range(0, 2)
	/// returns 0 or 1. Each move schedules the next call while the turn stays with an AI.
	/// </summary>
	public void PlayAsAI()
	{
		if (CanRollDice == true) {
			RollDiceForAi ();
		}
		// Finished tokens sit at LastSlot and are left out, so only tokens that can still move are
		// candidates.
		var tokens = TokenColors [IndexOfCurrentColor].TokensOnBoard.FindAll (c => c != TokenColors [IndexOfCurrentColor].LastSlot);
		if (tokens.Count > 0 && TokenColors[IndexOfCurrentColor].numberOfTokensOnHome > 0) {
			if (UnityEngine.Random.Range (0, 2) == 0)
				OnHomeTokenClickedAi ();
			else {
				OnTokenClickedAi (tokens [UnityEngine.Random.Range (0,tokens.Count)]);
			}
		} else if (tokens.Count > 0) {
			OnTokenClickedAi (tokens [UnityEngine.Random.Range (0, tokens.Count)]);
		} else {
			if (TokenColors [IndexOfCurrentColor].numberOfTokensOnHome > 0)
				OnHomeTokenClickedAi ();
		
		}
	}
	/// <summary>
	/// Same roll as RollDice but without the human check. Each die is Random.Range(1, 7), giving 1
	/// to 6.
	/// </summary>
	public void RollDiceForAi()
	{
		if (CanRollDice) {
			AudioController.Instance.PlayRoll ();
			ActiveDice = 0;
			HighlightActiveColorsTokens ();
			DiceValues = new List<int> ();
			int Value = UnityEngine.Random.Range (1, 7);
			DiceValues.Add (Value);
			DiceImages [0].sprite = Resources.Load<Sprite> ("dice" + Value+"_lighted");
			ActiveDice = 0;
			Value = UnityEngine.Random.Range (1, 7);
			DiceValues.Add (Value);
			DiceImages [1].sprite = Resources.Load<Sprite> ("dice"+Value);
			CanRollDice = false;
		}
	}
	/// <summary>
	/// Human roll. It resets ActiveDice, lights the current colour's tokens, draws both dice and
	/// shows only the first die lit.
	/// </summary>
	public void RollDice()
	{
		if (CanRollDice) {
			if (!Players [IndexOfCurrentPlayer].isAI) {
				AudioController.Instance.PlayRoll ();
				ActiveDice = 0;
				HighlightActiveColorsTokens ();
				DiceValues = new List<int> ();
				int Value = UnityEngine.Random.Range (1, 7);
				DiceValues.Add (Value);
				DiceImages [0].sprite = Resources.Load<Sprite> ("dice" + Value + "_lighted");
				ActiveDice = 0;
				Value = UnityEngine.Random.Range (1, 7);
				DiceValues.Add (Value);
				DiceImages [1].sprite = Resources.Load<Sprite> ("dice" + Value);
				CanRollDice = false;
			}
		}
	}
	/// <summary>
	/// Hides and disables all four home slots of the current colour, not of a given colour.
	/// </summary>
	public void TurnOffActiveColorsHomeTokens()
	{
		for (int i = 0; i < 4; i++) {
			PlayerTokenParents [IndexOfCurrentColor].transform.GetChild (i).GetComponent<Image> ().enabled = false;;
			PlayerTokenParents [IndexOfCurrentColor].transform.GetChild (i).GetComponent<Button> ().enabled = false;;
		}
	}
	public void TurnOffColorsBoardTokens(int colorIndex)
	{
		for (int i = 0; i < TokenColors [colorIndex].TokensOnBoard.Count; i++) {
			// Only slots showing this colour's plain sprite are hidden, so a slot shown in another
			// sprite keeps its image and button.
			if (CachedTokenLocations [TokenColors[colorIndex].TokensOnBoard [i]].sprite.name == ColorNames [colorIndex]) {
				CachedTokenLocations [TokenColors[colorIndex].TokensOnBoard [i]].enabled = false;
				CachedTokenLocations [TokenColors[colorIndex].TokensOnBoard [i]].GetComponent<Button> ().enabled = false;
			}
		}
	}
	public void TurnOffActiveColorsTokens()
	{
		TurnOffActiveColorsHomeTokens ();
		TurnOffColorsBoardTokens (IndexOfCurrentColor);
	}
	/// <summary>
	/// Starts by clearing the current colour's home slots, then shows the first
	/// numberOfTokensOnHome slots of colorIndex, lit and clickable or plain and disabled.
	/// </summary>
	public void HighlightColorsHomeTokens(bool highlight, int colorIndex)
	{
		TurnOffActiveColorsHomeTokens ();
		for (int i = 0; i < TokenColors [colorIndex].numberOfTokensOnHome; i++) {
			if (highlight) {
				if (!PlayerTokenParents [colorIndex].transform.GetChild (i).GetComponent<Image> ().IsActive ()) {
					PlayerTokenParents [colorIndex].transform.GetChild (i).GetComponent<Image> ().enabled = true;
				}
				if (!PlayerTokenParents [colorIndex].transform.GetChild (i).GetComponent<Button> ().IsActive ()) {
					PlayerTokenParents [colorIndex].transform.GetChild (i).GetComponent<Button> ().enabled = true;
					PlayerTokenParents [colorIndex].transform.GetChild (i).GetComponent<Button> ().interactable = true;
				}
				PlayerTokenParents [colorIndex].transform.GetChild (i).GetComponent<Image> ().sprite = Resources.Load<Sprite>(ColorNames[colorIndex]+"_lighted");
			} else {
				if (!PlayerTokenParents [colorIndex].transform.GetChild (i).GetComponent<Image> ().IsActive ()) {
					PlayerTokenParents [colorIndex].transform.GetChild (i).GetComponent<Image> ().enabled = true;
				}
				if (PlayerTokenParents [colorIndex].transform.GetChild (i).GetComponent<Button> ().IsActive ()) {
					PlayerTokenParents [colorIndex].transform.GetChild (i).GetComponent<Button> ().enabled = false;
					PlayerTokenParents [colorIndex].transform.GetChild (i).GetComponent<Button> ().interactable = false;
				}
				PlayerTokenParents [colorIndex].transform.GetChild (i).GetComponent<Image> ().sprite = Resources.Load<Sprite>(ColorNames[colorIndex]);
			}

		}
	}
	/// <summary>
	/// Redraws every board token of colorIndex. Tokens at LastSlot are never made clickable, even
	/// when highlight is true. Tokens sharing a slot share one Image, so the last colour drawn
	/// there decides its sprite.
	/// </summary>
	public void HighlightColorsBoardTokens(bool highlight, int colorIndex)
	{
		TurnOffColorsBoardTokens (colorIndex);
		for (int i = 0; i < TokenColors [colorIndex].TokensOnBoard.Count; i++) {
			if (!CachedTokenLocations [TokenColors[colorIndex].TokensOnBoard [i]].IsActive ()) {
				CachedTokenLocations [TokenColors[colorIndex].TokensOnBoard [i]].enabled = true;
			}
			if (highlight && TokenColors[colorIndex].TokensOnBoard[i] != TokenColors[colorIndex].LastSlot) {
				if (!CachedTokenLocations [TokenColors[colorIndex].TokensOnBoard [i]].GetComponent<Button> ().IsActive ()) {
					CachedTokenLocations [TokenColors[colorIndex].TokensOnBoard [i]].GetComponent<Button> ().enabled = true;
					CachedTokenLocations [TokenColors[colorIndex].TokensOnBoard [i]].GetComponent<Button> ().interactable = true;
				}
				CachedTokenLocations [TokenColors[colorIndex].TokensOnBoard [i]].sprite = Resources.Load<Sprite>(ColorNames[colorIndex]+"_lighted");
			} else {
				if (CachedTokenLocations [TokenColors[colorIndex].TokensOnBoard [i]].GetComponent<Button> ().IsActive ()) {
					CachedTokenLocations [TokenColors[colorIndex].TokensOnBoard [i]].GetComponent<Button> ().enabled = false;
					CachedTokenLocations [TokenColors[colorIndex].TokensOnBoard [i]].GetComponent<Button> ().interactable = false;
				}
				CachedTokenLocations [TokenColors[colorIndex].TokensOnBoard [i]].sprite = Resources.Load<Sprite>(ColorNames[colorIndex]);
			}
		}
	}
	/// <summary>
	/// Called on each roll so the current colour's home and board tokens are clickable for the
	/// first die.
	/// </summary>
	public void HighlightActiveColorsTokens()
	{
		TurnOffActiveColorsTokens ();
		HighlightColorsHomeTokens (true, IndexOfCurrentColor);
		HighlightColorsBoardTokens (true, IndexOfCurrentColor);
	}
	/// <summary>
	/// Called once all six colours are chosen. Colour 0 moves first, owned by whichever player
	/// picked it.
	/// </summary>
	public void StartGame()
	{
		IndexOfCurrentColor = 0;
		IndexOfCurrentPlayer = 0;
		// Ends because every colour has an owner once colour choice is complete.
		while (Players [IndexOfCurrentPlayer].colorsControlled.FindIndex (c => c == IndexOfCurrentColor) <= -1) {
			IndexOfCurrentPlayer++;
			if (IndexOfCurrentPlayer >= Players.Count) {
				IndexOfCurrentPlayer = 0;
			}
		}
		CanRollDice = true;
		ShowVs ();
		if (Players [IndexOfCurrentPlayer].isAI) {
			Invoke ("PlayAsAI", 0.75f);
		} else {
			foreach (var item in vsColors) {
				if (item.isActiveAndEnabled && item.sprite.name == ColorNames [IndexOfCurrentColor]) {
					item.sprite = Resources.Load <Sprite> (ColorNames [IndexOfCurrentColor] + "_lighted");
				}
			}
		}
	}
	/// <summary>
	/// Fills the versus panel from each player's colours; only 2- and 3-player games are drawn.
	/// </summary>
	public void ShowVs()
	{
		int colIndex=0;
		int playerIndex=0;
		if (Players.Count == 2) {
			vsTexts [0].enabled = true;
			foreach (Player p in Players) {
				colIndex = 0;
				foreach (var color in p.colorsControlled) {
					// With two players each owns three colours, so player p's c-th colour goes to
					// slot p*3+c, which gives 0..2 and 3..5.
					vsColors [playerIndex * 3 + colIndex].enabled = true;
					vsColors [playerIndex * 3 + colIndex].sprite = Resources.Load<Sprite> (ColorNames [color]);
					colIndex++;
				}
				playerIndex++;
			}
		} else if (Players.Count == 3) {
			vsTexts [1].enabled = true;
			vsTexts [2].enabled = true;
			foreach (Player p in Players) {
				colIndex = 0;
				foreach (var color in p.colorsControlled) {
					// With three players each owns two colours, placed at p*3+c+1. Player 2's
					// second colour is moved to slot 6, so the slots used are 1,2 / 4,5 / 7,6.
					if (playerIndex == 2 && colIndex == 1) {
						colIndex = -1;
					}
					vsColors [playerIndex * 3 + colIndex+1].enabled = true;
					vsColors [playerIndex * 3 + colIndex+1].sprite = Resources.Load<Sprite> (ColorNames [color]);
					colIndex++;
				}
				playerIndex++;
			}
		}
	}
	/// <summary>
	/// Picks a random position among the active colour buttons, then walks all buttons to map that
	/// position to the real button index for ChooseColorAi.
	/// </summary>
	public void ChooseColorAsAi()
	{
		int noOfActiveButtons = 0;
		foreach (var item in ColorChoiceButtons) {
			if (item.activeSelf) {
				noOfActiveButtons++;
			}
		}
		int indexOfActiveButtonToSelect = UnityEngine.Random.Range (0, noOfActiveButtons - 1);
		int counter = 0;
		int indexOfActualButton = 0;
		var ok = false;
		foreach (var item in ColorChoiceButtons) {
			if (item.activeSelf && !ok) {
				if (counter == indexOfActiveButtonToSelect) {
					ChooseColorAi (indexOfActualButton);
					ok = true;
				}
				counter++;
			}
			indexOfActualButton++;
		}
	}
	/// <summary>
	/// Human colour pick. It gives the colour to the current player, moves to the next player,
	/// hides that colour's button and starts the game after the sixth pick.
	/// </summary>
	public void ChooseColor(int colorIndex)
	{
		if (!Players [IndexOfCurrentPlayer].isAI) {
			
			Players [IndexOfCurrentPlayer].colorsControlled.Add (colorIndex);
			IndexOfCurrentPlayer ++;
			if (IndexOfCurrentPlayer >= Players.Count) {
				IndexOfCurrentPlayer = 0;
			}
			ColorChoiceButtons [colorIndex].SetActive (false);
			colorChoiceCounter++;

			// Hands the next pick to the AI after a delay while colours remain.
			if (Players [IndexOfCurrentPlayer].isAI && colorChoiceCounter < 6)
				Invoke ("ChooseColorAsAi", 0.75f);
			ShowVs ();
			if (colorChoiceCounter == 6) {
				StartGame ();
			}
		}
	}
	/// <summary>
	/// A player wins when their colours' finished tokens reach (6 / Players.Count) * 4 by integer
	/// division: 12 with two players and 8 with three.
	/// </summary>
	public void CheckGameFinished()
	{
		foreach (Player p in Players) {
			int tokensFinished = 0;
			foreach (var color in p.colorsControlled) {
				tokensFinished += TokenColors [color].numberOfFinishedTokens;
			}if (tokensFinished >= (6 /	Players.Count)*4) {
				FinishGame (p.playerIndex);
					}
		}
	}
	/// <summary>
	/// Button 0 makes two humans, 1 makes three humans and 2 makes a human (index 0) against an AI
	/// (index 1). Each player's playerIndex equals its position in Players.
	/// </summary>
	public void ChoosePlayers(int indexOfButton)
	{
		if (indexOfButton == 0) {
			Players.Add (new Player (false, new List<int>(),0));
			Players.Add (new Player (false, new List<int>(),1));
		} else if (indexOfButton == 1) {
			Players.Add (new Player (false, new List<int>(),0));
			Players.Add (new Player (false, new List<int>(),1));
			Players.Add (new Player (false, new List<int>(),2));
		} else if (indexOfButton == 2) {
			Players.Add (new Player (false, new List<int>(),0));
			Players.Add (new Player (true, new List<int>(),1));
		}
		IndexOfCurrentPlayer = 0;
		foreach (var item in PlayerChoiceButtons) {
			item.SetActive (false);
		}
		foreach (var item in ColorChoiceButtons) {
			item.SetActive (true);
		}
		colorChoiceCounter = 0;

		menuPanel.SetActive (false);
	}
	/// <summary>
	/// Redraws all six colours starting after the current one, so the current colour is drawn last
	/// and wins any shared slot. It is lit only while the second die remains (ActiveDice 0).
	/// </summary>
	public void RefreshBoard()
	{
		int i;
		int colorIndex = (IndexOfCurrentColor + 1) % 6;
		for (i = 0; i < 6; i++) {
			
			if (colorIndex == IndexOfCurrentColor && ActiveDice == 0) {
				HighlightColorsBoardTokens (true, colorIndex);
			} else {
				HighlightColorsBoardTokens (false, colorIndex);}
			colorIndex = (colorIndex + 1) % 6;
		}
	}


	/// <summary>
	/// A participant: its index in Players, whether the AI drives it, and the colour indices it
	/// owns.
	/// </summary>
	public class Player{
		public int playerIndex;
		public bool isAI;
		public List<int> colorsControlled;
		public Player(bool isAI,List<int> colorsControlled, int playerIndex)
		{
			this.isAI = isAI;
			this.colorsControlled = colorsControlled;
			this.playerIndex = playerIndex;
		}



	}
	/// <summary>
	/// Per-colour state. Tokens waiting at home, slots of tokens on the ring or home stretch
	/// (duplicates when stacked), and finished tokens, which also stay in TokensOnBoard at
	/// LastSlot.
	/// </summary>
	public class TokenColor{
		public int colorIndex ;
		public int numberOfTokensOnHome ;
		public int FirstSlot;
		public int LastSlot;
		public List<int> TokensOnBoard;
		public int numberOfFinishedTokens;
		public TokenColor(int colorIndex)
		{
			this.colorIndex = colorIndex;
			numberOfTokensOnHome = 4;
			// Entry slots are 16 apart on the 96-slot ring: 0, 16, ..., 80.
			FirstSlot = colorIndex * 16;
			// Home stretch of colour c is 96+6c..101+6c; for example colour 0 is 96..101 and
			// colour 5 is 126..131.
			LastSlot = 101+(colorIndex*6);
			TokensOnBoard = new List<int> ();
			numberOfFinishedTokens = 0;
		}

	}
	/// <summary>
	/// AI version of OnTokenClicked with the same move, finish, teleport and capture rules, guarded
	/// to run only for an AI player.
	/// </summary>
	public void OnTokenClickedAi(int BoardIndex)
	{
		if (Players [IndexOfCurrentPlayer].isAI) {
			CachedTokenLocations [BoardIndex].enabled = false;
			CachedTokenLocations [BoardIndex].GetComponent<Button> ().enabled = false;
			DiceImages [ActiveDice].sprite = Resources.Load<Sprite> ("dice0");
			int NewBoardIndex = BoardIndex + DiceValues [ActiveDice];
			if (BoardIndex + DiceValues [ActiveDice] < TokenColors [IndexOfCurrentColor].LastSlot - 5) {
				NewBoardIndex %= 96;
			}
			int boardPreLastSlotIndex = TokenColors [IndexOfCurrentColor].FirstSlot - 1;
			if (boardPreLastSlotIndex<0) {
				boardPreLastSlotIndex = 95;
			}
			if (BoardIndex <= boardPreLastSlotIndex && BoardIndex >= boardPreLastSlotIndex-6 && NewBoardIndex > boardPreLastSlotIndex) {
				NewBoardIndex = TokenColors [IndexOfCurrentColor].LastSlot - 5;
			} else if (NewBoardIndex >= TokenColors [IndexOfCurrentColor].LastSlot) {
				TokenColors [IndexOfCurrentColor].numberOfFinishedTokens += 1;
				NewBoardIndex = TokenColors [IndexOfCurrentColor].LastSlot; 
				CheckGameFinished ();
			}
			if (TeleportIndexes.FindIndex (i => i == NewBoardIndex) > -1) {
				NewBoardIndex = TeleportIndexes [(TeleportIndexes.FindIndex (i => i == NewBoardIndex) + 3) % 6];
				AudioController.Instance.PlayTeleport ();
			} else {
				AudioController.Instance.PlayMove ();
			}
			if (ActiveDice == 0) {
				CheckEnemyAtTarget (NewBoardIndex);
				TokenColors [IndexOfCurrentColor].TokensOnBoard.Add (NewBoardIndex);
				TokenColors [IndexOfCurrentColor].TokensOnBoard.RemoveAt (TokenColors [IndexOfCurrentColor].TokensOnBoard.FindIndex (c => c == BoardIndex));
				HighlightColorsHomeTokens (true,IndexOfCurrentColor);
				RefreshBoard ();
				DiceImages [1].sprite = Resources.Load<Sprite> ("dice" + DiceValues [1] + "_lighted");
				if (TokenColors [IndexOfCurrentColor].numberOfFinishedTokens >= 4) {
					NextTurn ();
				}
			} else {
				CheckEnemyAtTarget (NewBoardIndex);

				TokenColors [IndexOfCurrentColor].TokensOnBoard.Add (NewBoardIndex);

				TokenColors [IndexOfCurrentColor].TokensOnBoard.RemoveAt (TokenColors [IndexOfCurrentColor].TokensOnBoard.FindIndex (c => c == BoardIndex));


				HighlightColorsHomeTokens (false,IndexOfCurrentColor);
				RefreshBoard ();
				NextTurn ();
			}
		}
		if (Players [IndexOfCurrentPlayer].isAI)
			Invoke ("PlayAsAI", 0.75f);
		ActiveDice++;
	}
	/// <summary>
	/// AI version of OnHomeTokenClicked: it enters a token on FirstSlot using the active die.
	/// </summary>
	public void OnHomeTokenClickedAi(){
		if (Players [IndexOfCurrentPlayer].isAI) {
			AudioController.Instance.PlayMove ();
			TokenColors[IndexOfCurrentColor].numberOfTokensOnHome -= 1;
			int startSlot = TokenColors[IndexOfCurrentColor].FirstSlot;
			CheckEnemyAtTarget (startSlot);
			DiceImages [ActiveDice].sprite = Resources.Load<Sprite> ("dice0");
			if (ActiveDice == 0) {
				TokenColors [IndexOfCurrentColor].TokensOnBoard.Add (startSlot);
				HighlightColorsHomeTokens (true,IndexOfCurrentColor);
				HighlightColorsBoardTokens (true, IndexOfCurrentColor);
				DiceImages [1].sprite = Resources.Load<Sprite> ("dice" + DiceValues [1] + "_lighted");
			} else {
				TokenColors [IndexOfCurrentColor].TokensOnBoard.Add (startSlot);
				HighlightColorsHomeTokens (false,IndexOfCurrentColor);
				HighlightColorsBoardTokens (false, IndexOfCurrentColor);
				NextTurn ();
			}
		}
		if (Players [IndexOfCurrentPlayer].isAI)
			Invoke ("PlayAsAI", 0.75f);
		ActiveDice++;

	}
	/// <summary>
	/// AI colour pick, matching ChooseColor but run only when the current player is an AI.
	/// </summary>
	public void ChooseColorAi(int colorIndex)
	{
		if (Players [IndexOfCurrentPlayer].isAI) {

			Players [IndexOfCurrentPlayer].colorsControlled.Add (colorIndex);
			IndexOfCurrentPlayer = (IndexOfCurrentPlayer + 1);
			if (IndexOfCurrentPlayer >= Players.Count) {
				IndexOfCurrentPlayer = 0;
			}
			ColorChoiceButtons [colorIndex].SetActive (false);
			colorChoiceCounter++;

			if (Players [IndexOfCurrentPlayer].isAI && colorChoiceCounter < 6)
				Invoke ("ChooseColorAsAi", 0.75f);
			ShowVs ();
			if (colorChoiceCounter == 6) {
				StartGame ();
			}
		}
	}
}
