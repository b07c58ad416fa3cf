/*
 * Shows the terraform buttons for a player, with colours ordered relative to that player's home
 * colour, and switches between this panel and the console. Init must be called before showing so
 * the buttons hold the right colours. Show closes the console, and Hide plays the console's
 * EnterOut transition alongside its own.
 */
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Controllers;
using garvoVo.Logic.TXM.Model.Map;
using System.Collections.Generic;
using UnityEngine;

public class LeftSideTerraformManager : zfMonoBehaviourSingleton<LeftSideTerraformManager>
{
    [SerializeField]
    private TerraformButton[] terraformButtons;

    [SerializeField]
    private TerraformButton iceTerraformButton;

	public bool shown;
	
	public void Init(Player player)
	{
		// An Ice, Volcano or Colorless homefield is replaced by the colour the game has linked to
		// it, so the ordering always starts from a regular colour.
		FieldColor playerFieldColor = player.Homefield;

		var game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
		if(playerFieldColor == FieldColor.Ice)
		{
			playerFieldColor = game.ColorToIce;
		}
		if(playerFieldColor == FieldColor.Volcano)
		{
			playerFieldColor = game.ColorToVolcano;
		}
		if(playerFieldColor == FieldColor.Colorless)
		{
			playerFieldColor = game.ColorToColorless;
		}

		iceTerraformButton.gameObject.SetActive(player.Homefield == FieldColor.Ice);

		// Button i takes the i-th sorted colour, so the sorted list needs at least as many colours
		// as there are buttons.
		List<FieldColor> colors = MapController.GetSortedColors(playerFieldColor);

		for(int i = 0; i < terraformButtons.Length; i++)
		{
			terraformButtons[i].Init(colors[i], true);
		}

		if(player.Homefield == FieldColor.Ice)
		{
			iceTerraformButton.Init(FieldColor.Ice, true);
		}
	}

	public void ToggleShow()
	{
		// During the tutorial the panel can be toggled only at step 111, and doing so advances the
		// tutorial.
		if(MainGameScreenManager._.InTutorial && MainGameScreenManager._.TutorialStep != 111)
		{
			return;
		}
		if(MainGameScreenManager._.InTutorial)
		{
			MainGameScreenManager._.AdvanceTutorial();
		}

		if(!shown)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}
	
	public void Show()
	{
		GetComponent<zfUGUITweener>().StartTransition("EnterIn");
		shown = true;

		LeftSideConsoleManager._.Exit();
	}	
	
	public void Hide()
	{
		GetComponent<zfUGUITweener>().StartTransition("EnterOut");
		shown = false;

		LeftSideConsoleManager._.GetComponent<zfUGUITweener>().StartTransition("EnterOut");
	}	

	public void Exit()
	{
		GetComponent<zfUGUITweener>().StartTransition("Exit");
		shown = false;
	}
}
