using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using I2.Loc;
using Promises;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MiraclesManager class
/// </summary>
public class MiraclesManager : zfMonoBehaviourSingleton<MiraclesManager>
{
    [SerializeField]
    private MiracleDataHolder[] miracleDataHolders;

    private bool moving = false;

    private bool shown = false;

    private System.Action confirmAction;

    private System.Action<int> onClickAction;

    [SerializeField]
    private Button confirmButton;

    [SerializeField]
    private Text descriptionText;

    private int selectedMiracleId;

    private bool dontshowanim = false;

    /// <summary>
    /// Shows the corresponding information
    /// </summary>
    /// <param name="onClickAction">The action that is submitted on the events</param>
    /// <param name="text">The instruction text</param>
    public void Init(System.Action<int> onClickAction, string text)
    {
        // This is reset on every open, so that Hide can replay the tab animation unless a choice
        // has just been confirmed.
        this.dontshowanim = false;
        TutorialScreenManager._.DisableAnims();
        // The other panels are closed first so that only this panel is on screen.
        RoundScrollsManager._.Hide(false);
        CultsManager._.Hide();
        ExchangesManager._.Hide();
        CitiesManager._.Hide();
        RoundBonusManager._.Hide();
        ScoresManager._.Hide();
        PowerActionsManager._.Hide();

        // Camera panning is turned off while the panel is open, and Hide turns it back on.
        UnityEngine.Camera.main.GetComponent<BitBenderGames.MobileTouchCamera>().enabled = false;
        this.descriptionText.text = text;
        // The moving flag stops MiraclesClicked from toggling the panel until the Enter transition
        // finishes.
        this.moving = true;
        this.confirmButton.interactable = false;
        this.onClickAction = onClickAction;

        var currentGame = GameHolder._.GetCurrentGameData().Data;
        // This assumes AllMiracles has at least as many entries as there are holders. Each
        // holder's index is also the miracle id that its click passes on.
        for (int i = 0; i < this.miracleDataHolders.Length; i++)
        {
            this.miracleDataHolders[i].Init(i, currentGame.AllMiracles[i].Owners, onClickAction);
        }

        this.GetComponent<zfUGUITweener>().StartTransition("Enter", () =>
            {
                this.moving = false;
                this.shown = true;
            });
    }

    /// <summary>
    /// Method that is triggered when the miracle trigger is clicked
    /// </summary>
    public void MiraclesClicked()
    {
        // Clicks are ignored while server messages are still queued.
        if (MessageManager._.AreQueuesEmpty() == false)
        {
            return;
        }

        if (MainGameScreenManager._.InTutorial)
        {
            return;
        }

        if (this.moving)
        {
            return;
        }

        if (!this.shown)
        {
            var currentGame = GameHolder._.GetCurrentGameData();
            // The choice interaction opens only when the end-turn button is disabled, the pending
            // action is the miracle choice, and the current player is local. In every other case
            // the panel only shows information.
            bool isaction = !LeftSideConsoleManager._.EndTurnButton.interactable && currentGame.Data.RoundDescription.ActionToComplete != null && currentGame.Data.RoundDescription.ActionToComplete.Type == ActionType.ChoseMiracle && currentGame.LocalPlayers.Contains(currentGame.Data.CurrentPlayer);
            if (isaction)
            {
                this.InitWithAction();
            }
            else
            {
                this.Init(this.ShowInfo, string.Empty);
            }
        }
        else
        {
            this.Hide();
        }
    }

    /// <summary>
    /// Hides the user interface
    /// </summary>
    public void Hide()
    {
        var currentGame = GameHolder._.GetCurrentGameData();
        // If the choice is still pending and was not confirmed, closing the panel plays the tab
        // hint animation. In the tutorial, the panel stays open instead.
        if (!dontshowanim && currentGame.Data.RoundDescription.ActionToComplete != null && currentGame.Data.RoundDescription.ActionToComplete.Type == ActionType.ChoseMiracle && currentGame.LocalPlayers.Contains(currentGame.Data.CurrentPlayer))
        {
            if (MainGameScreenManager._.InTutorial)
            {
                return;
            }

            TutorialScreenManager._.StartMiracleTabAnimation();
        }

        this.moving = true;
        UnityEngine.Camera.main.GetComponent<BitBenderGames.MobileTouchCamera>().enabled = true;
        this.GetComponent<zfUGUITweener>().StartTransition("Exit", () =>
            {
                this.moving = false;
                this.shown = false;
                this.confirmAction = null;
            });
    }

    /// <summary>
    /// Shows the miracle information
    /// </summary>
    /// <param name="selectedMiracle">The selected miracle</param>
    public void ShowInfo(int selectedMiracle)
    {
        // The localization key is built from the index, for example "MiracleDescription2".
        this.descriptionText.text = ScriptLocalization.Get("MiracleDescription" + selectedMiracle);
        for (int i = 0; i < this.miracleDataHolders.Length; i++)
        {
            if (i == selectedMiracle)
            {
                this.miracleDataHolders[i].Animate(true);
            }
            else
            {
                this.miracleDataHolders[i].Animate(false);
            }
        }
    }

    /// <summary>
    /// Inits the Manager with an action that needs to be performed
    /// </summary>
    private void InitWithAction()
    {
        // The selected id is read when the player confirms, not when this action is created, so
        // the confirmation always uses the latest selection.
        System.Action confirmAction = () =>
            {
                var currentGame = GameHolder._.GetCurrentGameData().Data;
                this.Hide();
                MessageManager._.RequestCompleteChooseInteger(selectedMiracleId, currentGame.CurrentPlayer);
            };

        System.Action<int> onClickAction = miracleId =>
            {
                var currentGame = GameHolder._.GetCurrentGameData().Data;
                this.selectedMiracleId = miracleId;
                MiraclesManager._.ShowConfirm(confirmAction, this.selectedMiracleId, currentGame.CurrentPlayer);
            };

        this.Init(onClickAction, ScriptLocalization.Get("InteractionChoseMiracleDescription"));
    }

    /// <summary>
    /// Shows the confirmation menu
    /// </summary>
    /// <param name="action">The action to call on confirmation</param>
    /// <param name="selectedMiracle">The selected miracle</param>
    /// <param name="currentPlayer">The current player</param>
    public void ShowConfirm(System.Action action, int selectedMiracle, System.Guid currentPlayer)
    {
        var currentGame = GameHolder._.GetCurrentGameData().Data;
        // This is a copy, so adding the previewed owner below does not change the game data.
        var owners = new List<System.Guid>(currentGame.AllMiracles[selectedMiracle].Owners);
        // A miracle the player already owns cannot be chosen again.
        if (owners.Contains(currentPlayer))
        {
            return;
        }

        TutorialScreenManager._.Hide();
        // Init rebuilds every holder and disables confirmation, so confirmation has to be enabled
        // again afterwards.
        this.Init(this.onClickAction, ScriptLocalization.Get("MiracleDescription" + selectedMiracle));
        this.miracleDataHolders[selectedMiracle].Animate(true);
        // The current player is shown as a preview owner in the next free slot.
        owners.Add(currentPlayer);
        this.miracleDataHolders[selectedMiracle].Init(selectedMiracle, owners, this.onClickAction);

        this.confirmAction = action;

        this.confirmButton.interactable = true;
    }

    /// <summary>
    /// Manages confirming your confirmation
    /// </summary>
    public void ConfirmClicked()
    {
        if (this.confirmAction == null)
        {
            return;
        }

        // Set before the action runs, because the action calls Hide and Hide reads this flag; the
        // action is taken first, so a second click before Hide's exit transition ends sends nothing.
        dontshowanim = true;
        var action = this.confirmAction;
        this.confirmAction = null;
        action();
    }

    /// <summary>
    /// Highlights a button
    /// </summary>
    /// <param name="miracleId">The id of the Miracle</param>
    /// <returns>When the animation was done</returns>
    public Promise HighlightMiracle(int miracleId)
    {
       return this.miracleDataHolders[miracleId].Highlight();
    }
}
