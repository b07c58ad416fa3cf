/*
 * Shows the list of players in the current game and, when a faction must be chosen, a set of
 * faction buttons filtered by the terrain colors already reserved. Init opens the screen and
 * stores the player id. FactionClicked builds a throwaway player of the clicked faction for
 * preview and remembers that faction. SelectedFaction then sends the stored faction for the stored
 * player id and closes the screen, while RejectedFaction only leaves the preview. Init must run
 * before SelectedFaction so playerId is set, and FactionClicked must run before it so
 * selectedFaction is set.
 */
using System.Linq;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Controller.FactionCreators;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Controllers;
using garvoVo.Logic.TXM.Model.Controllers.FactionCreators;
using garvoVo.Logic.TXM.Model.Map;
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayersManager : zfMonoBehaviourSingleton<PlayersManager> {
  [SerializeField]
  private PlayerDataHolder[] playerDataHolders;
  [SerializeField]
  private FactionButton[] factionButtons;
  [SerializeField]
  private GameObject factionSelection;
  [SerializeField]
  private GameObject closeButton;
  [SerializeField]
  private GameObject closeBackground;
  public zfCanvasGroupTweener MapCover;
  private FactionType selectedFaction;
  private Guid playerId;
  /// <summary>
  /// Filled in Start from the serialized buttons, keyed by faction; if two buttons share a faction,
  /// the later one wins. Init toggles buttons only once Start has filled it.
  /// </summary>
  Dictionary<FactionType, GameObject> factionDictionary = new Dictionary<FactionType, GameObject>();

  void Start() {
    foreach (FactionButton item in factionButtons) {
      factionDictionary[item.FactionType] = item.Object;
    }
  }

  public void Init(bool factionChoice, Guid id) {
    zfMonoBehaviourSingleton<LeftSideTerraformManager>._.Exit();
    zfMonoBehaviourSingleton<RightSideRoundOverviewManager>._.Exit();
    // The close controls are shown only for a plain player overview, so a faction choice cannot be
    // dismissed without picking.
    closeButton.SetActive(!factionChoice);
    closeBackground.SetActive(!factionChoice);
    // Map touch input stays off while this screen is open; Hide turns it back on.
    Camera.main.GetComponent<BitBenderGames.MobileTouchCamera>().enabled = false;
    playerId = id;
    var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
    // Holders past the player count are hidden; e.g. 5 holders and 3 players show holders 0 to 2
    // in PlayerGuidsSorted order and hide 3 and 4.
    for (int i = 0; i < playerDataHolders.Length; i++) {
      if (i < game.Players.Count) {
        playerDataHolders[i].gameObject.SetActive(true);
        playerDataHolders[i].Init(game.Players[game.PlayerGuidsSorted[i]], !factionChoice);
      }
      else
        playerDataHolders[i].gameObject.SetActive(false);
    }

    factionSelection.SetActive(factionChoice);
    if (factionChoice) {
      foreach (var item in factionDictionary)
      {
        // Each pair of factions shares one terrain color, and both buttons hide once that color is
        // reserved; e.g. a reserved Forest hides Auren and Witches. Volcano, Colorless and Ice
        // factions show only when FireAndIce is on. Factions not listed keep whatever active state
        // their button already has.
        switch (item.Key)
        {
          case FactionType.Giants:
          case FactionType.ChaosMagicians:
            item.Value.SetActive(!game.ReservedColors.Contains(FieldColor.Wasteland));
            break;
          case FactionType.Auren:
          case FactionType.Witches:
            item.Value.SetActive(!game.ReservedColors.Contains(FieldColor.Forest));
            break;
          case FactionType.Nomads:
          case FactionType.Fakirs:
            item.Value.SetActive(!game.ReservedColors.Contains(FieldColor.Desert));
            break;
          case FactionType.Halflings:
          case FactionType.Cultists:
            item.Value.SetActive(!game.ReservedColors.Contains(FieldColor.Fields));
            break;
          case FactionType.Swarmlings:
          case FactionType.Mermaids:
            item.Value.SetActive(!game.ReservedColors.Contains(FieldColor.Lake));
            break;
          case FactionType.Dragonlords:
          case FactionType.Acolytes:
            item.Value.SetActive(game.FireAndIce ? !game.ReservedColors.Contains(FieldColor.Volcano) : false);
            break;
          case FactionType.Riverwalkers:
          case FactionType.Shapeshifters:
            item.Value.SetActive(game.FireAndIce ? !game.ReservedColors.Contains(FieldColor.Colorless) : false);
            break;
          case FactionType.IceMaidens:
          case FactionType.Yetis:
            item.Value.SetActive(game.FireAndIce ? !game.ReservedColors.Contains(FieldColor.Ice) : false);
            break;
          case FactionType.Alchemists:
          case FactionType.Darklings:
            item.Value.SetActive(!game.ReservedColors.Contains(FieldColor.Swamp));
            break;
          case FactionType.Engineers:
          case FactionType.Dwarves:
            item.Value.SetActive(!game.ReservedColors.Contains(FieldColor.Mountain));
            break;
          default:
            break;
        }
      }
    }

      // Starts the enter transition and the child animators; Hide reverses both.
      GetComponent<zfUGUITweener>().StartTransition("Enter", null);
    foreach (var item in GetComponentsInChildren<RandomAnimator>()) {
      item.Animator.enabled = true;
    }
  }

  /// <summary>
  /// During the tutorial a click counts only at step 104 and only for "Witches"; any other click is
  /// ignored, and an accepted one advances the tutorial.
  /// </summary>
  public void FactionClicked(string faction) {
    if (zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial) {
      if (zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep != 104 || faction != "Witches")
        return;
    }
    if (zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial) {
      zfMonoBehaviourSingleton<MainGameScreenManager>._.AdvanceTutorial();
    }
    // The player has an empty id and exists only to be filled by a faction creator and shown in
    // the preview.
    var player = PlayerController.CreatePlayer("dummy", Guid.Empty, false);
    // Enum.Parse is case-sensitive and throws for a string that is not a FactionType name. A
    // parsed value with no case below leaves the player unconfigured but still previewed.
    selectedFaction = (FactionType)Enum.Parse(typeof(FactionType), faction);
    switch (selectedFaction) {
      case FactionType.Giants:
        GiantsCreator.Create(player, false);
        break;
      case FactionType.ChaosMagicians:
        ChaosMagiciansCreator.Create(player, false);
        break;
      case FactionType.Witches:
        WitchesCreator.Create(player, false);
        break;
      case FactionType.Auren:
        AurenCreator.Create(player, false);
        break;
      case FactionType.Nomads:
        NomadsCreator.Create(player, false);
        break;
      case FactionType.Fakirs:
        FakirsCreator.Create(player, false);
        break;
      case FactionType.Halflings:
        HalflingsCreator.Create(player, false);
        break;
      case FactionType.Cultists:
        CultistsCreator.Create(player, false);
        break;
      case FactionType.Swarmlings:
        SwarmlingsCreator.Create(player, false);
        break;
      case FactionType.Mermaids:
        MermaidsCreator.Create(player, false);
        break;
      case FactionType.IceMaidens:
        IceMaidensCreator.Create(player, false);
        break;
      case FactionType.Yetis:
        YetisCreator.Create(player, false);
        break;
      case FactionType.Shapeshifters:
        ShapeshiftersCreator.Create(player, false);
        break;
      case FactionType.Riverwalkers:
        RiverwalkersCreator.Create(player, false);
        break;
      case FactionType.Dragonlords:
        DragonlordsCreator.Create(player, false);
        break;
      case FactionType.Acolytes:
        AcolytesCreator.Create(player, false);
        break;
      case FactionType.Darklings:
        DarklingsCreator.Create(player, false);
        break;
      case FactionType.Alchemists:
        AlchemistsCreator.Create(player, false);
        break;
      case FactionType.Dwarves:
        DwarvesCreator.Create(player, false);
        break;
      case FactionType.Engineers:
        EngineersCreator.Create(player, false);
        break;
      default:
        break;
    }
    // Shows the preview player in the race view, then queues the transition into it.
    zfMonoBehaviourSingleton<RaceViewManager>._.Init(player, true, true);
    zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("EnterPlayerScreenRaceView1");
  }

  public void SelectedFaction() {
    zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("ExitAllPlayerScreens");
    // Sound names are built from the faction name, e.g. Witches gives "Witches_Full".
    SoundManager.Instance.Stop(selectedFaction + "_Full");
    // Sends the chosen faction for the id stored by Init.
    zfMonoBehaviourSingleton<MessageManager>._.RequestCompleteChooseFaction(selectedFaction, playerId);
    Hide();
    // In the tutorial the player in the second seat of PlayerOrder is also given Engineers right
    // away.
    if (zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial) {
      var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
      zfMonoBehaviourSingleton<MessageManager>._.RequestCompleteChooseFaction(FactionType.Engineers, game.PlayerOrder[1]);
    }
  }

  /// <summary>
  /// Leaves the preview without calling Hide, so the faction buttons stay open for another pick.
  /// </summary>
  public void RejectedFaction() {
    SoundManager.Instance.Stop(selectedFaction + "_Full");
    zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("ExitAllPlayerScreens");
  }

  /// <summary>
  /// Undoes Init: the side panels Init exited are hidden, the screen exits, map touch returns and
  /// the child animators stop.
  /// </summary>
  public void Hide() {
    zfMonoBehaviourSingleton<LeftSideTerraformManager>._.Hide();
    zfMonoBehaviourSingleton<RightSideRoundOverviewManager>._.Hide();
    GetComponent<zfUGUITweener>().StartTransition("Exit", null);
    Camera.main.GetComponent<BitBenderGames.MobileTouchCamera>().enabled = true;
    foreach (var item in GetComponentsInChildren<RandomAnimator>()) {
      item.Animator.enabled = false;
    }
  }
}
