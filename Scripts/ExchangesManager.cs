/*
 * Drives the exchange panel: opening it hides the other board panels, turns off map touch panning,
 * fills the six resource counters from the current player's stock and builds one row per exchange
 * action. A row click goes to ClickAction, which records the index, shows its localized
 * description, decides whether confirm is allowed and rebuilds the panel through Init.
 * ConfirmClicked sends the chosen index to MessageManager and refreshes the panel later. The
 * moving and shown flags are shared by the open, close and confirm paths, and tutorial steps gate
 * most entry points. UpdateData pulses counters for earned resources and returns a promise that
 * resolves when the pulses end.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.TXM.Model;
using I2.Loc;
using BitBenderGames;
using Promises;
using UnityEngine;
using UnityEngine.UI;
using ChaosLogic.Util;
using garvoVo.BaseLogic.garvoVoMessaging;
using System.Linq;

public class ExchangesManager : zfMonoBehaviourSingleton<ExchangesManager> {
    /// <summary>
    /// Init only ever turns this off; the decision to turn it on is made in ClickAction.
    /// </summary>
    [SerializeField] private Button confirmButton;
    /// <summary>
    /// Row views, indexed the same way as game.ExchangeActions; indices from 6 up are the
    /// faction-only rows.
    /// </summary>
    [SerializeField] private ExchangeActionData[] exchangeActionDatas;
    [SerializeField] private Text descriptionText;
    [SerializeField] private Text mana1Text;
    [SerializeField] private Text mana2Text;
    [SerializeField] private Text mana3Text;
    [SerializeField] private Text priestText;
    [SerializeField] private Text workerText;
    [SerializeField] private Text coinText;

    /// <summary>
    /// True while an Enter or Exit transition runs; ExchangesClicked ignores clicks until the tween
    /// callback clears it.
    /// </summary>
    private bool moving = false;
    /// <summary>
    /// Whether the panel is open; ConfirmClicked's delayed refresh runs only while this is true.
    /// </summary>
    public bool shown = false;
    /// <summary>
    /// Row index last chosen through ClickAction and read by ConfirmClicked; Init's parameter of
    /// the same name never writes it.
    /// </summary>
    private int selectedAction;

    /// <summary>
    /// Rebuilds the whole panel for currentPlayer; selectedaction is a row index or -1 for none,
    /// and it is reset to -1 when the player cannot pay that action, so no row is highlighted and
    /// confirm is off.
    /// </summary>
    public void Init(Player currentPlayer, int selectedaction) {
        zfMonoBehaviourSingleton<RoundScrollsManager>._.Hide(false);
        zfMonoBehaviourSingleton<CultsManager>._.Hide();
        zfMonoBehaviourSingleton<MiraclesManager>._.Hide();
        zfMonoBehaviourSingleton<CitiesManager>._.Hide();
        zfMonoBehaviourSingleton<RoundBonusManager>._.Hide();
        zfMonoBehaviourSingleton<ScoresManager>._.Hide();
        zfMonoBehaviourSingleton<PowerActionsManager>._.Hide();
        // Map touch panning stays off while the panel is open and is turned back on in Hide.
        Camera.main.GetComponent<MobileTouchCamera>().enabled = false;

        mana1Text.text = currentPlayer.Ressources[(int)RessourceType.ManaPool1].ToString();
        mana2Text.text = currentPlayer.Ressources[(int)RessourceType.ManaPool2].ToString();
        mana3Text.text = currentPlayer.Ressources[(int)RessourceType.ManaPool3].ToString();
        priestText.text = currentPlayer.Ressources[(int)RessourceType.Priest].ToString();
        workerText.text = currentPlayer.Ressources[(int)RessourceType.Worker].ToString();
        coinText.text = currentPlayer.Ressources[(int)RessourceType.Coin].ToString();

        // Set before the tween starts so a second toggle during the Enter transition is ignored.
        moving = true;
        shown = true;
        Game game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
        if (selectedaction != -1) {
            bool costMet = true;
            // Every payment entry must be covered; with a PaymentDict of {Coin: 4} and a stock of
            // 3 coins, costMet becomes false.
            foreach (KeyValuePair<RessourceType, int> kvp in game.ExchangeActions[selectedaction].PaymentDict) {
                if (currentPlayer.Ressources[(int)kvp.Key] < kvp.Value) {
                    costMet = false;
                }
            }
            
            if (!costMet) {
                selectedaction = -1;
            }
        }
        // Init never enables the button; ClickAction sets its state just before calling here.
        if (selectedaction == -1) {
            confirmButton.interactable = false;
        }
        for (int i = 0; i < exchangeActionDatas.Length; i++) {
            // The first six actions are always shown. Rows from index 6 on appear only for the Alchemists
            // faction and are hidden otherwise, so game.ExchangeActions needs at least as many
            // entries as exchangeActionDatas whenever the player is Alchemists.
            if (i < 6) {
                // Each row gets ClickAction as its callback, its own index, and whether it is the
                // surviving selection.
                exchangeActionDatas[i].Init(game.ExchangeActions[i], currentPlayer, ClickAction, i, selectedaction == i);
            } else if (currentPlayer.Faction == FactionType.Alchemists) {
                exchangeActionDatas[i].gameObject.SetActive(true);
                exchangeActionDatas[i].Init(game.ExchangeActions[i], currentPlayer, ClickAction, i, selectedaction == i);
            } else {
                exchangeActionDatas[i].gameObject.SetActive(false);
            }
        }

        GetComponent<zfUGUITweener>().StartTransition("Enter", () => {
            moving = false;
        });
    }

    /// <summary>
    /// Handles a row click; the description key is "Exchange" plus the index, so row 3 reads
    /// "Exchange3" from the localization table.
    /// </summary>
    private void ClickAction(int index) {
        GameData<Game, Player, Statistics> gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData();
        selectedAction = index;
        descriptionText.text = ScriptLocalization.Get("Exchange" + selectedAction);
        bool costMet = true;
        foreach (KeyValuePair<RessourceType, int> kvp in gameData.Data.ExchangeActions[index].PaymentDict) {
            if (gameData.Data.Players[gameData.Data.CurrentPlayer].Ressources[(int)kvp.Key] < kvp.Value) {
                costMet = false;
            }
        }
        // Confirm needs all three at once: the current player is one of this device's local
        // players, every cost is covered, and no yes/no panel is active.
        confirmButton.interactable = gameData.LocalPlayers.Contains(gameData.Data.CurrentPlayer) && costMet && !zfMonoBehaviourSingleton<YesNoActionPanelManager>._.Active;
        // Init then re-checks the cost against the same player and highlights the row.
        Init(gameData.Data.Players[gameData.Data.CurrentPlayer], selectedAction);
    }

    /// <summary>
    /// Toggles the panel from its button.
    /// </summary>
    public void ExchangesClicked() {
        // Clicks are dropped while MessageManager reports any non-empty queue.
        if (!zfMonoBehaviourSingleton<MessageManager>._.AreQueuesEmpty()) {
            return;
        }
        // During the tutorial only steps 310 and 314 accept the toggle.
        if (zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial && 
            zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep != 310 &&
            zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep != 314) {
            return;
        }
        if (moving) {
            return;
        }
        if (!shown) {
            Game game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
            // Opening always starts with no selection.
            Init(game.Players[game.CurrentPlayer], -1);
        } else {
            Hide();
        }
        // Step 310 is advanced after the toggle has been handled.
        if (zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial && zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep == 310) {
            zfMonoBehaviourSingleton<MainGameScreenManager>._.AdvanceTutorial();
        }
    }

    /// <summary>
    /// Closes the panel; during the tutorial only step 314 may close it, and doing so advances the
    /// tutorial.
    /// </summary>
    public void Hide() {
        if (zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial &&
            zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep != 314) {
            return;
        }
        if (zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial) {
            zfMonoBehaviourSingleton<MainGameScreenManager>._.AdvanceTutorial();
        } 
        shown = false;
        // Blocks toggles until the Exit tween finishes.
        moving = true;
        Camera.main.GetComponent<MobileTouchCamera>().enabled = true;
        GetComponent<zfUGUITweener>().StartTransition("Exit", () => {
            moving = false;
        });
    }

    /// <summary>
    /// Sends the exchange held in selectedAction; in the tutorial only step 313 with row 2 selected
    /// gets through.
    /// </summary>
    public void ConfirmClicked() {
        if (zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial) {
            if (zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep != 313 ||
                selectedAction != 2) {
                return;
            }
        }

        // game and player are captured here and reused by the delayed callback below.
        Game game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
        Player player = game.Players[game.CurrentPlayer];
        
        zfMonoBehaviourSingleton<MessageManager>._.RequestExchangeAction(player.Id, selectedAction, false);
        if (zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial) {
            zfMonoBehaviourSingleton<MainGameScreenManager>._.AdvanceTutorial();
        }

        // The button stays locked while the exchange resolves; after six GUI movement durations
        // the panel, if still open, is rebuilt from the updated player stock, as a row click does.
        confirmButton.interactable = false;
        Run.After(zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 6, () => {
            if (shown) {
                ClickAction(selectedAction);
            }

            // Map shortcuts are refreshed only when the round description holds no action left to
            // complete.
            if (game.RoundDescription.ActionToComplete == null) {
                zfMonoBehaviourSingleton<MapGOManager>._.SetAllShortcuts(player, game);
            }
        });
    }

    /// <summary>
    /// Maps a resource to the counter that shows it, for use as an animation target; any type other
    /// than the six shown falls back to the coin counter.
    /// </summary>
    public Transform GetRessourceTransform(RessourceType ressourceKey) {
        switch (ressourceKey) {
            case RessourceType.Coin:
                return coinText.transform;
            case RessourceType.Worker:
                return workerText.transform;
            case RessourceType.Priest:
                return priestText.transform;
            case RessourceType.ManaPool1:
                return mana1Text.transform;
            case RessourceType.ManaPool2:
                return mana2Text.transform;
            case RessourceType.ManaPool3:
                return mana3Text.transform;
            default:
                return coinText.transform;
        }
    }

    /// <summary>
    /// Pulses the counter of each key in earnedRessources and resolves the returned promise once
    /// the pulses are done; the dictionary values are not read, as the new text comes from the
    /// player's current stock.
    /// </summary>
    public Promise UpdateData(Dictionary<RessourceType, int> earnedRessources) {
        Deferred def = new Deferred();

        Game game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
        Player player = game.Players[game.CurrentPlayer];
        foreach (KeyValuePair<RessourceType, int> kvp in earnedRessources) {
            // Keys other than the six counters fall through the switch with no animation.
            switch (kvp.Key) {
                case RessourceType.Coin:
                    // Grow to 1.5 over a sixth of GUIMovementDuration, swap in the new count at
                    // full size, then shrink back over another sixth.
                    Go.to(coinText.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6, new GoTweenConfig().scale(new Vector3(1.5f, 1.5f, 1.5f), false).onComplete((tween) => {
                        coinText.text = player.Ressources[(int)RessourceType.Coin].ToString();
                        Go.to(coinText.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6, new GoTweenConfig().scale(Vector3.one, false));
                    }));
                    break;
                case RessourceType.Worker:
                    Go.to(workerText.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6, new GoTweenConfig().scale(new Vector3(1.5f, 1.5f, 1.5f), false).onComplete((tween) => {
                        workerText.text = player.Ressources[(int)RessourceType.Worker].ToString();
                        Go.to(workerText.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6, new GoTweenConfig().scale(Vector3.one, false));
                    }));
                    break;
                case RessourceType.Priest:
                    Go.to(priestText.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6, new GoTweenConfig().scale(new Vector3(1.5f, 1.5f, 1.5f), false).onComplete((tween) => {
                        priestText.text = player.Ressources[(int)RessourceType.Priest].ToString();
                        Go.to(priestText.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6, new GoTweenConfig().scale(Vector3.one, false));
                    }));
                    break;
                case RessourceType.ManaPool1:
                    Go.to(mana1Text.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6, new GoTweenConfig().scale(new Vector3(1.5f, 1.5f, 1.5f), false).onComplete((tween) => {
                        mana1Text.text = player.Ressources[(int)RessourceType.ManaPool1].ToString();
                        Go.to(mana1Text.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6, new GoTweenConfig().scale(Vector3.one, false));
                    }));
                    break;
                case RessourceType.ManaPool2:
                    Go.to(mana2Text.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6, new GoTweenConfig().scale(new Vector3(1.5f, 1.5f, 1.5f), false).onComplete((tween) => {
                        mana2Text.text = player.Ressources[(int)RessourceType.ManaPool2].ToString();
                        Go.to(mana2Text.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6, new GoTweenConfig().scale(Vector3.one, false));
                    }));
                    break;
                case RessourceType.ManaPool3:
                    Go.to(mana3Text.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6, new GoTweenConfig().scale(new Vector3(1.5f, 1.5f, 1.5f), false).onComplete((tween) => {
                        mana3Text.text = player.Ressources[(int)RessourceType.ManaPool3].ToString();
                        Go.to(mana3Text.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6, new GoTweenConfig().scale(Vector3.one, false));
                    }));
                    break;
            }
        }
        // Two sixths make a third: with GUIMovementDuration 0.6 each half takes 0.1 and the
        // promise resolves at 0.2, as the counters return to normal size.
        Run.After(zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 3, () => {
            def.Resolve();
        });
        return def.Promise();
    }
}
