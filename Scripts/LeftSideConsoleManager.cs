/*
 * Drives the left-side console panel and its sacrifice sub-panel for the current player. Init
 * rebuilds everything from shared game state: the recent message log, the sacrifice amount, and
 * the faction buttons and their colours. Show, ShowSacrifice and the click handlers call it or
 * read that same state. Button handlers change fields on the current player's Player object
 * directly and then redraw the matching labels. The end-turn and revert paths disable both
 * end-turn buttons and hand off to MainGameScreenManager, and tutorial mode lets only certain
 * steps through.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BitBenderGames;
using Assets.Scripts.AIBehaveRuntime;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.AI;
using Assets.Scripts.Commands;

public class LeftSideConsoleManager : zfMonoBehaviourSingleton<LeftSideConsoleManager>
{
    /// <summary>
    /// Text to show in ShortText, applied on the next Update and then cleared. An empty string
    /// means nothing is pending, so empty text cannot be shown through this field.
    /// </summary>
    public string UpdateST = string.Empty;
	
	public bool shown;
	
	public Text TextField;
	public ScrollRect ScrollRect;

	public Button EndTurnButton;
	public Button EndTurnButton2;
	public Button RevertButton;

	public GameObject PlusButton;
	public GameObject MinusButton;
	public GameObject SacrificeLabel;
	public Text SacrificeAmount;
	public GameObject AcolyteButton;
	public GameObject CultistButton;

	public Text ShortText;
	public Text ShortSacrificeAmount;
	
	public zfUGUITweener SacrificeTweener;
	public bool sacrificeshown;

	public Toggle AlwaysAskToggle;
	
	public void Update()
	{
		if(UpdateST != string.Empty)
		{
			UpdateShortText(UpdateST);
			UpdateST = string.Empty;
		}
	}

    /// <summary>
    /// Shows at most the last 35 console messages; with 50 messages, start is 15 and entries 15 to
    /// 49 are joined with newlines.
    /// </summary>
    public void Init()
    {
        List<string> output = new List<string>();

        int start = 0;

        if (MessageManager._.consoleMessages.Count > 35)
        {
            start = MessageManager._.consoleMessages.Count - 35;
        }

        for (int i = start; i < MessageManager._.consoleMessages.Count; i++ )
        {
            output.Add(MessageManager._.consoleMessages[i].MessageAsString());
        }
		TextField.text = string.Join("\n", output.ToArray());

		// Setting verticalNormalizedPosition to 0 scrolls to the bottom, so the newest message is
		// visible; the short delay lets it take effect after the text has been replaced.
		Run.After(0.01f, () => { 
			ScrollRect.verticalNormalizedPosition = 0f;
		});

		var data = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData();
		// When the current player is not local, every sacrifice control is hidden so nobody can
		// edit another player's settings.
		if (!data.LocalPlayers.Contains(data.Data.CurrentPlayer))
		{
			PlusButton.SetActive(false);
			MinusButton.SetActive(false);
			SacrificeLabel.SetActive(false);
			SacrificeAmount.gameObject.SetActive(false);
			AcolyteButton.SetActive(false);
			CultistButton.SetActive(false);
		}
		else
		{
			Player myPlayer = data.Data.Players[data.Data.CurrentPlayer];
			bool acolytesExist = false;
			bool cultistsExist = false;
			// Only other players count, so the current player's own faction never enables its
			// faction button.
			foreach (Player player in data.Data.Players.Values)
			{
				if (player.Id == data.Data.CurrentPlayer)
				{
					continue;
				}

				if (player.Faction == FactionType.Acolytes)
				{
					acolytesExist = true;
				}
				if (player.Faction == FactionType.Cultists)
				{
					cultistsExist = true;
				}
			}

			PlusButton.SetActive(true);
			MinusButton.SetActive(true);
			SacrificeLabel.SetActive(true);
			SacrificeAmount.gameObject.SetActive(true);
			AcolyteButton.SetActive(acolytesExist);
			CultistButton.SetActive(cultistsExist);

			if(acolytesExist)
			{
				var images = AcolyteButton.GetComponentsInChildren<Image>();
				// Gray marks that power from that faction is rejected, white that it is accepted;
				// ToggleAcolytes uses the same rule.
				foreach (var image in images)
				{
					if (myPlayer.RejectPowerFromAcolyte)
					{
						image.color = Color.gray;
					}
					else
					{
						image.color = Color.white;
					}
				}
			}

			if (cultistsExist)
			{
				var images = CultistButton.GetComponentsInChildren<Image>();
				foreach (var image in images)
				{
					if (myPlayer.RejectPowerFromCultist)
					{
						image.color = Color.gray;
					}
					else
					{
						image.color = Color.white;
					}
				}
			}

			// Values above 9 are shown as Max, and 0 or below as NO, matching the cycle kept by
			// PlusClicked and MinusClicked.
			if(myPlayer.ScoreSacrificeForPower > 9)
			{
				SacrificeAmount.text = "Max";
			}
			else if (myPlayer.ScoreSacrificeForPower <= 0)
			{
				SacrificeAmount.text = "NO";
			}
			else
			{
				SacrificeAmount.text = myPlayer.ScoreSacrificeForPower.ToString();
			}

			UpdateShortSacrifice(myPlayer);

			AlwaysAskToggle.isOn = myPlayer.ManualPower;
		}
    }

    public void UpdateShortText(String text)
    {
        ShortText.text = text;
    }

	/// <summary>
	/// Uses the same thresholds as the main sacrifice label, but writes "No" for the zero case.
	/// </summary>
	public void UpdateShortSacrifice(Player player)
	{
		if (player.ScoreSacrificeForPower > 9)
		{
			ShortSacrificeAmount.text = "Max";
		}
		else if (player.ScoreSacrificeForPower <= 0)
		{
			ShortSacrificeAmount.text = "No";
		}
		else
		{
			ShortSacrificeAmount.text = player.ScoreSacrificeForPower.ToString();
		}
	}

	/// <summary>
	/// Init runs first so the panel enters with current data. Camera touch stays off until Exit
	/// turns it back on, so drags on the panel do not move the map.
	/// </summary>
	public void Show()
	{
		Init();
		GetComponent<zfUGUITweener>().StartTransition("Enter");
		shown = true;

		//disable touch
		Camera.main.GetComponent<MobileTouchCamera>().enabled = false;
	}	

	public void ShowSacrifice()
	{
		// During the tutorial the sacrifice panel opens only at step 406, and opening it advances
		// the tutorial.
		if(MainGameScreenManager._.InTutorial && MainGameScreenManager._.TutorialStep != 406)
		{
			return;
		}
		if(MainGameScreenManager._.InTutorial)
		{
			MainGameScreenManager._.AdvanceTutorial();
		}

		Init();
		SacrificeTweener.StartTransition("Enter");
		sacrificeshown = true;
	}
	
	public void HideSacrifice()
	{
		SacrificeTweener.StartTransition("Exit");
		sacrificeshown = false;
	}
	
	public void Exit()
	{
		GetComponent<zfUGUITweener>().StartTransition("Exit");
		shown = false;

		//enable touch
		Camera.main.GetComponent<MobileTouchCamera>().enabled = true;
	}

	//interaction

	public void HideExit()
	{
		EndTurnButton.interactable = false;
		EndTurnButton2.interactable = false;
		EndTurnButton2.transform.parent.GetComponent<zfUGUITweener>().StartTransition("Out");
		EndTurnButton2.GetComponent<Animator>().SetBool("Animating", false);
	}

	/// <summary>
	/// Tutorial mode always forces the revert button off, whatever value is passed in.
	/// </summary>
	public void SetRevertInteractivity(bool interactive)
	{
		if (MainGameScreenManager._.InTutorial)
		{
			interactive = false;
		}

		RevertButton.interactable = interactive;
	}
				
	/// <summary>
	/// Closes the console and locks both end-turn buttons before the game reverts, so no end-turn
	/// click can happen during the revert.
	/// </summary>
	public void Revert()
	{
		Exit();
		EndTurnButton.interactable = false;
		EndTurnButton2.interactable = false;
		EndTurnButton2.transform.parent.GetComponent<zfUGUITweener>().StartTransition("Out");
		EndTurnButton2.GetComponent<Animator>().SetBool("Animating", false);

		MainGameScreenManager._.RevertToLastStadium();
	}
				
	public void EndTurn()
	{
		// During the tutorial, ending the turn is allowed only at the listed steps; at any other
		// step the click does nothing.
		if(MainGameScreenManager._.InTutorial && MainGameScreenManager._.TutorialStep != 115
			&& MainGameScreenManager._.TutorialStep != 116 && MainGameScreenManager._.TutorialStep != 119
			&& MainGameScreenManager._.TutorialStep != 203 && MainGameScreenManager._.TutorialStep != 221
			&& MainGameScreenManager._.TutorialStep != 205 && MainGameScreenManager._.TutorialStep != 211
			&& MainGameScreenManager._.TutorialStep != 215 && MainGameScreenManager._.TutorialStep != 307)
		{
			return;
		}

		// Revert and both end-turn buttons are disabled before MainGameScreenManager ends the
		// turn; EnableEndTurn turns the end-turn buttons back on.
		SetRevertInteractivity(false);
		EndTurnButton.interactable = false;
		EndTurnButton2.interactable = false;
		EndTurnButton2.transform.parent.GetComponent<zfUGUITweener>().StartTransition("Out");
		EndTurnButton2.GetComponent<Animator>().SetBool("Animating", false);

		MainGameScreenManager._.EndTurn();
	}

	public void ToggleAcolytes()
	{
		var game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
		var player = game.Players[game.CurrentPlayer];

		// Flips the current player's rejection flag and then recolours the button to match, gray
		// when rejected.
		player.RejectPowerFromAcolyte = !player.RejectPowerFromAcolyte;

		var images = AcolyteButton.GetComponentsInChildren<Image>();
		foreach (var image in images)
		{
			if (player.RejectPowerFromAcolyte)
			{
				image.color = Color.gray;
			}
			else
			{
				image.color = Color.white;
			}
		}
	}

	public void ToggleCultists()
	{
		var game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
		var player = game.Players[game.CurrentPlayer];

		player.RejectPowerFromCultist = !player.RejectPowerFromCultist;

		var images = CultistButton.GetComponentsInChildren<Image>();
		foreach (var image in images)
		{
			if (player.RejectPowerFromCultist)
			{
				image.color = Color.gray;
			}
			else
			{
				image.color = Color.white;
			}
		}
	}

	public void ToggleAlwaysAsk(bool value)
	{
		var game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
		var player = game.Players[game.CurrentPlayer];

		player.ManualPower = value;
	}

	/// <summary>
	/// Cycles through NO, 1 to 9, Max and back to NO. 0 becomes 1, 5 becomes 6, 9 jumps to 100
	/// (Max), and any value above 9 wraps to 0.
	/// </summary>
	public void PlusClicked()
	{
		var game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
		var player = game.Players[game.CurrentPlayer];

		if(player.ScoreSacrificeForPower <= 0)
		{
			player.ScoreSacrificeForPower = 1;
		}
		else if (player.ScoreSacrificeForPower == 9)
		{
			player.ScoreSacrificeForPower = 100;
		}
		else if (player.ScoreSacrificeForPower > 9)
		{
			player.ScoreSacrificeForPower = 0;
		}
		else
		{
			player.ScoreSacrificeForPower++;
		}

		if (player.ScoreSacrificeForPower > 9)
		{
			SacrificeAmount.text = "Max";
		}
		else if (player.ScoreSacrificeForPower <= 0)
		{
			SacrificeAmount.text = "NO";
		}
		else
		{
			SacrificeAmount.text = player.ScoreSacrificeForPower.ToString();
		}

		UpdateShortSacrifice(player);
	}

	/// <summary>
	/// Steps the other way through the same cycle. 0 or below jumps to 100 (Max), any value above 9
	/// drops to 9, and 1 becomes 0 (NO).
	/// </summary>
	public void MinusClicked()
	{
		var game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
		var player = game.Players[game.CurrentPlayer];

		if(player.ScoreSacrificeForPower <= 0)
		{
			player.ScoreSacrificeForPower = 100;
		}
		else if (player.ScoreSacrificeForPower > 9)
		{
			player.ScoreSacrificeForPower = 9;
		}
		else
		{
			player.ScoreSacrificeForPower--;
		}

		if (player.ScoreSacrificeForPower > 9)
		{
			SacrificeAmount.text = "Max";
		}
		else if (player.ScoreSacrificeForPower <= 0)
		{
			SacrificeAmount.text = "NO";
		}
		else
		{
			SacrificeAmount.text = player.ScoreSacrificeForPower.ToString();
		}

		UpdateShortSacrifice(player);
	}

	/// <summary>
	/// Re-enables both end-turn buttons and starts their animation. If the AI plays every turn,
	/// EndTurn runs at once, which can disable them again.
	/// </summary>
	public void EnableEndTurn()
	{
		EndTurnButton.interactable = true;
		EndTurnButton2.interactable = true;
		EndTurnButton2.transform.parent.GetComponent<zfUGUITweener>().StartTransition("Enter");
		EndTurnButton2.GetComponent<Animator>().SetBool("Animating", true);

		if (AIHolderBase<IAIObject<ItxmAI, Game>, ItxmAI, Game>._.AlwaysAI)
		{
			EndTurn();
		}

		// Map shortcuts are refreshed for the current player even when the turn was just ended
		// automatically.
		var game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
		MapGOManager._.SetAllShortcuts(game.Players[game.CurrentPlayer], game);
	}

	public void AlwaysAskToggled(bool value)
	{
		var game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
		var player = game.Players[game.CurrentPlayer];

		player.ManualPower = value;
	}
}
