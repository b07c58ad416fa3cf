/*
 * Fills one player's faction screen from game data: resource counts, merged income, the upgrade
 * and building tracks spawned from per-faction prefabs, the terraform color buttons and the
 * localized faction texts. Init must run before the other methods, because they read the player it
 * stores and the holders it fills; BoatUpgraded and ShovelUpgraded call it again themselves. Most
 * button handlers check the tutorial step held by MainGameScreenManager and, when the step
 * matches, advance it before acting. Screen changes go through named transitions in
 * zfTransitionQueueManager, and the methods that return a Promise resolve it from those
 * transitions' completion callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using garvoVo.Logic.TXM.Model;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Controllers;
using garvoVo.Logic.TXM.Model.Map;
using Promises;
using I2.Loc;

public class RaceViewManager : zfMonoBehaviourSingleton<RaceViewManager> {
    public Image FactionImage;
    [SerializeField]
    private Image priestImage;
    [SerializeField]
    private TerraformButton[] terraformButtons;

    [SerializeField]
    private Transform raceNameHolder;
    [SerializeField]
    private Transform upgradeTerraformHolder;
    [SerializeField]
    private Transform upgradeShipsHolder;
    [SerializeField]
    private Transform featHolder;
    [SerializeField]
    private Transform sanctuaryHolder;
    [SerializeField]
    private Transform templeHolder;
    [SerializeField]
    private Transform castleHolder;
    [SerializeField]
    private Transform tradehouseHolder;
    [SerializeField]
    private Transform houseAHolder;

    /// <summary>
    /// Each of these is the component on the prefab instance that Init last spawned into the
    /// matching holder transform, and each Init call replaces them.
    /// </summary>
    private RaceScreenUpgradeDataHolder terraformDataHolder;
    private RaceScreenUpgradeDataHolder shipDataHolder;
    private RaceScreenUpgradeDataHolder sanctuaryDataHolder;
    private RaceScreenUpgradeDataHolder templeDataHolder;
    private RaceScreenUpgradeDataHolder castleDataHolder;
    private RaceScreenUpgradeDataHolder tradehouseDataHolder;
    private RaceScreenUpgradeDataHolder houseADataHolder;

    [SerializeField]
    private Text magicValue1;
    [SerializeField]
    private Text magicValue2;
    [SerializeField]
    private Text magicValue3;
    /// <summary>
    /// These labels come in pairs: Init writes the same value to index 0 and index 1, so each array
    /// needs at least two entries.
    /// </summary>
    [SerializeField]
    private Text[] magicValue3a;
    [SerializeField]
    private Text[] priestValue;
    [SerializeField]
    private Text[] workerValue;
    [SerializeField]
    private Text[] goldValue;

    /// <summary>
    /// Income labels are also written in pairs. A resource that is missing from the merged income
    /// shows "0".
    /// </summary>
    [SerializeField]
    private Text[] magicIncomeValue;
    [SerializeField]
    private Text[] priestIncomeValue;
    [SerializeField]
    private Text[] workerIncomeValue;
    [SerializeField]
    private Text[] goldIncomeValue;

    /// <summary>
    /// Only index 0 is written, and it holds the faction's starting score.
    /// </summary>
    [SerializeField]
    private Text[] VPointsModiferValue;

    [SerializeField]
    private Button[] switchButtons;

    /// <summary>
    /// Set by Init and read later by SwitchToActionViewClicked and HideClicked.
    /// </summary>
    internal Player player;

    [SerializeField]
    private Button[] acceptRejectButtons;

    [SerializeField]
    private Text factionExplanationText;

    [SerializeField]
    private Text factionCastleText;

    [SerializeField]
    private Text factionFeatText;

    /// <summary>
    /// The faction whose animation is currently spawned under FactionImage. Because it starts at
    /// None, the first ChangeFactionImage call for a real faction spawns one.
    /// </summary>
    private FactionType currentFactionType = FactionType.None;

    /// <summary>
    /// Rebuilds the whole screen for the given player. factionselection shows the accept/reject
    /// buttons, and playmusic starts the faction's looping "_Full" track, which HideClicked stops.
    /// Init can be called repeatedly, because each holder's previous prefab is despawned before a
    /// new one is spawned.
    /// </summary>
    public void Init(Player player, bool factionselection, bool playmusic) {
        this.player = player;

        if(player != null && playmusic) {
            SoundManager.Instance.Play(player.Faction + "_Full", true);
        }

        Game game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
        // The switch buttons appear only when it is this player's turn and no action is still
        // waiting to be completed.
        foreach(Button button in this.switchButtons) {
            button.gameObject.SetActive(game.CurrentPlayer == player.Id && game.RoundDescription.ActionToComplete == null);
        }

        this.ChangeFactionImage(player.Faction);

        this.priestImage.sprite = zfMonoBehaviourSingleton<PrefabHolder>._.GetPriestColor(player.Homefield);

        // Counts are read from the Ressources array, with the RessourceType value used as the
        // index.
        this.magicValue1.text = player.Ressources[(int)RessourceType.ManaPool1].ToString();
        this.magicValue2.text = player.Ressources[(int)RessourceType.ManaPool2].ToString();
        this.magicValue3.text = player.Ressources[(int)RessourceType.ManaPool3].ToString();

        // Both labels in each pair get the same count.
        this.magicValue3a[0].text = player.Ressources[(int)RessourceType.ManaPool3].ToString();
        this.magicValue3a[1].text = player.Ressources[(int)RessourceType.ManaPool3].ToString();

        this.priestValue[0].text = player.Ressources[(int)RessourceType.Priest].ToString();
        this.priestValue[1].text = player.Ressources[(int)RessourceType.Priest].ToString();

        this.workerValue[0].text = player.Ressources[(int)RessourceType.Worker].ToString();
        this.workerValue[1].text = player.Ressources[(int)RessourceType.Worker].ToString();

        this.goldValue[0].text = player.Ressources[(int)RessourceType.Coin].ToString();
        this.goldValue[1].text = player.Ressources[(int)RessourceType.Coin].ToString();

        // Each building's income table is indexed by how many of that building the player owns:
        // with 3 houses, HouseIncomeActions[3] is used. Each table therefore needs an entry for
        // every count up to the maximum.
        List<EarnRessourceAction> incomeActions = new List<EarnRessourceAction>();
        incomeActions.Add(player.HouseIncomeActions[player.Ressources[(int)RessourceType.Houses]]);
        incomeActions.Add(player.TradeHouseIncomeActions[player.Ressources[(int)RessourceType.Tradehouses]]);
        incomeActions.Add(player.TempleIncomeActions[player.Ressources[(int)RessourceType.Temples]]);
        incomeActions.Add(player.CastleIncomeActions[player.Ressources[(int)RessourceType.Castles]]);
        incomeActions.Add(player.SanctuaryIncomeActions[player.Ressources[(int)RessourceType.Sanctuaries]]);
        incomeActions.AddRange(player.AdditionalIncomeActions);

        // A round scroll's income counts only after the player has passed and holds a scroll, that
        // is, an index above -1.
        if(player.CurrentRoundScrollIndex > -1 && player.HasPassed) {
            incomeActions.AddRange(game.RoundScrolls[player.CurrentRoundScrollIndex].IncomeActions);
        }

        // Merges every collected action into one action with a total per resource. Round income is
        // added on top only for round indices 0 through 4.
        EarnRessourceAction incomeAction = ActionController.MergeIncomeActions(game, player, incomeActions, IncomeSource.GeneralIncome);
        if(game.RoundIndex >= 0 && game.RoundIndex < 5) {
            ActionController.AddRoundIncomeToIncome(game, player, incomeAction);
        }

        // Both magic income labels read ManaPool1.
        if(incomeAction.RessourceDict.ContainsKey(RessourceType.ManaPool1))
            this.magicIncomeValue[0].text = incomeAction.RessourceDict[RessourceType.ManaPool1].ToString();
        else
            this.magicIncomeValue[0].text = "0";

        if(incomeAction.RessourceDict.ContainsKey(RessourceType.ManaPool1))
            this.magicIncomeValue[1].text = incomeAction.RessourceDict[RessourceType.ManaPool1].ToString();
        else
            this.magicIncomeValue[1].text = "0";

        if(incomeAction.RessourceDict.ContainsKey(RessourceType.Priest))
            this.priestIncomeValue[0].text = incomeAction.RessourceDict[RessourceType.Priest].ToString();
        else
            this.priestIncomeValue[0].text = "0";

        if(incomeAction.RessourceDict.ContainsKey(RessourceType.Priest))
            this.priestIncomeValue[1].text = incomeAction.RessourceDict[RessourceType.Priest].ToString();
        else
            this.priestIncomeValue[1].text = "0";

        if(incomeAction.RessourceDict.ContainsKey(RessourceType.Worker))
            this.workerIncomeValue[0].text = incomeAction.RessourceDict[RessourceType.Worker].ToString();
        else
            this.workerIncomeValue[0].text = "0";

        if(incomeAction.RessourceDict.ContainsKey(RessourceType.Worker))
            this.workerIncomeValue[1].text = incomeAction.RessourceDict[RessourceType.Worker].ToString();
        else
            this.workerIncomeValue[1].text = "0";

        if(incomeAction.RessourceDict.ContainsKey(RessourceType.Coin))
            this.goldIncomeValue[0].text = incomeAction.RessourceDict[RessourceType.Coin].ToString();
        else
            this.goldIncomeValue[0].text = "0";

        if(incomeAction.RessourceDict.ContainsKey(RessourceType.Coin))
            this.goldIncomeValue[1].text = incomeAction.RessourceDict[RessourceType.Coin].ToString();
        else
            this.goldIncomeValue[1].text = "0";

        // Only the first child of each holder is despawned, so each holder is expected to hold at
        // most the single instance that a previous Init spawned.
        if(this.raceNameHolder.childCount > 0)
            TrashMan.despawn(this.raceNameHolder.GetChild(0).gameObject);
        if(this.upgradeTerraformHolder.childCount > 0)
            TrashMan.despawn(this.upgradeTerraformHolder.GetChild(0).gameObject);
        if(this.upgradeShipsHolder.childCount > 0)
            TrashMan.despawn(this.upgradeShipsHolder.GetChild(0).gameObject);
        if(this.featHolder.childCount > 0)
            TrashMan.despawn(this.featHolder.GetChild(0).gameObject);
        if(this.sanctuaryHolder.childCount > 0)
            TrashMan.despawn(this.sanctuaryHolder.GetChild(0).gameObject);
        if(this.tradehouseHolder.childCount > 0)
            TrashMan.despawn(this.tradehouseHolder.GetChild(0).gameObject);
        if(this.castleHolder.childCount > 0)
            TrashMan.despawn(this.castleHolder.GetChild(0).gameObject);
        if(this.templeHolder.childCount > 0)
            TrashMan.despawn(this.templeHolder.GetChild(0).gameObject);
        if(this.houseAHolder.childCount > 0)
            TrashMan.despawn(this.houseAHolder.GetChild(0).gameObject);

        // Each spawned instance is parented with zero local position and unit scale, so it sits at
        // its holder no matter where the pool left it.
        GameObject raceNameObj = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetRaceNamePrefab(player.Faction));
        raceNameObj.transform.SetParent(this.raceNameHolder);
        raceNameObj.transform.localPosition = new Vector3();
        raceNameObj.transform.localScale = Vector3.one;

        GameObject upgradeTerraformHolderObj = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetUpgradeTerraformPrefab(player.Faction));
        upgradeTerraformHolderObj.transform.SetParent(this.upgradeTerraformHolder);
        upgradeTerraformHolderObj.transform.localPosition = new Vector3();
        upgradeTerraformHolderObj.transform.localScale = Vector3.one;
        this.terraformDataHolder = upgradeTerraformHolderObj.GetComponent<RaceScreenUpgradeDataHolder>();
        // The terraform level counts how far the worker cost has dropped from its maximum. With a
        // maximum of 3 and a current cost of 1, the level is 2, which hides covers 0 to 2.
        this.terraformDataHolder.Init(player.MaxShovelWorkerCost - player.ShovelWorkerCost, false);

        GameObject upgradeShipsHolderObj = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetUpgradeShipPrefab(player.Faction));
        upgradeShipsHolderObj.transform.SetParent(this.upgradeShipsHolder);
        upgradeShipsHolderObj.transform.localPosition = new Vector3();
        upgradeShipsHolderObj.transform.localScale = Vector3.one;
        this.shipDataHolder = upgradeShipsHolderObj.GetComponent<RaceScreenUpgradeDataHolder>();
        // The ship level counts boat upgrades above the minimum: MinBoat 1 and CurrentBoat 3 give
        // level 2.
        this.shipDataHolder.Init(player.CurrentBoat - player.MinBoat, false);

        // The feat prefab is placed like the others but gets no data holder and no Init.
        GameObject featHolderObj = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetFeatPrefab(player.Faction));
        featHolderObj.transform.SetParent(this.featHolder);
        featHolderObj.transform.localPosition = new Vector3();
        featHolderObj.transform.localScale = Vector3.one;

        GameObject sanctuaryHolderObj = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetSanctuaryPrefab(player.Faction));
        sanctuaryHolderObj.transform.SetParent(this.sanctuaryHolder);
        sanctuaryHolderObj.transform.localPosition = new Vector3();
        sanctuaryHolderObj.transform.localScale = Vector3.one;
        this.sanctuaryDataHolder = sanctuaryHolderObj.GetComponent<RaceScreenUpgradeDataHolder>();
        // Building tracks use the count minus one. With 2 sanctuaries the level is 1, hiding
        // covers 0 and 1; with none built the level is -1, so every cover stays active.
        this.sanctuaryDataHolder.Init(player.Ressources[(int)RessourceType.Sanctuaries] - 1, false);

        GameObject templeHolderObj = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetTemplePrefab(player.Faction));
        templeHolderObj.transform.SetParent(this.templeHolder);
        templeHolderObj.transform.localPosition = new Vector3();
        templeHolderObj.transform.localScale = Vector3.one;
        this.templeDataHolder = templeHolderObj.GetComponent<RaceScreenUpgradeDataHolder>();
        this.templeDataHolder.Init(player.Ressources[(int)RessourceType.Temples] - 1, false);

        // The castle's blocked marker shows whether the FactionAction-marked additional action is exhausted;
        // only the first one found counts, and without one it stays unblocked.
        bool factionActionExhausted = false;
        foreach(TXMActionBase action in player.AdditionalActions) {
            if(action.Marker == MarkerType.FactionAction) {
                factionActionExhausted = action.Exhausted;
                break;
            }
        }

        GameObject castleHolderObj = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetCastlePrefab(player.Faction));
        castleHolderObj.transform.SetParent(this.castleHolder);
        castleHolderObj.transform.localPosition = new Vector3();
        castleHolderObj.transform.localScale = Vector3.one;
        this.castleDataHolder = castleHolderObj.GetComponent<RaceScreenUpgradeDataHolder>();
        // Only the castle track passes a real blocked flag; every other track passes false.
        this.castleDataHolder.Init(player.Ressources[(int)RessourceType.Castles] - 1, factionActionExhausted);

        GameObject tradehouseHolderObj = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetTradehousePrefab(player.Faction));
        tradehouseHolderObj.transform.SetParent(this.tradehouseHolder);
        tradehouseHolderObj.transform.localPosition = new Vector3();
        tradehouseHolderObj.transform.localScale = Vector3.one;
        this.tradehouseDataHolder = tradehouseHolderObj.GetComponent<RaceScreenUpgradeDataHolder>();
        this.tradehouseDataHolder.Init(player.Ressources[(int)RessourceType.Tradehouses] - 1, false);

        GameObject houseAHolderObj = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetHouseAPrefab(player.Faction));
        houseAHolderObj.transform.SetParent(this.houseAHolder);
        houseAHolderObj.transform.localPosition = new Vector3();
        houseAHolderObj.transform.localScale = Vector3.one;
        this.houseADataHolder = houseAHolderObj.GetComponent<RaceScreenUpgradeDataHolder>();
        this.houseADataHolder.Init(player.Ressources[(int)RessourceType.Houses] - 1, false);

        // Ice, Volcano and Colorless home fields are replaced by the color the game assigned to
        // them before the colors are sorted.
        FieldColor homeField = player.Homefield;
        if(homeField == FieldColor.Ice)
            homeField = game.ColorToIce;
        if(homeField == FieldColor.Volcano)
            homeField = game.ColorToVolcano;
        if(homeField == FieldColor.Colorless)
            homeField = game.ColorToColorless;

        List<FieldColor> sortedColors = MapController.GetSortedColors(homeField);
        // Buttons take the sorted colors in order, so there must not be more buttons than colors
        // returned.
        for(int i = 0; i < terraformButtons.Length; i++) {
            terraformButtons[i].Init(sortedColors[i]);
        }

        // The accept/reject buttons are visible only when Init is called for faction selection.
        foreach(Button button in this.acceptRejectButtons) {
            button.gameObject.SetActive(factionselection);
        }

        // The localized texts use "°n" as a line-break marker, which is replaced with the platform
        // newline.
        this.factionExplanationText.text = ScriptLocalization.Get("FactionLongText_" + player.Faction).Replace("°n", System.Environment.NewLine);
        this.factionCastleText.text = ScriptLocalization.Get("FactionLongText_" + player.Faction + "_Stronghold").Replace("°n", System.Environment.NewLine);
        this.factionFeatText.text = ScriptLocalization.Get("FactionLongText_" + player.Faction + "_Ability").Replace("°n", System.Environment.NewLine);
        // Without map scores, every faction shows a starting score of 20.
        if(game.UseMapScores) {
            this.VPointsModiferValue[0].text = game.Map.StartScores[player.Faction].ToString();
        }
        else {
            this.VPointsModiferValue[0].text = "20";
        }

        // Each fill of the screen resets the info panel to the explanation text.
        this.ToggleInfo();
    }

    /// <summary>
    /// During the tutorial, accepting works only at step 108. That step is advanced before the
    /// choice goes to PlayersManager.
    /// </summary>
    public void AcceptFactionClicked() {
        if(zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial && zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep != 108)
            return;
        if(zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial) {
            zfMonoBehaviourSingleton<MainGameScreenManager>._.AdvanceTutorial();
        }

        zfMonoBehaviourSingleton<PlayersManager>._.SelectedFaction();
    }

    /// <summary>
    /// Rejecting a faction is disabled for the whole tutorial.
    /// </summary>
    public void RejectFactionClicked() {
        if(zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial)
            return;


        zfMonoBehaviourSingleton<PlayersManager>._.RejectedFaction();
    }

    /// <summary>
    /// During the tutorial, closing works only at step 131. The music key stopped here matches the
    /// one Init plays.
    /// </summary>
    public void HideClicked() {
        if(zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial && zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep != 131)
            return;

        if(zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial) {
            zfMonoBehaviourSingleton<MainGameScreenManager>._.AdvanceTutorial();
        }

        zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("ExitAllPlayerScreens");

        if(player != null) {
            SoundManager.Instance.Stop(player.Faction + "_Full");
        }
    }

    /// <summary>
    /// Unlike HideClicked, this ignores the tutorial state and leaves the music playing. It
    /// resolves once the exit transition reports completion.
    /// </summary>
    public Promise Hide() {
        Deferred def = new Deferred();

        zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("ExitAllPlayerScreens", delegate {
            def.Resolve();
        });

        return def.Promise();
    }

    /// <summary>
    /// Side 2 cannot be reached at any point in the tutorial, while sides 3 and 1 are allowed only
    /// at steps 106 and 105.
    /// </summary>
    public void GoToSide2() {
        if(zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial)
            return;

        zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("SwitchToRaceView2");
    }

    public void GoToSide3() {
        if(zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial && zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep != 106)
            return;

        if(zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial) {
            zfMonoBehaviourSingleton<MainGameScreenManager>._.AdvanceTutorial();
        }

        zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("SwitchToRaceView3");
    }

    public void GoToSide1() {
        if(zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial && zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep != 105)
            return;

        if(zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial) {
            zfMonoBehaviourSingleton<MainGameScreenManager>._.AdvanceTutorial();
        }

        zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("SwitchToRaceView1");
    }

    /// <summary>
    /// The action view is filled for the same player before the transition shows it.
    /// </summary>
    public void SwitchToActionViewClicked() {
        zfMonoBehaviourSingleton<ActionViewManager>._.Init(player);
        zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("SwitchFromRaceToAction");
    }

    /// <summary>
    /// Refills the screen without faction buttons or music, switches to side 1, and pulses the ship
    /// entry at newBoatLevel minus MinBoat. For example, level 3 with MinBoat 1 pulses entry 2. It
    /// then exits all player screens, and the promise resolves only after that exit finishes.
    /// </summary>
    public Promise BoatUpgraded(Player player, int newBoatLevel) {
        Deferred def = new Deferred();

        this.Init(player, false, false);

        zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("SwitchToRaceView1", delegate {
            // The pulse waits for the switch transition to finish, and the exit waits for the
            // pulse's promise, so the three steps run strictly in sequence.
            this.upgradeShipsHolder.GetComponentInChildren<RaceScreenUpgradeDataHolder>().Upgraded(newBoatLevel - player.MinBoat).Done(delegate {
                zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("ExitAllPlayerScreens", delegate {
                    def.Resolve();
                });
            });
        });

        return def.Promise();
    }

    /// <summary>
    /// Runs the same sequence as BoatUpgraded on the terraform track. The pulsed entry is
    /// MaxShovelWorkerCost minus newWorkerCost, so a maximum of 3 and a new cost of 2 pulse entry
    /// 1.
    /// </summary>
    public Promise ShovelUpgraded(Player player, int newWorkerCost) {
        Deferred def = new Deferred();

        this.Init(player, false, false);

        zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("SwitchToRaceView1", delegate {
            this.upgradeTerraformHolder.GetComponentInChildren<RaceScreenUpgradeDataHolder>().Upgraded(player.MaxShovelWorkerCost - newWorkerCost).Done(delegate {
                zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("ExitAllPlayerScreens", delegate {
                    def.Resolve();
                });
            });
        });

        return def.Promise();
    }

    /// <summary>
    /// Returns early when the faction is unchanged, so repeated Init calls for the same player keep
    /// the running animation instead of respawning it.
    /// </summary>
    public void ChangeFactionImage(FactionType playerFaction) {
        if(playerFaction == this.currentFactionType) {
            return;
        }

        this.currentFactionType = playerFaction;

        // Every child is despawned, not just the first, before the new animation is added.
        foreach(Transform child in this.FactionImage.transform) {
            TrashMan.despawn(child.gameObject);
        }

        GameObject factionImageObj = TrashMan.spawn(zfMonoBehaviourSingleton<PrefabHolder>._.GetFactionAnimationPrefab(playerFaction));
        // The Animator is enabled only when the quality setting is on; otherwise it stays
        // disabled.
        factionImageObj.GetComponent<Animator>().enabled = zfMonoBehaviourSingleton<QualityManager>.Instance.QualitySetting;
        factionImageObj.transform.SetParent(this.FactionImage.transform);
        factionImageObj.transform.localPosition = new Vector3();
        factionImageObj.transform.localScale = Vector3.one;
        // A zero anchored position and zero size delta place the rect exactly on its anchors, so
        // with stretched anchors it fills FactionImage.
        factionImageObj.GetComponent<RectTransform>().anchoredPosition = new Vector2();
        factionImageObj.GetComponent<RectTransform>().sizeDelta = new Vector2();
    }

    /// <summary>
    /// The three Toggle methods each leave exactly one of the three faction texts active.
    /// </summary>
    public void ToggleInfo() {
        this.factionExplanationText.gameObject.SetActive(true);
        this.factionCastleText.gameObject.SetActive(false);
        this.factionFeatText.gameObject.SetActive(false);
    }

    public void ToggleCastle() {
        this.factionExplanationText.gameObject.SetActive(false);
        this.factionCastleText.gameObject.SetActive(true);
        this.factionFeatText.gameObject.SetActive(false);
    }

    public void ToggleAbility() {
        this.factionExplanationText.gameObject.SetActive(false);
        this.factionCastleText.gameObject.SetActive(false);
        this.factionFeatText.gameObject.SetActive(true);
    }
}
