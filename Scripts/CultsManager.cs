/*
 * Runs the cult panel. Opening it hides the other panels, locks board camera touch, fills the four
 * tracks from the current game model and shows the current player's levels and keys. Track clicks
 * go to the callback given to Init; CultsManagerClicked picks one of three modes: choosing a cult
 * for a pending earn-cult action, placing or spending a priest, or view-only. A track click arms
 * the confirm button with an action, and ConfirmClicked runs it once; that action hides the panel
 * and sends requests through MessageManager. The moving flag blocks CultsManagerClicked while an
 * enter or exit transition runs.
 */
using UnityEngine;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using UnityEngine.UI;
using System;
using Promises;
using System.Collections.Generic;
using BitBenderGames;
using I2.Loc;

public class CultsManager : zfMonoBehaviourSingleton<CultsManager>
{
    #region MEMBER

    /// <summary>
    /// Indexed by cult in the order fire, water, earth, air; DisplayCultEarned, UpdateCult and
    /// EnableAnimation rely on this order.
    /// </summary>
    [SerializeField]
    private CultDataHolder[] cultDataHolders;

    /// <summary>
    /// True from the start of an enter or exit transition until its completion callback runs.
    /// </summary>
    private bool moving;
    /// <summary>
    /// Whether the panel is open; CultsManagerClicked uses it to choose between opening and hiding.
    /// </summary>
    private bool shown;

    /// <summary>
    /// Set by EnableAction after a track click and cleared by ConfirmClicked before it runs.
    /// </summary>
    private Action confirmAction;
    [SerializeField]
    private Button confirmButton;
    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private Text ValueFire;
    [SerializeField]
    private Text ValueWater;
    [SerializeField]
    private Text ValueEarth;
    [SerializeField]
    private Text ValueAir;
    [SerializeField]
    private Text ValueKeys;
    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private Toggle ToggleFire;
    [SerializeField]
    private Toggle ToggleWater;
    [SerializeField]
    private Toggle ToggleEarth;
    [SerializeField]
    private Toggle ToggleAir;

    #endregion

    /// <summary>
    /// True once confirm has been used since the last Init. Hide then skips the tutorial-step guard
    /// and the cult tab animation.
    /// </summary>
    public bool hideanim;

    #region METHODS

    /// <summary>
    /// shows the panel and initializes with information
    /// </summary>
    public Promise Init(Action<RessourceType> onclickAction, string text, int minamount = 0)
    {
        hideanim = false;

        TutorialScreenManager._.DisableAnims();

        RoundScrollsManager._.Hide(false);
        MiraclesManager._.Hide();
        ExchangesManager._.Hide();
        CitiesManager._.Hide();
        RoundBonusManager._.Hide();
        ScoresManager._.Hide();
        PowerActionsManager._.Hide();

        // Board camera touch stays off while the panel is open; Hide turns it back on.
        Camera.main.GetComponent<MobileTouchCamera>().enabled = false;

        Deferred deferred = new Deferred();

        descriptionText.text = text;
        // Confirm stays disabled until a track click calls EnableAction.
        confirmButton.interactable = false;

        moving = true;
        shown = true;

        GameData<Game, Player, Statistics> game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData();
        foreach (CultDataHolder cult in cultDataHolders)
        {
            // Passing Guid.Empty as the ignored player means every player with a real id gets a
            // meeple.
            cult.Init(game.Data, onclickAction, Guid.Empty, minamount);
        }
        UpdateValues();

        // The returned promise resolves when the enter transition ends, and moving is cleared at
        // the same moment.
        gameObject.GetComponent<zfUGUITweener>().StartTransition("Enter", () =>
        {
            moving = false;
            deferred.Resolve();
        });

        // Worker matches no track, so this clears every track highlight.
        EnableAnimation(RessourceType.Worker);

        // Zero is the bottom of the scroll area in a Unity ScrollRect.
        scrollRect.verticalNormalizedPosition = 0;

        // The reject toggles mirror the flags of a local current player. For anyone else they are
        // shown off, and the Toggle*Clicked handlers ignore changes in that case.
        if (game.LocalPlayers.Contains(game.Data.CurrentPlayer))
        {
            Player player = game.Data.Players[game.Data.CurrentPlayer];
            ToggleFire.isOn = player.RejectFire10;
            ToggleAir.isOn = player.RejectAir10;
            ToggleEarth.isOn = player.RejectEarth10;
            ToggleWater.isOn = player.RejectWater10;

            // The localized default description is used only for a local player who was given an
            // empty text.
            if (text == string.Empty)
            {
                descriptionText.text = ScriptLocalization.Get("CultScreenDescrpition");
            }
        }
        else
        {
            ToggleFire.isOn = false;
            ToggleAir.isOn = false;
            ToggleEarth.isOn = false;
            ToggleWater.isOn = false;
        }

        return deferred.Promise();
    }

    public void UpdateValues()
    {
        Game model = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
        // The values always show the current player, who may not be a local one.
        Player player = model.Players[model.CurrentPlayer];

        ValueFire.text = player.Ressources[(int)RessourceType.CultFire].ToString();
        ValueWater.text = player.Ressources[(int)RessourceType.CultWater].ToString();
        ValueEarth.text = player.Ressources[(int)RessourceType.CultEarth].ToString();
        ValueAir.text = player.Ressources[(int)RessourceType.CultAir].ToString();
        ValueKeys.text = player.Ressources[(int)RessourceType.Key].ToString();
    }

    public void CultsManagerClicked()
    {
        // Clicks are ignored while messages are queued, during the tutorial except at one step,
        // and while a transition runs.
        if (!MessageManager._.AreQueuesEmpty())
        {
            return;
        }

        if (MainGameScreenManager._.InTutorial && MainGameScreenManager._.TutorialStep != 216)
        {
            return;
        }

        if (moving)
        {
            return;
        }

        if (!shown)
        {
            GameData<Game, Player, Statistics> game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData();
            // A pending earn-cult action for a local player, with end turn locked, opens the panel
            // in choose mode. A local player with nothing pending and a priest opens it in
            // priest mode. Anyone else opens a view-only panel.
            if (!LeftSideConsoleManager._.EndTurnButton.interactable && game.Data.RoundDescription.ActionToComplete != null &&
                (game.Data.RoundDescription.ActionToComplete.Type == ActionType.PlacePriestForCult ||
                game.Data.RoundDescription.ActionToComplete.Type == ActionType.EarnChosenCult) && game.LocalPlayers.Contains(game.Data.CurrentPlayer))
            {
                InitWithAction();
            }
            else if (game.LocalPlayers.Contains(game.Data.CurrentPlayer) && game.Data.RoundDescription.ActionToComplete == null &&
                game.Data.Players[game.Data.CurrentPlayer].Ressources[(int)RessourceType.Priest] > 0)
            {
                // Priest mode: clicking a track asks whether to place or spend only if that cult
                // has a free slot. With no free slot, place stays false and the priest is spent.
                Action<RessourceType> onclickaction = (culttype) =>
                {
                    List<PriestSlot> slots = null;

                    switch (culttype)
                    {
                        case RessourceType.CultFire:
                            slots = game.Data.FirePriestSlots;
                            break;
                        case RessourceType.CultWater:
                            slots = game.Data.WaterPriestSlots;
                            break;
                        case RessourceType.CultEarth:
                            slots = game.Data.EarthPriestSlots;
                            break;
                        case RessourceType.CultAir:
                            slots = game.Data.AirPriestSlots;
                            break;
                        default:
                            throw new Exception("Dont know cult " + culttype);

                    }

                    bool place = false;

                    foreach (var slot in slots)
                    {
                        if (slot.Owner == Guid.Empty)
                        {
                            // The panel's callbacks set place, which is read only when confirm
                            // runs, so the answer given there decides which request is sent.
                            PlaceSpendPriestPanelManager._.Init(() => place = true, () => place = false);

                            break;
                        }
                    }

                    // Requests go out in this order: place or spend the priest, then complete the
                    // choice with the clicked cult. A later track click replaces this action.
                    Action confimEvent = () =>
                    {
                        CultsManager._.Hide();

                        if (place)
                        {
                            MessageManager._.RequestPlacePriest(game.Data.CurrentPlayer);
                        }
                        else
                        {
                            MessageManager._.RequestSpendPriest(game.Data.CurrentPlayer);
                        }

                        MessageManager._.RequestCompleteChooseRessource(culttype, game.Data.CurrentPlayer);
                    };

                    CultsManager._.EnableAction(confimEvent);
                };

                CultsManager._.Init(onclickaction, ScriptLocalization.Get("InteractionPlacePriestForCultDescription"));
            }
            else
            {
                // View-only: with no callback, track clicks do nothing and confirm stays disabled.
                Init(null, string.Empty);
            }
        }
        else
        {
            Hide();
        }

        // Any click that gets past the guards advances the tutorial, whether it opened or hid the
        // panel.
        if (MainGameScreenManager._.InTutorial)
        {
            MainGameScreenManager._.AdvanceTutorial();
        }
    }

    private void InitWithAction()
    {
        Action<RessourceType> onclickaction = (culttype) =>
        {
            Action confimEvent = () =>
            {
                CultsManager._.Hide();
                // The current player is read when confirm runs, not when the track was clicked.
                MessageManager._.RequestCompleteChooseRessource(culttype, GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data.CurrentPlayer);
            };

            EnableAction(confimEvent);
        };

        Init(onclickaction, ScriptLocalization.Get("InteractionEarnChosenCultDescription"));
    }

    /// <summary>
    /// hides the panel
    /// </summary>
    public void Hide()
    {
        // At this tutorial step the panel can only be closed through the confirm button.
        if (MainGameScreenManager._.InTutorial && !hideanim && MainGameScreenManager._.TutorialStep == 307)
        {
            return;
        }

        GameData<Game, Player, Statistics> data = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData();

        // Closing without confirming while a local player's earn-cult action is still pending
        // calls StartCultTabAnimation(false).
        if (!hideanim && data.Data.RoundDescription.ActionToComplete != null)
        {
            if ((data.Data.RoundDescription.ActionToComplete.Type == ActionType.PlacePriestForCult ||
                    data.Data.RoundDescription.ActionToComplete.Type == ActionType.EarnChosenCult) && data.LocalPlayers.Contains(data.Data.CurrentPlayer))
            {
                TutorialScreenManager._.StartCultTabAnimation(false);
            }

        }

        shown = false;

        // Hiding also blocks CultsManagerClicked until the exit transition ends.
        moving = true;
        Camera.main.GetComponent<MobileTouchCamera>().enabled = true;
        gameObject.GetComponent<zfUGUITweener>().StartTransition("Exit", () =>
        {
            moving = false;
        });

        if (MainGameScreenManager._.InTutorial && MainGameScreenManager._.TutorialStep == 218)
        {
            MainGameScreenManager._.AdvanceTutorial();
        }

    }

    public void EnableAction(Action confirmAction)
    {
        // Overwrites any earlier action, so the last clicked track is the one that gets confirmed.
        this.confirmAction = confirmAction;
        confirmButton.interactable = true;
    }

    public void ConfirmClicked()
    {
        if (confirmAction == null)
        {
            return;
        }

        // Set before the action runs, because the action calls Hide and Hide reads this flag; the
        // action is taken first, so a second click during the exit transition sends nothing.
        hideanim = true;
        var action = confirmAction;
        confirmAction = null;
        action();
    }

    public Promise DisplayCultEarned(Guid playerId, KeyValuePair<RessourceType, int> earnedRessources)
    {
        // Returns the track's promise, which resolves after the meeple lands and pulses. Any
        // non-cult resource throws.
        switch (earnedRessources.Key)
        {
            case RessourceType.CultFire:
                return cultDataHolders[0].EarnRessource(playerId, earnedRessources.Value);
            case RessourceType.CultWater:
                return cultDataHolders[1].EarnRessource(playerId, earnedRessources.Value);
            case RessourceType.CultEarth:
                return cultDataHolders[2].EarnRessource(playerId, earnedRessources.Value);
            case RessourceType.CultAir:
                return cultDataHolders[3].EarnRessource(playerId, earnedRessources.Value);
            default:
                throw new Exception("Don't know how to handle: " + earnedRessources.Key);
        }
    }

    /// <summary>
    /// update one specific cult
    /// </summary>
    public void UpdateCult(RessourceType cult, Guid ignorePlayer)
    {
        Game game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
        switch (cult)
        {
            case RessourceType.CultFire:
                // A null action disarms clicks on the refreshed track, even if the panel was
                // opened with a callback. The ignored player gets no meeple on this track.
                cultDataHolders[0].Init(game, null, ignorePlayer, 0);
                break;
            case RessourceType.CultWater:
                cultDataHolders[1].Init(game, null, ignorePlayer, 0);
                break;
            case RessourceType.CultEarth:
                cultDataHolders[2].Init(game, null, ignorePlayer, 0);
                break;
            case RessourceType.CultAir:
                cultDataHolders[3].Init(game, null, ignorePlayer, 0);
                break;
            default:
                throw new Exception("Don't know how to handle: " + cult);
        }
    }

    public void EnableAnimation(RessourceType cult)
    {
        // All highlights go off first, so at most one track animates at a time.
        foreach (var datahodler in cultDataHolders)
        {
            datahodler.GetComponent<Animator>().SetBool("Animating", false);
        }

        switch (cult)
        {
            case RessourceType.CultFire:
                cultDataHolders[0].GetComponent<Animator>().SetBool("Animating", true);
                break;
            case RessourceType.CultWater:
                cultDataHolders[1].GetComponent<Animator>().SetBool("Animating", true);
                break;
            case RessourceType.CultEarth:
                cultDataHolders[2].GetComponent<Animator>().SetBool("Animating", true);
                break;
            case RessourceType.CultAir:
                cultDataHolders[3].GetComponent<Animator>().SetBool("Animating", true);
                break;
            default:
                break;
        }
    }

    #endregion

    public void ToggleAirClicked(bool value)
    {
        GameData<Game, Player, Statistics> data = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData();
        // Only a local current player's flag is changed, and it is written directly on the model;
        // nothing is sent through MessageManager here.
        if (!data.LocalPlayers.Contains(data.Data.CurrentPlayer))
        {
            return;
        }

        Player player = data.Data.Players[data.Data.CurrentPlayer];
        player.RejectAir10 = value;
    }

    public void ToggleEarthClicked(bool value)
    {
        GameData<Game, Player, Statistics> data = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData();
        // Same rule as ToggleAirClicked, applied to the earth flag.
        if (!data.LocalPlayers.Contains(data.Data.CurrentPlayer))
        {
            return;
        }

        Player player = data.Data.Players[data.Data.CurrentPlayer];
        player.RejectEarth10 = value;
    }

    public void ToggleFireClicked(bool value)
    {
        GameData<Game, Player, Statistics> data = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData();
        // Same rule as ToggleAirClicked, applied to the fire flag.
        if (!data.LocalPlayers.Contains(data.Data.CurrentPlayer))
        {
            return;
        }

        Player player = data.Data.Players[data.Data.CurrentPlayer];
        player.RejectFire10 = value;
    }

    public void ToggleWaterClicked(bool value)
    {
        GameData<Game, Player, Statistics> data = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData();
        // Same rule as ToggleAirClicked, applied to the water flag.
        if (!data.LocalPlayers.Contains(data.Data.CurrentPlayer))
        {
            return;
        }

        Player player = data.Data.Players[data.Data.CurrentPlayer];
        player.RejectWater10 = value;
    }
}
