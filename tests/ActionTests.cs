/*
 * Plays single rule actions through GameLogicController's public requests and checks resources,
 * map and prompts afterwards. Prompts keeps only the newest prompt and its player; SetUp answers
 * prompts in a loop up to the first player's turn, and each test then answers the prompts of its
 * own action in order. The map is built from Rows as field strings of id, neighbours, bridge,
 * colour and position. Build and Set change state directly to reach a position without playing
 * earlier turns, and EndTurn confirms a finished action and checks who moves next. xUnit makes a
 * new instance per test, so each test starts from a fresh game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Controller.FactionCreators;
using garvoVo.Logic.TXM.EmbeddedMaps;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;
using garvoVo.Logic.TXM.Model.Preconditions;
using Xunit;

/// <summary>
/// The player actions of the rules engine, each run through GameLogicController's requests on a
/// game set up through its own requests: two human players, Witches (forest) and Giants
/// (wasteland), on a small map.
/// </summary>
public class ActionTests
{
    /// <summary>
    /// Remembers the last prompt (or end of action) that the engine sent and to whom.
    /// </summary>
    private class Prompts : TXMDummyMessageManager
    {
        /// <summary>
        /// Overwritten by every prompt, so only the newest can be read; a request that sends no
        /// prompt leaves the previous value in place.
        /// </summary>
        public string Last;
        public Guid Player;
        /// <summary>
        /// Kept until the next optional prompt, so a test can tell which optional question was
        /// asked.
        /// </summary>
        public string Optional;

        private void Ask(string what, Guid playerId)
        {
            Last = what;
            Player = playerId;
        }

        public override void InteractionChooseFaction(Guid playerId) => Ask("Faction", playerId);
        public override void InteractionChooseVulcanColor(Guid playerId) => Ask("Color", playerId);
        public override void InteractionRiverwalkerPlaceHouse(Guid playerId) => Ask("River", playerId);
        public override void InteractionPlaceHouseFreely(Guid playerId) => Ask("PlaceHouseFreely", playerId);
        public override void InteractionExchangeScroll(Guid playerId) => Ask("Scroll", playerId);
        /// <summary>
        /// The animation and delay flags are dropped; only who is asked matters here.
        /// </summary>
        public override void InteractionPlayerTurn(Guid playerId, bool noanimation, bool delay) => Ask("Turn", playerId);
        public override void DisplayActionEnded(Guid activeplayerId) => Ask("Ended", activeplayerId);
        public override void InteractionChooseTerraformField(Guid playerId, bool endOfRound) => Ask("TerraformField", playerId);
        /// <summary>
        /// The field, the free shovels and the end-of-round flag are dropped; the tests know the
        /// field from their own earlier reply.
        /// </summary>
        public override void InteractionChooseTerraformColor(Guid playerId, int fieldid, int freeshovels, bool endOfRound) => Ask("TerraformColor", playerId);
        public override void InteractionOptional(Guid playerId, string locaString, int locaValue) { Ask("Optional", playerId); Optional = locaString; }
        public override void InteractionChoseBuildingToUpgrade(Guid playerId, BuildingType fromBuilding, BuildingType toBuilding) => Ask("Upgrade", playerId);
        public override void InteractionChoseMiracle(Guid playerId) => Ask("Miracle", playerId);
        public override void InteractionPlacePriestForCult(Guid playerId) => Ask("PlacePriest", playerId);
        public override void InteractionPlaceBridge(Guid playerId) => Ask("Bridge", playerId);
        public override void InteractionChoseCityBonus(Guid playerId) => Ask("CityBonus", playerId);
    }

    // Rows of the map (odd-r, 7 wide): F forest, L lake, W wasteland, M mountain, D desert,
    // S swamp, P fields, I river. Fields 8 and 22 are joined by a bridge slot over the river.
    private static readonly string[] Rows = { "FLFWWMD", "FFMWSPL", "IIIIIII", "FWDLFSM" };
    /// <summary>
    /// Each row string is read with this width, so every row must have exactly 7 characters.
    /// </summary>
    private const int Width = 7;

    private static MapDescriptor SmallMap()
    {
        Dictionary<char, string> colors = new Dictionary<char, string>() { { 'F', "Forest" }, { 'L', "Lake" }, { 'W', "Wasteland" }, { 'M', "Mountain" }, { 'D', "Desert" }, { 'S', "Swamp" }, { 'P', "Fields" }, { 'I', "River" } };
        List<string> fields = new List<string>();
        // Ids run row by row as y * 7 + x, so field 8 is column 1 of row 1 and field 22 is column
        // 1 of row 3.
        for (int y = 0; y < Rows.Length; y++)
        {
            for (int x = 0; x < Width; x++)
            {
                // Odd-r layout: the rows above and below touch a field at columns x-1 and x in
                // even rows and at x and x+1 in odd rows. Field 8 (column 1, row 1) gets 7, 9, 1,
                // 2, 15 and 16; field 0 keeps only 1 and 7 once off-map cells are filtered.
                int shift = y % 2 == 0 ? -1 : 0;
                (int, int)[] near = { (x - 1, y), (x + 1, y), (x + shift, y - 1), (x + shift + 1, y - 1), (x + shift, y + 1), (x + shift + 1, y + 1) };
                IEnumerable<int> neighbors = near.Where(p => p.Item1 >= 0 && p.Item1 < Width && p.Item2 >= 0 && p.Item2 < Rows.Length).Select(p => p.Item2 * Width + p.Item1);
                int id = y * Width + x;
                // Only 8 and 22 carry a bridge entry, each naming the other; they sit in column 1
                // on either side of the river row.
                string bridge = id == 8 ? "22" : (id == 22 ? "8" : "");
                // One string per field, fields separated by semicolons; field 0 becomes
                // 0;1,7;;Forest;0;0 with its bridge slot empty.
                fields.Add(id + ";" + string.Join(",", neighbors) + ";" + bridge + ";" + colors[Rows[y][x]] + ";" + x + ";" + y);
            }
        }
        // Every faction starts on 20 points, which SetupGivesFactionsHousesAndScrolls reads back
        // as the Witches' score.
        return new MapDescriptor()
        {
            Fields = fields,
            StartScores = Enum.GetValues(typeof(FactionType)).Cast<FactionType>().ToDictionary(f => f, f => 20),
            MapType = MapType.Even
        };
    }

    /// <summary>
    /// The same recorder serves every request of a test, so Last always reflects this game.
    /// </summary>
    private readonly Prompts mm = new Prompts();
    private readonly Game game;
    private readonly Player witches;
    private readonly Player giants;

    /// <summary>
    /// Witches choose first and place houses on 0 and 8, Giants on 3 and 4; both take a scroll.
    /// The game then stands at the Witches' first turn of round 1.
    /// </summary>
    public ActionTests()
    {
        // None is sent should a colour prompt come; fireAndIce stays off.
        game = SetUp(mm, false, new[] { FactionType.Witches, FactionType.Giants }, FieldColor.None, new[] { 0, 8 }, new[] { 3, 4 });
        // Sorted index 0 is the player SetUp's asserts give the first turn, which is the Witches.
        witches = game.Players[game.PlayerGuidsSorted[0]];
        giants = game.Players[game.PlayerGuidsSorted[1]];
    }

    /// <summary>
    /// Two players choose the factions in turn (one that stands for a colour gets standsFor),
    /// place the given houses, take the first free scroll (and miracle 8 when asked), decline what is optional, up to the
    /// first player's first turn of round 1.
    /// </summary>
    private static Game SetUp(Prompts mm, bool fireAndIce, FactionType[] factions, FieldColor standsFor, params int[][] houses)
    {
        List<PlayerIdNamePic> players = new List<PlayerIdNamePic>()
        {
            new PlayerIdNamePic() { Id = Guid.NewGuid(), Name = "A", ImageUrl = "" },
            new PlayerIdNamePic() { Id = Guid.NewGuid(), Name = "B", ImageUrl = "" }
        };
        // Linear selection with seed 5 makes the set-up repeat exactly; fireAndIce is passed
        // through, and the two tests with a faction that stands for a colour set it.
        Game game = GameLogicController.CreateNewGame(GameType.CustomGame, Guid.NewGuid(), 30, players, CustomGameTimeoutMode.FiveSeconds, RankedGameTimeMode.Original, fireAndIce, FactionSelectionMode.Linear, SmallMap(), false, false, 5);
        new GameLogicController().StartGame(game, mm);
        // One faction per Faction prompt in the order the prompts arrive, so factions[0] goes to
        // whoever is asked first.
        Queue<FactionType> choices = new Queue<FactionType>(factions);
        // One queue per player, so each PlaceHouseFreely prompt takes that player's next field
        // whatever order the engine asks in; houses[0] belongs to players[0].
        Dictionary<Guid, Queue<int>> toPlace = new Dictionary<Guid, Queue<int>>() { { players[0].Id, new Queue<int>(houses[0]) }, { players[1].Id, new Queue<int>(houses[1]) } };
        // Answers at most 30 prompts and stops at the first Turn; if the limit is hit first, the
        // asserts below fail instead of the loop going on.
        for (int step = 0; step < 30 && mm.Last != "Turn"; step++)
        {
            switch (mm.Last)
            {
                case "Faction":
                    GameLogicController.RequestCompleteChooseFaction(game, choices.Dequeue(), mm.Player, mm);
                    break;
                case "Color":
                    GameLogicController.RequestCompleteChooseColor(game, standsFor, mm.Player, mm);
                    break;
                case "Ended":
                    // A finished action must be confirmed before the engine sends the next prompt.
                    GameLogicController.RequestEndTurn(game, mm.Player, mm);
                    break;
                case "PlaceHouseFreely":
                    GameLogicController.RequestCompleteChooseInteger(game, toPlace[mm.Player].Dequeue(), mm.Player, mm);
                    break;
                case "Scroll":
                    // The first unowned scroll in list order, the same rule every test uses when a
                    // player passes.
                    GameLogicController.RequestCompleteChooseInteger(game, game.RoundScrolls.First(s => s.CurrentOwner == Guid.Empty).Id, mm.Player, mm);
                    break;
                case "Miracle":
                    // Always miracle 8; IceMaidensStartWithAMiracle expects exactly that one.
                    GameLogicController.RequestCompleteChooseInteger(game, 8, mm.Player, mm);
                    break;
                case "Optional":
                    // Every optional offer is declined, so the set-up adds nothing beyond what was
                    // asked.
                    GameLogicController.RequestCompleteChooseBoolean(game, false, mm.Player, mm);
                    break;
                default:
                    // An unknown prompt fails at once instead of being met again unanswered until
                    // the step limit.
                    throw new Exception("Unexpected prompt " + mm.Last);
            }
        }
        // The loop must have ended on a Turn prompt for players[0], in the action phase.
        Assert.Equal(GamePhases.Action, game.GamePhase);
        Assert.Equal(players[0].Id, mm.Player);
        return game;
    }

    /// <summary>
    /// Ressources is indexed by the enum's int value; R and Set read and write it with no game
    /// logic.
    /// </summary>
    private int R(Player player, RessourceType ressource) => player.Ressources[(int)ressource];

    private void Set(Player player, RessourceType ressource, int value) => player.Ressources[(int)ressource] = value;

    /// <summary>Confirms the end of the action; the other player's turn starts.</summary>
    private void EndTurn(Player next)
    {
        // Fails unless the last prompt was Ended, so it also checks that the action before it
        // finished.
        Assert.Equal("Ended", mm.Last);
        GameLogicController.RequestEndTurn(game, mm.Player, mm);
        // Confirming must hand the turn straight to next, with a Turn prompt.
        Assert.Equal("Turn", mm.Last);
        Assert.Equal(next.Id, mm.Player);
    }

    /// <summary>Places a building of the player on a field, as earlier turns would have.</summary>
    private void Build(Player player, int fieldId, BuildingType building, RessourceType count)
    {
        // Nothing is paid and no trigger or power offer runs.
        MapField field = game.Map.Fields[fieldId];
        // A field not yet owned is only added to the player's list; the count below is the only
        // resource changed.
        if (field.Owner != player.Id)
        {
            field.Owner = player.Id;
            player.OwnedFields.Add(fieldId);
        }
        else
        {
            // Houses counts houses on the board (two after set-up), so replacing one of the
            // player's own houses lowers it by one.
            player.Ressources[(int)RessourceType.Houses]--;
        }
        field.Building = building;
        // count names the resource that tallies the new building, such as Tradehouses for a
        // trading house.
        player.Ressources[(int)count]++;
    }

    /// <summary>
    /// Reads back what the set-up leaves; field 1 is the lake beside the house on 0, hence in
    /// range.
    /// </summary>
    [Fact]
    public void SetupGivesFactionsHousesAndScrolls()
    {
        Assert.Equal(FieldColor.Forest, witches.Homefield);
        // Sorted, so the order of choice does not matter.
        Assert.Equal(new[] { FieldColor.Forest, FieldColor.Wasteland }, game.ReservedColors.OrderBy(c => c));
        Assert.Equal(2, R(witches, RessourceType.Houses));
        Assert.Equal(BuildingType.House, game.Map.Fields[8].Building);
        Assert.Equal(giants.Id, game.Map.Fields[4].Owner);
        Assert.Equal(5, game.RoundScrolls.Count);
        // Any index but -1 shows the set-up scroll prompt was answered.
        Assert.NotEqual(-1, witches.CurrentRoundScrollIndex);
        Assert.Equal(20, witches.Score);
        Assert.Contains(1, witches.OpenFieldsInRange);
    }

    /// <summary>
    /// Field 1 is the lake next to the Witches' house on 0.
    /// </summary>
    [Fact]
    public void TerraformPaysShovelsThenTheOptionalHouse()
    {
        int workers = R(witches, RessourceType.Worker);
        int coins = R(witches, RessourceType.Coin);
        GameLogicController.RequestTerraform(game, witches.Id, mm);
        Assert.Equal("TerraformField", mm.Last);
        GameLogicController.RequestCompleteChooseInteger(game, 1, witches.Id, mm);
        Assert.Equal("TerraformColor", mm.Last);
        GameLogicController.RequestCompleteChooseColor(game, FieldColor.Forest, witches.Id, mm);
        // Lake to forest is one step: 3 workers.
        Assert.Equal(FieldColor.Forest, game.Map.Fields[1].Color);
        Assert.Equal(workers - 3, R(witches, RessourceType.Worker));
        Assert.Equal("Optional", mm.Last);
        Assert.Equal("OptionalPlaceHouse", mm.Optional);
        // Accepting the house costs 1 worker and 2 coins more, so workers end 4 below the start
        // and houses go from 2 to 3.
        GameLogicController.RequestCompleteChooseBoolean(game, true, witches.Id, mm);
        Assert.Equal(BuildingType.House, game.Map.Fields[1].Building);
        Assert.Equal(workers - 4, R(witches, RessourceType.Worker));
        Assert.Equal(coins - 2, R(witches, RessourceType.Coin));
        Assert.Equal(3, R(witches, RessourceType.Houses));
        // Terraform plus the optional house is one action; the turn passes to the Giants.
        EndTurn(giants);
    }

    /// <summary>
    /// Field 9 is a mountain bordering the Witches' house on 8 and the Giants' house on 3; field 4
    /// is not a neighbour, so the Giants get one power, not two.
    /// </summary>
    [Fact]
    public void BuildingNextToAnOpponentOffersItPowerAndTradehouseCostsMoreAlone()
    {
        int giantsBowl1 = R(giants, RessourceType.ManaPool1);
        GameLogicController.RequestTerraform(game, witches.Id, mm);
        GameLogicController.RequestCompleteChooseInteger(game, 9, witches.Id, mm);
        GameLogicController.RequestCompleteChooseColor(game, FieldColor.Forest, witches.Id, mm);
        // Accepts the optional house on 9.
        GameLogicController.RequestCompleteChooseBoolean(game, true, witches.Id, mm);
        Assert.Equal(witches.Id, game.Map.Fields[9].Owner);
        // The Giants' house on 3 is next to 9: one power, taken without asking.
        Assert.Equal(giantsBowl1 - 1, R(giants, RessourceType.ManaPool1));
        EndTurn(giants);
        // The Giants pass so the Witches get the turns for both upgrades below.
        GameLogicController.RequestPass(game, giants.Id, mm);
        GameLogicController.RequestCompleteChooseInteger(game, game.RoundScrolls.First(s => s.CurrentOwner == Guid.Empty).Id, giants.Id, mm);
        EndTurn(witches);

        // The house on 9 has a foreign neighbour: 2 workers and 3 coins.
        Set(witches, RessourceType.Coin, 20);
        Set(witches, RessourceType.Worker, 10);
        GameLogicController.RequestUpgradeBuilding(game, witches.Id, BuildingType.Tradehouse, mm);
        Assert.Equal("Upgrade", mm.Last);
        GameLogicController.RequestCompleteChooseInteger(game, 9, witches.Id, mm);
        Assert.Equal(BuildingType.Tradehouse, game.Map.Fields[9].Building);
        // 20 - 3 = 17 coins and 10 - 2 = 8 workers.
        Assert.Equal(17, R(witches, RessourceType.Coin));
        Assert.Equal(8, R(witches, RessourceType.Worker));
        Assert.Equal(1, R(witches, RessourceType.Tradehouses));
        // Houses on 0, 8 and 9 made 3; one became a trading house, leaving 2.
        Assert.Equal(2, R(witches, RessourceType.Houses));
        // With the Giants passed, ending the action gives the turn back to the Witches; EndTurn is
        // not used because it expects the other player to move.
        GameLogicController.RequestEndTurn(game, witches.Id, mm);

        // The house on 8 has none: 3 coins more.
        GameLogicController.RequestUpgradeBuilding(game, witches.Id, BuildingType.Tradehouse, mm);
        GameLogicController.RequestCompleteChooseInteger(game, 8, witches.Id, mm);
        // 17 - 6 = 11: the lone trading house costs 6 coins against 3 beside a neighbour.
        Assert.Equal(11, R(witches, RessourceType.Coin));
    }

    [Fact]
    public void TempleLetsThePlayerClaimAMiracle()
    {
        // The house on 8 becomes a trading house directly, leaving one house, so the temple
        // upgrade below starts from it.
        Build(witches, 8, BuildingType.Tradehouse, RessourceType.Tradehouses);
        int earth = R(witches, RessourceType.CultEarth);
        GameLogicController.RequestUpgradeBuilding(game, witches.Id, BuildingType.Temple, mm);
        GameLogicController.RequestCompleteChooseInteger(game, 8, witches.Id, mm);
        // A temple prompts for a miracle before the action ends.
        Assert.Equal("Miracle", mm.Last);
        GameLogicController.RequestCompleteChooseInteger(game, 11, witches.Id, mm);
        Assert.Equal(1, R(witches, RessourceType.Temples));
        Assert.Equal(0, R(witches, RessourceType.Tradehouses));
        Assert.Contains(11, witches.ClaimedMiracles);
        Assert.Equal(2, game.AllMiracles[11].UsageAmount);
        // The miracle also gives one step on the earth track.
        Assert.Equal(earth + 1, R(witches, RessourceType.CultEarth));
        // Miracle 11 scores 2 for each house from now on.
        Assert.Single(witches.ActionTypeTriggers[ActionType.PlaceHouse], a => !a.RoundAction);
        EndTurn(giants);
        // A miracle is available while one not yet claimed has copies left.
        Assert.True(PreconditionController.EvaluatePrecondition(new AvailableMiraclePrecondition(), game, witches, true));
        // Zero copies everywhere: nothing is available, though the Witches have claimed only one
        // miracle.
        foreach (Miracle miracle in game.AllMiracles.Values)
            miracle.UsageAmount = 0;
        Assert.False(PreconditionController.EvaluatePrecondition(new AvailableMiraclePrecondition(), game, witches, true));
    }

    [Fact]
    public void PriestsGoToTheCultTracks()
    {
        // One priest in hand and six in supply, so the counts after the placement are known.
        Set(witches, RessourceType.Priest, 1);
        Set(witches, RessourceType.PriestsLeft, 6);
        int bowl1 = R(witches, RessourceType.ManaPool1);
        GameLogicController.RequestPlacePriest(game, witches.Id, mm);
        Assert.Equal("PlacePriest", mm.Last);
        GameLogicController.RequestCompleteChooseRessource(game, RessourceType.CultFire, witches.Id, mm);
        // The first fire slot gives 3 steps, and step 3 gives 1 power.
        Assert.Equal(3, R(witches, RessourceType.CultFire));
        // The first fire slot is now the Witches'.
        Assert.Equal(witches.Id, game.FirePriestSlots[0].Owner);
        Assert.Equal(0, R(witches, RessourceType.Priest));
        // The placed priest stays on the track, so the supply is unchanged.
        Assert.Equal(6, R(witches, RessourceType.PriestsLeft));
        // One power leaves bowl 1 for the step-3 reward.
        Assert.Equal(bowl1 - 1, R(witches, RessourceType.ManaPool1));
        EndTurn(giants);

        // Spending a priest gives one step, and the priest returns to the supply.
        Set(giants, RessourceType.Priest, 1);
        // Same counts for the Giants, so the return of the spent priest shows as 7.
        Set(giants, RessourceType.PriestsLeft, 6);
        int air = R(giants, RessourceType.CultAir);
        GameLogicController.RequestSpendPriest(game, giants.Id, mm);
        GameLogicController.RequestCompleteChooseRessource(game, RessourceType.CultAir, giants.Id, mm);
        Assert.Equal(air + 1, R(giants, RessourceType.CultAir));
        // The spent priest is back in supply, 6 + 1 = 7, unlike the placed one above.
        Assert.Equal(7, R(giants, RessourceType.PriestsLeft));
    }

    [Fact]
    public void PowerActionsAreTakenOncePerRound()
    {
        // Exactly 4 power in bowl 3 pays action 3, leaving none.
        Set(witches, RessourceType.ManaPool3, 4);
        int coins = R(witches, RessourceType.Coin);
        int bowl1 = R(witches, RessourceType.ManaPool1);
        GameLogicController.RequestPowerAction(game, witches.Id, 3, mm);
        // Action 3 gives 7 coins; the 4 spent power return to bowl 1.
        Assert.Equal(coins + 7, R(witches, RessourceType.Coin));
        Assert.Equal(0, R(witches, RessourceType.ManaPool3));
        Assert.Equal(bowl1 + 4, R(witches, RessourceType.ManaPool1));
        Assert.True(game.PowerActions[3].Exhausted);
        EndTurn(giants);
        Set(giants, RessourceType.ManaPool3, 4);
        // Action 3 is exhausted for the round, so the Giants are refused though they can pay.
        Assert.ThrowsAny<Exception>(() => GameLogicController.RequestPowerAction(game, giants.Id, 3, mm));
        // The refusal takes nothing from the Giants.
        Assert.Equal(4, R(giants, RessourceType.ManaPool3));
        // Yetis pay one power less.
        giants.SpecialAbilities.Add(SpecialAbility.DiscountedSpecialActions);
        // Bowl 3 holds 3 and bowl 2 is empty, so nothing can make up a shortfall; the request must
        // succeed on these 3 alone.
        Set(giants, RessourceType.ManaPool3, 3);
        Set(giants, RessourceType.ManaPool2, 0);
        int workers = R(giants, RessourceType.Worker);
        GameLogicController.RequestPowerAction(game, giants.Id, 2, mm);
        Assert.Equal(0, R(giants, RessourceType.ManaPool3));
        // Action 2 gives 2 workers.
        Assert.Equal(workers + 2, R(giants, RessourceType.Worker));
    }

    [Fact]
    public void BridgePowerActionJoinsFieldsOverTheRiver()
    {
        // 3 power in bowl 3 pays action 0 and is all spent.
        Set(witches, RessourceType.ManaPool3, 3);
        GameLogicController.RequestPowerAction(game, witches.Id, 0, mm);
        Assert.Equal("Bridge", mm.Last);
        // Both ends of the bridge come in one reply; 8 and 22 are the only pair SmallMap gives a
        // bridge slot.
        GameLogicController.RequestCompleteChooseInteger2(game, 8, 22, witches.Id, mm);
        // Locked is kept per neighbour, so the river link must be opened from both sides.
        Assert.False(game.Map.Fields[8].Locked[22]);
        Assert.False(game.Map.Fields[22].Locked[8]);
        Assert.Equal(2, R(witches, RessourceType.Bridge));
        Assert.Equal(0, R(witches, RessourceType.ManaPool3));
        // Field 22, across the river, is now in range.
        Assert.Contains(22, witches.OpenFieldsInRange);
    }

    [Fact]
    public void ExchangeIsFreeAndKeepsTheTurn()
    {
        int workers = R(witches, RessourceType.Worker);
        int coins = R(witches, RessourceType.Coin);
        // Exchange 5 turns 1 worker into 1 coin.
        GameLogicController.RequestExchangeAction(game, witches.Id, 5, mm);
        Assert.Equal(workers - 1, R(witches, RessourceType.Worker));
        Assert.Equal(coins + 1, R(witches, RessourceType.Coin));
        // No Ended prompt: the player keeps the turn and is prompted again.
        Assert.Equal("Turn", mm.Last);
        Assert.Equal(witches.Id, game.CurrentPlayer);
        // The Alchemists' rows refuse everyone else.
        Assert.ThrowsAny<Exception>(() => GameLogicController.RequestExchangeAction(game, witches.Id, 6, mm));
    }

    [Fact]
    public void ShipAndShovelUpgradesCostAndScore()
    {
        // Two priests and 10 coins cover the ship upgrade; coins go from 10 to 6.
        Set(witches, RessourceType.Priest, 2);
        Set(witches, RessourceType.PriestsLeft, 5);
        Set(witches, RessourceType.Coin, 10);
        int score = witches.Score;
        GameLogicController.RequestUpgradeShip(game, witches.Id, mm);
        Assert.Equal(1, witches.CurrentBoat);
        Assert.Equal(6, R(witches, RessourceType.Coin));
        // The ship step scores 2.
        Assert.Equal(score + 2, witches.Score);
        // Shipping 1 reaches over the river.
        Assert.Contains(22, witches.OpenFieldsInRange);
        // The Giants pass next so the Witches take the following turn as well.
        EndTurn(giants);
        GameLogicController.RequestPass(game, giants.Id, mm);
        GameLogicController.RequestCompleteChooseInteger(game, game.RoundScrolls.First(s => s.CurrentOwner == Guid.Empty).Id, giants.Id, mm);
        EndTurn(witches);
        // 2 workers, plus the 6 coins left from the ship upgrade.
        Set(witches, RessourceType.Worker, 2);
        GameLogicController.RequestUpgradeShovel(game, witches.Id, mm);
        // Shovels drop from 3 workers, as in the lake-to-forest terraform, to 2.
        Assert.Equal(2, witches.ShovelWorkerCost);
        Assert.Equal(0, R(witches, RessourceType.Worker));
        Assert.Equal(1, R(witches, RessourceType.Coin));
        // The shovel upgrade took 2 workers and 5 coins (6 to 1) and scored 6, for +8 together
        // with the ship.
        Assert.Equal(score + 8, witches.Score);
    }

    [Fact]
    public void PreconditionsRefuseAndChangeNothing()
    {
        // No power to stand in for what is missing.
        Set(witches, RessourceType.ManaPool1, 12);
        // With bowls 2 and 3 empty, no power can be moved up to pay for anything.
        Set(witches, RessourceType.ManaPool2, 0);
        Set(witches, RessourceType.ManaPool3, 0);
        // Snapshot after the power change; every refused request below must leave the array equal
        // to it.
        int[] before = (int[])witches.Ressources.Clone();
        // No trading house to build a castle on; no priest to place; no shipping for 0 coins.
        Assert.ThrowsAny<Exception>(() => GameLogicController.RequestUpgradeBuilding(game, witches.Id, BuildingType.Castle, mm));
        Assert.ThrowsAny<Exception>(() => GameLogicController.RequestPlacePriest(game, witches.Id, mm));
        Set(witches, RessourceType.Coin, 0);
        // The snapshot follows the test's own coin change, so only the requests are checked.
        before[(int)RessourceType.Coin] = 0;
        Assert.ThrowsAny<Exception>(() => GameLogicController.RequestUpgradeShip(game, witches.Id, mm));
        // Compared element by element, so any resource a refusal touched would show.
        Assert.Equal(before, witches.Ressources);
        // No turn change and no half-finished action awaiting a reply.
        Assert.Equal(witches.Id, game.CurrentPlayer);
        Assert.Null(game.RoundDescription.ActionToComplete);
    }

    [Fact]
    public void PassingExchangesTheScroll()
    {
        // The scroll taken in set-up; passing gives it back.
        int old = witches.CurrentRoundScrollIndex;
        RoundScroll free = game.RoundScrolls.First(s => s.CurrentOwner == Guid.Empty);
        GameLogicController.RequestPass(game, witches.Id, mm);
        Assert.Equal("Scroll", mm.Last);
        GameLogicController.RequestCompleteChooseInteger(game, free.Id, witches.Id, mm);
        Assert.True(witches.HasPassed);
        // The Witches head the pass order.
        Assert.Equal(new[] { witches.Id }, game.PassOrder);
        Assert.Equal(free.Id, witches.CurrentRoundScrollIndex);
        Assert.Equal(witches.Id, free.CurrentOwner);
        // The old scroll is unowned again.
        Assert.Equal(Guid.Empty, game.RoundScrolls[old].CurrentOwner);
        // One scroll action is added for each action of the new scroll.
        Assert.Equal(free.Actions.Count, witches.AdditionalActions.Count(a => a.Marker == MarkerType.ScrollAction));
        EndTurn(giants);
    }

    [Fact]
    public void FourBuildingsOfPowerSevenFormACityWithItsBonus()
    {
        // Castle on 0, trading house on 7, house on 8; a house on 2 makes 3 + 2 + 1 + 1.
        Build(witches, 0, BuildingType.Castle, RessourceType.Castles);
        // With the castle on 0, the trading house on 7 and the house on 8, the fields 0, 7, 8 and
        // 2 form one connected group.
        Build(witches, 7, BuildingType.Tradehouse, RessourceType.Tradehouses);
        // Round-scoped triggers are removed, so the new house earns only the city bonus and the
        // Witches' city points, and score + 12 holds.
        foreach (List<TXMActionBase> triggers in witches.ActionTypeTriggers.Values)
            triggers.RemoveAll(a => a.RoundAction);
        int score = witches.Score;
        int workers = R(witches, RessourceType.Worker);
        GameLogicController.RequestTerraform(game, witches.Id, mm);
        // Field 2 is forest already: no shovel is paid, workers fall only by the house's 1, and no
        // optional-house prompt comes before the city bonus.
        GameLogicController.RequestCompleteChooseInteger(game, 2, witches.Id, mm);
        GameLogicController.RequestCompleteChooseColor(game, FieldColor.Forest, witches.Id, mm);
        Assert.Equal("CityBonus", mm.Last);
        GameLogicController.RequestCompleteChooseInteger(game, 1, witches.Id, mm);
        // Bonus 1: 7 score, 2 workers and a key; the Witches add 5 for every city.
        Assert.Equal(score + 12, witches.Score);
        // The house's 1 worker out, the bonus's 2 in.
        Assert.Equal(workers - 1 + 2, R(witches, RessourceType.Worker));
        Assert.Equal(1, R(witches, RessourceType.Key));
        // One copy of bonus 1 remains after this claim.
        Assert.Equal(1, game.AllCityBoni[1].BonusLeft);
        Assert.Equal(1, witches.Stats.CitiesBuilt);
        Assert.True(game.Map.Fields[2].CityIndex > 0);
        // The new house and the castle on 0 share one city index, linked through 7 and 8.
        Assert.Equal(game.Map.Fields[2].CityIndex, game.Map.Fields[0].CityIndex);
    }

    [Fact]
    public void GiantsCastleGivesTwoFreeShovelsEachRound()
    {
        GameLogicController.RequestPass(game, witches.Id, mm);
        // The Witches pass so the Giants act twice in a row.
        GameLogicController.RequestCompleteChooseInteger(game, game.RoundScrolls.First(s => s.CurrentOwner == Guid.Empty).Id, witches.Id, mm);
        EndTurn(giants);
        // A trading house on 3 to build the castle on; the castle takes all 4 workers, as the zero
        // after the free terraform shows.
        Build(giants, 3, BuildingType.Tradehouse, RessourceType.Tradehouses);
        Set(giants, RessourceType.Worker, 4);
        Set(giants, RessourceType.Coin, 6);
        GameLogicController.RequestUpgradeBuilding(game, giants.Id, BuildingType.Castle, mm);
        GameLogicController.RequestCompleteChooseInteger(game, 3, giants.Id, mm);
        Assert.Equal(BuildingType.Castle, game.Map.Fields[3].Building);
        TXMActionBase castleAction = giants.AdditionalActions[0];
        Assert.Equal(MarkerType.FactionAction, castleAction.Marker);
        // Ending the castle action leaves the turn with the Giants, since the Witches have passed.
        GameLogicController.RequestEndTurn(game, giants.Id, mm);

        // Mountain to wasteland with the two free shovels: no workers.
        Assert.Equal(new[] { castleAction }, giants.FactionActions);
        // Faction action 0 is the castle's, the only one the Giants hold.
        GameLogicController.RequestFactionAction(game, giants.Id, 0, mm);
        Assert.Equal("TerraformField", mm.Last);
        // Field 5 is a mountain beside the house on 4; no colour is asked and it becomes
        // wasteland.
        GameLogicController.RequestCompleteChooseInteger(game, 5, giants.Id, mm);
        Assert.Equal(FieldColor.Wasteland, game.Map.Fields[5].Color);
        Assert.Equal(0, R(giants, RessourceType.Worker));
        // The castle action is spent until it is refreshed.
        Assert.True(castleAction.Exhausted);
    }

    [Fact]
    public void GiantsWithoutWorkersForTwoShovelsMayNotTerraform()
    {
        GameLogicController.RequestPass(game, witches.Id, mm);
        GameLogicController.RequestCompleteChooseInteger(game, game.RoundScrolls.First(s => s.CurrentOwner == Guid.Empty).Id, witches.Id, mm);
        EndTurn(giants);
        // A house would be affordable on the wasteland field 10 beside them, but Giants always dig.
        Set(giants, RessourceType.Worker, 2);
        // Bowls 2 and 3 are emptied so no power can stand in for the missing workers.
        Set(giants, RessourceType.ManaPool2, 0);
        Set(giants, RessourceType.ManaPool3, 0);
        // Two workers do not pay for two shovels, so the request is refused.
        Assert.ThrowsAny<Exception>(() => GameLogicController.RequestTerraform(game, giants.Id, mm));
        // The refusal leaves the turn unused and still open.
        Assert.False(game.TurnActionTaken);
        Assert.Equal("Turn", mm.Last);
    }

    [Fact]
    public void RiverwalkersBuildByTheRiverEveryTurn()
    {
        Prompts p = new Prompts();
        // A fire-and-ice game; the Riverwalkers stand for swamp and get one house, on swamp field
        // 11.
        Game g = SetUp(p, true, new[] { FactionType.Witches, FactionType.Riverwalkers }, FieldColor.Swamp, new[] { 0, 8 }, new[] { 11 });
        Player first = g.Players[g.PlayerGuidsSorted[0]];
        Player river = g.Players[g.PlayerGuidsSorted[1]];
        // The Witches pass and confirm, so the Riverwalkers take the following turns.
        GameLogicController.RequestPass(g, first.Id, p);
        GameLogicController.RequestCompleteChooseInteger(g, g.RoundScrolls.First(s => s.CurrentOwner == Guid.Empty).Id, first.Id, p);
        GameLogicController.RequestEndTurn(g, first.Id, p);
        // As priests spent on colours would have allowed.
        river.SpecialAbilities.Add(SpecialAbility.CanBuildOnFields);
        river.SpecialAbilities.Add(SpecialAbility.CanBuildOnDesert);
        // Field 12 is fields and 23 is desert, the two colours just allowed.
        foreach (int field in new[] { 12, 23 })
        {
            Assert.Equal("Turn", p.Last);
            // Faction action 0 asks for a field by the river each turn.
            GameLogicController.RequestFactionAction(g, river.Id, 0, p);
            Assert.Equal("River", p.Last);
            GameLogicController.RequestCompleteChooseInteger(g, field, river.Id, p);
            Assert.Equal(river.Id, g.Map.Fields[field].Owner);
            GameLogicController.RequestEndTurn(g, river.Id, p);
        }
        // The one set-up house plus two placed gives 3.
        Assert.Equal(3, R(river, RessourceType.Houses));
    }

    [Fact]
    public void IceMaidensStartWithAMiracle()
    {
        Prompts p = new Prompts();
        // The Ice Maidens place on swamp fields 11 and 26 and answer the miracle prompt with 8
        // during SetUp.
        Game g = SetUp(p, true, new[] { FactionType.Witches, FactionType.IceMaidens }, FieldColor.Swamp, new[] { 0, 8 }, new[] { 11, 26 });
        Player first = g.Players[g.PlayerGuidsSorted[0]];
        Player ice = g.Players[g.PlayerGuidsSorted[1]];
        Assert.Empty(first.ClaimedMiracles);
        // Only the Ice Maidens got a miracle during set-up, the 8 that SetUp always answers.
        Assert.Equal(new[] { 8 }, ice.ClaimedMiracles);
        Assert.Equal(1, R(ice, RessourceType.CultFire));
        // Miracle 8's three coins are already in the income of round 1.
        int scrollCoins = g.RoundScrolls[ice.CurrentRoundScrollIndex].IncomeActions.Sum(a => a.RessourceDict.TryGetValue(RessourceType.Coin, out int c) ? c : 0);
        // With a scroll whose coin income is 2, the expected total is 15 + 3 + 2 = 20.
        Assert.Equal(15 + 3 + scrollCoins, R(ice, RessourceType.Coin));
    }
}
