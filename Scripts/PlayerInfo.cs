/*
 * Shows one player's state in a Unity UI panel and animates changes to it. SetData fills every
 * label, icon and badge from a Player and from the current game held by the game holder singleton.
 * It rebuilds the shown income by merging the player's building income tables, extra income and,
 * when allowed, the round scroll income, and it stores the player that later calls read. Clicked
 * uses that stored player to open either the action screen or the race view, subject to the
 * message queues and tutorial steps. AddData and AddScore animate changes onto the numbers already
 * shown and return promises, and ShowSource swaps the prefab that shows where an income came from.
 */
using System;
using System.Collections.Generic;
using ChaosLogic.Util;
using DRapGarvoVo.Repositories;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using Promises;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

/// <summary>
/// SetData indexes Bridges and Terraform from 0 to 2, so each array needs at least three assigned
/// images.
/// </summary>
public class PlayerInfo : MonoBehaviour
{
  [SerializeField]
  Text CoinText;

  [SerializeField]
  Text CoinIncomeText;

  [SerializeField]
  Text WorkerText;

  [SerializeField]
  Text WorkerIncomeText;

  [SerializeField]
  Text PriesterText;

  [SerializeField]
  Text PriestIncomeText;

  [SerializeField]
  Text PriestRemaining;

  [SerializeField]
  Text ManaText1;

  [SerializeField]
  Text ManaText2;

  [SerializeField]
  Text ManaText3;

  [SerializeField]
  Text ManaIncomeText3;

  [SerializeField]
  Text ShipsStatText;

  [SerializeField]
  Text ScoreText;

  [SerializeField]
  Text FireText;

  [SerializeField]
  Text WaterText;

  [SerializeField]
  Text EarthText;

  [SerializeField]
  Text AirText;

  [SerializeField]
  GameObject ActivePlayer;

  [SerializeField]
  Image FactionImage;

  [SerializeField]
  Image[] Bridges;

  [SerializeField]
  Image[] Terraform;

  [SerializeField]
  Image Terraform_Priest;

  [SerializeField]
  Color[] FactionColor;

  [SerializeField]
  GameObject Passed;

  /// <summary>
  /// SetData hides this on every call and turns it back on only for an AI player who is also the
  /// game's current player.
  /// </summary>
  [SerializeField]
  GameObject AI_thinkging;

  [SerializeField]
  Text Passed_Text;

  [SerializeField]
  Image Background;

  /// <summary>
  /// Assigned by SetData and read by Clicked and by the mana branch of AddData, so SetData must run
  /// before either of them.
  /// </summary>
  public garvoVo.Logic.TXM.Model.Player player;

  /// <summary>
  /// Container whose first child is the spawned source prefab; ShowSource plays its Exit and Enter
  /// transitions around the swap.
  /// </summary>
  public zfUGUITweener Source;

  /// <summary>
  /// Last source passed to ShowSource. Repeating the same source does nothing, so the shown prefab
  /// is not rebuilt.
  /// </summary>
  public garvoVo.Logic.TXM.Model.Actions.IncomeSource CurrentSource;

  public RawImage ProfileImage;

  /// <summary>
  /// After SetData exactly one of these three markers is active. The AI list is checked first, then
  /// the local list, and any other player counts as remote.
  /// </summary>
  public GameObject AIPlayer;
  public GameObject LocalPlayer;
  public GameObject RemotePlayer;

  /// <summary>
  /// Faction whose animation now sits under FactionImage. It starts at None, so the first SetData
  /// with a real faction spawns one. Later calls respawn it only when the faction changes.
  /// </summary>
  FactionType currentFactionType = FactionType.None;

  /// <summary>
  /// current switches the active-player marker on or off. When skipscore is true, ScoreText keeps
  /// whatever it already shows.
  /// </summary>
  public void SetData(garvoVo.Logic.TXM.Model.Player player, bool current, bool skipscore)
  {
    // Ressources is an array indexed by each RessourceType value cast to int.
    CoinText.text = player.Ressources[(int)RessourceType.Coin].ToString();
    WorkerText.text = player.Ressources[(int)RessourceType.Worker].ToString();
    PriesterText.text = player.Ressources[(int)RessourceType.Priest].ToString();
    PriestRemaining.text = player.Ressources[(int)RessourceType.PriestsLeft].ToString();
    ManaText3.text = player.Ressources[(int)RessourceType.ManaPool3].ToString();
    ManaText2.text = player.Ressources[(int)RessourceType.ManaPool2].ToString();
    ManaText1.text = player.Ressources[(int)RessourceType.ManaPool1].ToString();

    // The game comes from the holder singleton rather than from a parameter. The same holder is
    // queried again further down for the AI and local player lists.
    Game game = zfMonoBehaviourSingleton<GameHolderBase<Game, garvoVo.Logic.TXM.Model.Player, Statistics>>._.GetCurrentGameData().Data;
    List<EarnRessourceAction> incomeActions = new List<EarnRessourceAction>();
    // Each income table is indexed by the number of buildings of its kind the player has built, so
    // every count the player can reach needs an entry in its table.
    incomeActions.Add(player.HouseIncomeActions[player.Ressources[(int)RessourceType.Houses]]);
    incomeActions.Add(player.TradeHouseIncomeActions[player.Ressources[(int)RessourceType.Tradehouses]]);
    incomeActions.Add(player.TempleIncomeActions[player.Ressources[(int)RessourceType.Temples]]);
    incomeActions.Add(player.CastleIncomeActions[player.Ressources[(int)RessourceType.Castles]]);
    incomeActions.Add(player.SanctuaryIncomeActions[player.Ressources[(int)RessourceType.Sanctuaries]]);
    incomeActions.AddRange(player.AdditionalIncomeActions);
    // Scroll income counts only when the player holds a scroll (index above -1) and either has
    // passed or the game's RoundIndex is -1.
    if (player.CurrentRoundScrollIndex > -1)
    {
      if (player.HasPassed || game.RoundIndex == -1)
      {
        incomeActions.AddRange(game.RoundScrolls[player.CurrentRoundScrollIndex].IncomeActions);
      }
    }
    // The listed actions are merged into one action tagged GeneralIncome. The checks below show 0
    // for any resource type missing from its RessourceDict.
    EarnRessourceAction income = garvoVo.Logic.TXM.Controller.ActionController.MergeIncomeActions(game, player, incomeActions, IncomeSource.GeneralIncome);
    // Round income is added only for round indexes 0 to 4. At -1, or at 5 and above, the merged
    // income is shown without it.
    if (game.RoundIndex >= 0 && game.RoundIndex < 5)
      garvoVo.Logic.TXM.Controller.ActionController.AddRoundIncomeToIncome(game, player, income);

    // The mana income label shows the amount merged for ManaPool1.
    if (income.RessourceDict.ContainsKey(RessourceType.ManaPool1))
      ManaIncomeText3.text = income.RessourceDict[RessourceType.ManaPool1].ToString();
    else
      ManaIncomeText3.text = "0";

    if (income.RessourceDict.ContainsKey(RessourceType.Priest))
      PriestIncomeText.text = income.RessourceDict[RessourceType.Priest].ToString();
    else
      PriestIncomeText.text = "0";

    if (income.RessourceDict.ContainsKey(RessourceType.Worker))
      WorkerIncomeText.text = income.RessourceDict[RessourceType.Worker].ToString();
    else
      WorkerIncomeText.text = "0";

    if (income.RessourceDict.ContainsKey(RessourceType.Coin))
      CoinIncomeText.text = income.RessourceDict[RessourceType.Coin].ToString();
    else
      CoinIncomeText.text = "0";

    // The ship label is the current boat value with a literal "+1" appended when the held scroll's
    // BoatBonus is positive, whatever its size. A boat value of 2 becomes "2+1".
    string boatbonus = player.CurrentBoat.ToString();
    if (player.CurrentRoundScrollIndex != -1)
    {
      if (game.RoundScrolls[player.CurrentRoundScrollIndex].BoatBonus > 0)
      {
        boatbonus += "+1";
      }
    }
    ShipsStatText.text = boatbonus;
    FireText.text = player.Ressources[(int)RessourceType.CultFire].ToString();
    EarthText.text = player.Ressources[(int)RessourceType.CultEarth].ToString();
    WaterText.text = player.Ressources[(int)RessourceType.CultWater].ToString();
    AirText.text = player.Ressources[(int)RessourceType.CultAir].ToString();

    // Each bridge counted lights one icon green, and the rest turn gray. A count of 1 colours only
    // Bridges[0], and counts above three still light only the three icons.
    for (int i = 0; i < 3; i++)
    {
      if (player.Ressources[(int)RessourceType.Bridge] > i)
        Bridges[i].color = new Color(43/255f, 216/255f, 36/255f);
      else
        Bridges[i].color = Color.gray;
    }

    // Darklings show only the priest terraform icon. Dragonlords, Acolytes and Riverwalkers show no
    // terraform icons. Every other faction shows one icon per worker of shovel cost, so a cost of
    // 2 shows the first two icons.
    if (player.Faction == FactionType.Darklings)
    {
      for (int i = 0; i < 3; i++)
      {
        Terraform[i].gameObject.SetActive(false);
      }
      Terraform_Priest.gameObject.SetActive(true);
    }
    else if (player.Faction == FactionType.Dragonlords || player.Faction == FactionType.Acolytes || player.Faction == FactionType.Riverwalkers)
    {
      for (int i = 0; i < 3; i++)
      {
        Terraform[i].gameObject.SetActive(false);
      }
      Terraform_Priest.gameObject.SetActive(false);
    }
    else
    {
      Terraform_Priest.gameObject.SetActive(false);
      for (int i = 0; i < 3; i++)
      {
        Terraform[i].gameObject.SetActive(player.ShovelWorkerCost > i);
      }
    }
    // The invariant culture keeps the score text free of locale-specific formatting.
    if (!skipscore)
      ScoreText.text = player.Score.ToString(CultureInfo.InvariantCulture);

    ActivePlayer.SetActive(current);

    // All children under FactionImage go back to the TrashMan pool before the new faction
    // animation is spawned. This leaves the new animation as the image's only child.
    if (player.Faction != currentFactionType)
    {
      currentFactionType = player.Faction;
      foreach (Transform t in FactionImage.transform)
      {
        TrashMan.despawn(t.gameObject);
      }
      GameObject animation = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetFactionAnimationPrefab(player.Faction));
      // The Animator is enabled only when the quality manager's QualitySetting is true.
      animation.GetComponent<Animator>().enabled = zfMonoBehaviourSingleton<QualityManager>.Instance.QualitySetting;
      animation.transform.SetParent(FactionImage.transform);
      // After reparenting, position, anchored position and size delta are set to zero and scale to
      // one. This places the spawned animation at FactionImage's anchor at unit scale.
      animation.transform.localPosition = new Vector3();
      animation.transform.localScale = Vector3.one;
      animation.GetComponent<RectTransform>().anchoredPosition = new Vector2();
      animation.GetComponent<RectTransform>().sizeDelta = new Vector2();
    }

    this.player = player;

    // The pass badge shows the player's 1-based position in PassOrder, so the second player to
    // pass shows 2. Players not in the list get no badge.
    if (game.PassOrder.Contains(player.Id))
    {
      Passed.SetActive(true);
      Passed_Text.text = (game.PassOrder.IndexOf(player.Id) + 1).ToString();
    }
    else
    {
      Passed.SetActive(false);
    }

    // The texture is taken from the second tuple item when the profile picture promise completes,
    // not necessarily before this method returns.
    zfMonoBehaviourSingleton<ProfilePicsRepo>._.GetProfilePic(player.ImageUrl).Done(tuple => ProfileImage.texture = tuple.Item2);

    var gameData = zfMonoBehaviourSingleton<GameHolderBase<garvoVo.Logic.TXM.Model.Game, garvoVo.Logic.TXM.Model.Player, garvoVo.Logic.TXM.Model.Statistics>>._.GetCurrentGameData();
    // The thinking marker is cleared first, so it stays off unless the AI branch below turns it
    // on. AI players use the same background sprite as remote players.
    AI_thinkging.SetActive(false);
    if(gameData.AiPlayers.Contains(player.Id))
    {
      AIPlayer.SetActive(true);
      LocalPlayer.SetActive(false);
      RemotePlayer.SetActive(false);
      if (gameData.Data.CurrentPlayer == player.Id)
      {
        AI_thinkging.SetActive(true);
      }
      Background.sprite = zfMonoBehaviourSingleton<PrefabHolder>._.Background_Remote;
    }
    else if (gameData.LocalPlayers.Contains(player.Id))
    {
      AIPlayer.SetActive(false);
      LocalPlayer.SetActive(true);
      RemotePlayer.SetActive(false);
      Background.sprite = zfMonoBehaviourSingleton<PrefabHolder>._.Background_Local;
    }
    else
    {
      AIPlayer.SetActive(false);
      LocalPlayer.SetActive(false);
      RemotePlayer.SetActive(true);
      Background.sprite = zfMonoBehaviourSingleton<PrefabHolder>._.Background_Remote;
    }
  }

  /// <summary>
  /// Clicks are ignored while the MessageManager queues hold anything. The action screen opens only
  /// when this panel's player is both the current player and local, the end turn button is not
  /// interactable, and no action is waiting to be completed. Every other accepted click opens the
  /// race view for this panel's player.
  /// </summary>
  public void Clicked()
  {
    if (!zfMonoBehaviourSingleton<MessageManager>._.AreQueuesEmpty()) return;

    GameData<Game, garvoVo.Logic.TXM.Model.Player, Statistics> gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, garvoVo.Logic.TXM.Model.Player, Statistics>>._.GetCurrentGameData();
    if (gameData.Data.CurrentPlayer == player.Id && gameData.LocalPlayers.Contains(player.Id) && !zfMonoBehaviourSingleton<LeftSideConsoleManager>._.EndTurnButton.interactable && gameData.Data.RoundDescription.ActionToComplete == null)
    {
      // During the tutorial the action screen opens only at the listed steps. A click at any other
      // step ends here and does nothing.
      if (zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial && zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep != 133 &&
          zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep != 203 && zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep != 221 &&
          zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep != 303 && zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep != 316)
      {
        return;
      }
      else if (zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial)
      {
        // The tutorial screen is hidden for every allowed step. Each step then triggers its own
        // follow-up: two of the steps advance the tutorial, and the others each start one hint
        // animation.
        zfMonoBehaviourSingleton<TutorialScreenManager>._.Hide();
        if (zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep == 133 || zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep == 316)
          zfMonoBehaviourSingleton<MainGameScreenManager>._.AdvanceTutorial();
        if (zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep == 203)
          zfMonoBehaviourSingleton<TutorialScreenManager>._.StartUpgradeBoatActionAnimation();
        if (zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep == 221)
          zfMonoBehaviourSingleton<TutorialScreenManager>._.StartEndTurnActionAnimation();
        if (zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep == 303)
          zfMonoBehaviourSingleton<TutorialScreenManager>._.StartPlacePriestAnimation();
      }
      // The action view is initialised with the player before its enter transition is queued.
      zfMonoBehaviourSingleton<ActionViewManager>._.Init(player);
      zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("EnterPlayerScreenAction");
    }
    else
    {
      // In the tutorial the race view opens only at step 127, and that click also advances the
      // tutorial. At any other step the click is ignored.
      if (zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial && zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep != 127)
      {
        return;
      }
      else if (zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial)
      {
        zfMonoBehaviourSingleton<MainGameScreenManager>._.AdvanceTutorial();
      }
      zfMonoBehaviourSingleton<RaceViewManager>._.Init(player, false, true);
      zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("EnterPlayerScreenRaceView1");
    }
  }

  /// <summary>
  /// Maps a resource type to the label that animations can target. Types without their own label,
  /// such as the cult values, fall back to the faction image.
  /// </summary>
  public Transform GetRessourceTransform(RessourceType ressourceKey)
  {
    switch (ressourceKey)
    {
      case RessourceType.Coin:
        return CoinText.transform;
      case RessourceType.Worker:
        return WorkerText.transform;
      case RessourceType.Priest:
        return PriesterText.transform;
      case RessourceType.ManaPool1:
        return ManaText1.transform;
      case RessourceType.ManaPool2:
        return ManaText2.transform;
      case RessourceType.ManaPool3:
        return ManaText3.transform;
      default:
        return FactionImage.transform;
    }
  }

  public Transform GetScroreTransform()
  {
    return ScoreText.transform;
  }

  /// <summary>
  /// Each dictionary entry scales its label up to 1.5, applies the change at the peak, then scales
  /// it back to 1. When inverted is true every amount is negated, so the same dictionary can be
  /// shown as a loss. Resource types with no case below are skipped without any animation.
  /// </summary>
  public Promise AddData(Dictionary<RessourceType, int> earnedRessources, bool inverted)
  {
    Deferred def = new Deferred();
    foreach (var kvp in earnedRessources)
    {
      int amount = kvp.Value;
      // amount is a per-iteration copy, so each tween callback keeps its own amount.
      if (inverted)
        amount *= -1;
      switch (kvp.Key)
      {
        case RessourceType.Coin:
          Go.to(CoinText.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6f, new GoTweenConfig().scale(new Vector3(1.5f,1.5f,1.5f)).onComplete(tween =>
            {
              // The new value is the number parsed from the label's current text plus the amount.
              // If the label reads "5" and the amount is 3 with inverted set, the label shows 2.
              CoinText.text = (Convert.ToInt32(CoinText.text) + amount).ToString();
              Go.to(CoinText.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6f, new GoTweenConfig().scale(Vector3.one));
            }));
          break;
        case RessourceType.Worker:
          Go.to(WorkerText.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6f, new GoTweenConfig().scale(new Vector3(1.5f, 1.5f, 1.5f)).onComplete(tween =>
            {
              WorkerText.text = (Convert.ToInt32(WorkerText.text) + amount).ToString();
              Go.to(WorkerText.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6f, new GoTweenConfig().scale(Vector3.one));
            }));
          break;
        case RessourceType.Priest:
          Go.to(PriesterText.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6f, new GoTweenConfig().scale(new Vector3(1.5f, 1.5f, 1.5f)).onComplete(tween =>
            {
              PriesterText.text = (Convert.ToInt32(PriesterText.text) + amount).ToString();
              Go.to(PriesterText.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6f, new GoTweenConfig().scale(Vector3.one));
            }));
          break;
        case RessourceType.ManaPool1:
        case RessourceType.ManaPool2:
        case RessourceType.ManaPool3:
          // Any mana key tweens all three mana labels and refreshes them straight from
          // player.Ressources, ignoring the amount. The model must therefore already hold the new
          // values. Several mana keys in one dictionary start overlapping tweens on the same
          // labels.
          Go.to(ManaText1.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6f, new GoTweenConfig().scale(new Vector3(1.5f, 1.5f, 1.5f)).onComplete(tween =>
            {
              ManaText1.text = player.Ressources[(int)RessourceType.ManaPool1].ToString();
              Go.to(ManaText1.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6f, new GoTweenConfig().scale(new Vector3(1f,1f,1f)));
            }));
          Go.to(ManaText2.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6f, new GoTweenConfig().scale(new Vector3(1.5f, 1.5f, 1.5f)).onComplete(tween =>
            {
              ManaText2.text = player.Ressources[(int)RessourceType.ManaPool2].ToString();
              Go.to(ManaText2.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6f, new GoTweenConfig().scale(new Vector3(1f,1f,1f)));
            }));
          Go.to(ManaText3.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6f, new GoTweenConfig().scale(new Vector3(1.5f, 1.5f, 1.5f)).onComplete(tween =>
            {
              ManaText3.text = player.Ressources[(int)RessourceType.ManaPool3].ToString();
              Go.to(ManaText3.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6f, new GoTweenConfig().scale(new Vector3(1f,1f,1f)));
            }));
          break;
      }
    }
    // The promise resolves on a timer of GUIMovementDuration / 3, matching the two tween halves of
    // GUIMovementDuration / 6 each, rather than on tween completion. With a duration of 0.6 each
    // half takes 0.1 and the promise resolves after 0.2. An empty dictionary still waits that
    // long.
    Run.After(zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 3f, () => def.Resolve());
    return def.Promise();
  }

  /// <summary>
  /// Unlike AddData, this promise resolves only when the shrink tween completes. If the score text
  /// reads "10" and amount is 3 with inverted set, it ends at "7".
  /// </summary>
  public Promise AddScore(int amount, bool inverted)
  {
    var def = new Deferred();
    if (inverted)
      amount *= -1;
    Go.to(ScoreText.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6f, new GoTweenConfig().scale(new Vector3(1.5f, 1.5f, 1.5f)).onComplete(tween =>
      {
        // The change is added to the number parsed from the score text, so it builds on whatever
        // SetData or an earlier AddScore last wrote there.
        ScoreText.text = (Convert.ToInt32(ScoreText.text) + amount).ToString();
        Go.to(ScoreText.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 6f, new GoTweenConfig().scale(Vector3.one).onComplete(tween2=> def.Resolve()));
      }));
    return def.Promise();
  }

  /// <summary>
  /// CurrentSource is updated at once, while the prefab swap waits for the callback of the Exit
  /// transition. The player is looked up by playerid inside that callback, not taken from the
  /// stored player field.
  /// </summary>
  public void ShowSource(garvoVo.Logic.TXM.Model.Actions.IncomeSource source, Guid playerid)
  {
    if (CurrentSource != source)
    {
      CurrentSource = source;
      Source.StartTransition("Exit", () =>
        {
          // Only the first child goes back to the pool, which matches the single prefab each call
          // adds below.
          if (Source.transform.childCount > 0)
            TrashMan.despawn(Source.transform.GetChild(0).gameObject);
          GameObject sourceprefab = null;
          var game = zfMonoBehaviourSingleton<GameHolderBase<Game, garvoVo.Logic.TXM.Model.Player, Statistics>>._.GetCurrentGameData().Data;
          var player = game.Players[playerid];
          switch (source)
          {
            case IncomeSource.Scroll:
              // The held scroll of the looked-up player is used, so its CurrentRoundScrollIndex
              // must be a valid index into RoundScrolls at this point. The scroll prefab is
              // resized to 82 by 240 and its coin image hidden.
              sourceprefab = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetRoundScroll(game.RoundScrolls[player.CurrentRoundScrollIndex].Type));
              sourceprefab.GetComponent<RectTransform>().sizeDelta = new Vector2(82, 240);
              sourceprefab.GetComponent<RoundScrollGO>().CoinImage.gameObject.SetActive(false);
              break;
            case IncomeSource.Exchange0:
            case IncomeSource.Exchange1:
            case IncomeSource.Exchange2:
            case IncomeSource.Exchange3:
            case IncomeSource.Exchange4:
            case IncomeSource.Exchange5:
            case IncomeSource.Exchange6:
            case IncomeSource.Exchange7:
              // The exchange prefab index is the offset from Exchange0, so
              // these enum values must stay contiguous and in prefab order.
              sourceprefab = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetExchange(((int)source) - (int)IncomeSource.Exchange0));
              break;
            case IncomeSource.Miracle0:
            case IncomeSource.Miracle1:
            case IncomeSource.Miracle2:
            case IncomeSource.Miracle3:
            case IncomeSource.Miracle4:
            case IncomeSource.Miracle5:
            case IncomeSource.Miracle6:
            case IncomeSource.Miracle7:
            case IncomeSource.Miracle8:
              // The miracle prefab index is the offset from Miracle0, which relies on the same
              // contiguous order.
              sourceprefab = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetMiracle(((int)source) - (int)IncomeSource.Miracle0));
              break;
            case IncomeSource.TerraformAction:
              sourceprefab = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.TerraformAction);
              break;
            case IncomeSource.HouseAction:
              sourceprefab = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.HouseAction);
              break;
            case IncomeSource.TradehouseAction:
              sourceprefab = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.TradehouseAction);
              break;
            case IncomeSource.CastleAction:
              sourceprefab = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.CastleAction);
              break;
            case IncomeSource.TempleAction:
              sourceprefab = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.TempleAction);
              break;
            case IncomeSource.SanctuaryAction:
              sourceprefab = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.SanctuaryAction);
              break;
            case IncomeSource.UpgradeShovelAction:
              sourceprefab = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.UpgradeShovelAction);
              break;
            case IncomeSource.UpgradeShipAction:
              sourceprefab = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.UpgradeShipAction);
              break;
            case IncomeSource.PlacePriest:
              sourceprefab = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.PlacePriest);
              break;
            case IncomeSource.PowerAction0:
            case IncomeSource.PowerAction1:
            case IncomeSource.PowerAction2:
            case IncomeSource.PowerAction3:
              // The power action index is the offset from PowerAction0.
              sourceprefab = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetPowerAction(((int)source) - (int)IncomeSource.PowerAction0));
              break;
            case IncomeSource.FactionFeat:
              sourceprefab = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetFeatPrefab(player.Faction));
              break;
            case IncomeSource.Pass:
              sourceprefab = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.PassAction);
              break;
            case IncomeSource.None:
              // Nothing is spawned for None, so the container stays exited with no child after
              // logging the warning.
              _GarvoVoLibs.Db.LogWarning("Received Incomesource None", null);
              break;
            default:
              // Other sources are placed by their offset. Offsets 0 to 11 from the first miracle
              // value map to a miracle prefab. Values strictly between PowerAction0 and FactionFeat map to a
              // power action. Anything else shows nothing.
              int miracleIndex = source - IncomeSource.Miracle0;
              if (miracleIndex >= 0 && miracleIndex < 12)
                sourceprefab = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetMiracle(miracleIndex));
              else if (source > IncomeSource.PowerAction0 && source < IncomeSource.FactionFeat)
                sourceprefab = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetPowerAction(((int)source) - (int)IncomeSource.PowerAction0));
              break;
          }
          // Enter plays only when a prefab was spawned. Otherwise the container stays in its
          // exited state and shows nothing.
          if (sourceprefab != null)
          {
            sourceprefab.transform.SetParent(Source.transform);
            sourceprefab.transform.localPosition = new Vector3();
            sourceprefab.transform.localScale = Vector3.one;
            Source.StartTransition("Enter");
          }
        });
    }
  }

}
