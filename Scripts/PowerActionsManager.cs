/*
 * Runs the power action panel. Opening it hides the other side panels and sets up one tile per
 * power action. Clicking a selectable tile highlights it and arms the confirm button, and
 * confirming closes the panel and requests that action. PowerActionsClicked toggles the panel,
 * while ShortCut and ExecuteInOne open it for a given player. `moving` blocks toggling while a
 * transition runs.
 */
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PowerActionsManager : zfMonoBehaviourSingleton<PowerActionsManager> {
  [SerializeField]
  private Button confirmButton;
  [SerializeField]
  private PowerActionData[] powerActionDatas;
  [SerializeField]
  private Text descriptionText;
  Action confirmAction;
  /// <summary>
  /// True from Init or Hide until its transition finishes.
  /// </summary>
  bool moving;
  bool shown;
  /// <summary>
  /// The confirm closures read this when they run, so the last tile clicked is the one requested.
  /// </summary>
  int selectedAction;
  public void Init(Player currentPlayer, Action<int> onClickAction) {
    zfMonoBehaviourSingleton<RoundScrollsManager>._.Hide(false);
    zfMonoBehaviourSingleton<CultsManager>._.Hide();
    zfMonoBehaviourSingleton<MiraclesManager>._.Hide();
    zfMonoBehaviourSingleton<ExchangesManager>._.Hide();
    zfMonoBehaviourSingleton<CitiesManager>._.Hide();
    zfMonoBehaviourSingleton<RoundBonusManager>._.Hide();
    zfMonoBehaviourSingleton<ScoresManager>._.Hide();
    Camera.main.GetComponent<BitBenderGames.MobileTouchCamera>().enabled = false;
    moving = true;
    shown = true;
    // Confirm stays disabled until a tile is selected.
    confirmButton.interactable = false;
    var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
    if (onClickAction != null) {
      descriptionText.text = ScriptLocalization.Get("PowerActionDescription");
    } else {
      descriptionText.text = string.Empty;
    }
    // Tile i shows game.PowerActions[i], so the game needs at least as many power actions as there
    // are tiles.
    for (int i = 0; i < powerActionDatas.Length; i++) {
      powerActionDatas[i].Init(game.PowerActions[i], currentPlayer, onClickAction, ShowInfo, i);
    }

    GetComponent<zfUGUITweener>().StartTransition("Enter", () => moving = false);
  }

  public void PowerActionsClicked() {
    // Clicks are ignored while messages are queued, during the tutorial except at step 209, and
    // mid-transition.
    if (!zfMonoBehaviourSingleton<MessageManager>._.AreQueuesEmpty())
      return;

    if (zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial &&
      zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep != 209) {
      return;
    }
    if (moving)
      return;
    if (!shown) {
      var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData();
      // Tiles are selectable only when the end-turn button is not interactable, the current player
      // is local and no yes/no panel is open. Otherwise Init(null, null) opens a view-only panel
      // with every tile covered and info-only.
      if (zfMonoBehaviourSingleton<LeftSideConsoleManager>._.EndTurnButton.interactable == false
        && game.LocalPlayers.Contains(game.Data.CurrentPlayer)
        && !zfMonoBehaviourSingleton<YesNoActionPanelManager>._.Active) {

        Action<int> onClickAction = actionindex => {
          descriptionText.text = ScriptLocalization.Get("PowerActionDescription" + actionindex);
          selectedAction = actionindex;
          Action action = () => {
            Hide();
            zfMonoBehaviourSingleton<MessageManager>._.RequestPowerAction(game.Data.CurrentPlayer, selectedAction);
          };
          EnableAction(action);
          for (int i = 0; i < powerActionDatas.Length; i++) {
            powerActionDatas[i].Animate(i == actionindex);
          }
        };
        Init(game.Data.Players[game.Data.CurrentPlayer], onClickAction);
      }
      else
        Init(null, null);
    } else {
      Hide();
    }
    // Every accepted click advances the tutorial, whether it opens or closes the panel.
    if (zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial) {
      zfMonoBehaviourSingleton<MainGameScreenManager>._.AdvanceTutorial();
    }
  }
  /// <summary>
  /// Opens the panel with selectedindex already chosen, as if its tile had been clicked, and
  /// requests the action for player.Id.
  /// </summary>
  public void ShortCut(Player player, int selectedindex) {
    Action confirmAction = () => {
      Hide();
      zfMonoBehaviourSingleton<MessageManager>._.RequestPowerAction(player.Id, selectedAction);
    };
    Action<int> onClickAction = actionindex => {
      descriptionText.text = ScriptLocalization.Get("PowerActionDescription" + actionindex);
      selectedAction = actionindex;
      EnableAction(confirmAction);
      for (int i = 0; i < powerActionDatas.Length; i++) {
        powerActionDatas[i].Animate(i == actionindex);
      }
    };
    Init(player, onClickAction);
    // Set after Init, which overwrites the description text.
    descriptionText.text = ScriptLocalization.Get("PowerActionDescription" + selectedindex);
    selectedAction = selectedindex;
    EnableAction(confirmAction);
    for (int i = 0; i < powerActionDatas.Length; i++) {
      powerActionDatas[i].Animate(i == selectedindex);
    }
  }

  public void Hide() {
    shown = false;
    moving = true;
    GetComponent<zfUGUITweener>().StartTransition("Exit", () => moving = false);
    Camera.main.GetComponent<BitBenderGames.MobileTouchCamera>().enabled = true;
  }

  public void EnableAction(Action action) {
    confirmButton.interactable = true;
    confirmAction = action;
  }
  public void ConfirmClicked() {
    if (confirmAction == null)
      return;

    // In the tutorial, confirming works only at step 211 with action 2 selected.
    if (zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial) {
      if (zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep != 211 ||
      selectedAction != 2)
        return;
    }

    zfMonoBehaviourSingleton<TutorialScreenManager>._.Hide();
    // Taken before it runs, so a second click during the exit transition sends nothing.
    var action = confirmAction;
    confirmAction = null;
    action.Invoke();
  }

  public void ShowInfo(int actionindex) {
    descriptionText.text = ScriptLocalization.Get("PowerActionDescription" + actionindex);
    // Info disables confirm but keeps any armed confirmAction.
    confirmButton.interactable = false;
    for (int i = 0; i < powerActionDatas.Length; i++) {
      powerActionDatas[i].Animate(i == actionindex);
    }
  }

  public void ExecuteInOne(Guid playerId, bool reset) {
    var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
    // Throws if playerId is not in the game's players.
    var player = game.Players[playerId];

    Action<int> onClickAction = actionindex => {
      descriptionText.text = ScriptLocalization.Get("PowerActionDescription" + actionindex);
      selectedAction = actionindex;
      Action action = () => {
        Hide();
        zfMonoBehaviourSingleton<MessageManager>._.RequestPowerAction(playerId, selectedAction);
      };
      EnableAction(action);
      for (int i = 0; i < powerActionDatas.Length; i++) {
        powerActionDatas[i].Animate(i == actionindex);
      }
    };
    Init(player, onClickAction);
  }
}
