/*
 * Plays whole games with no user interface. AIMessageManager holds the engine's queued commands,
 * Drain runs them one at a time, and Seats routes each prompt to the AI object made for that
 * player. NewGame builds the game and this wiring, and PlayWholeGame adds the start, the drain and
 * the end-state checks. GameAtFirstTurn leaves one seat human so play halts at that seat's first
 * turn; the tests on terraform colours, request mapping and the timed search inspect that state.
 * Two tests drive NeuralNet directly, without a game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.TXM.AI;
using garvoVo.Logic.TXM.AI.Neural_Network;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.EmbeddedMaps;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Controllers;
using garvoVo.Logic.TXM.Model.Map;
using Xunit;

/// <summary>
/// The AI players: whole games between them through the AI's message manager, an AI taking over a
/// human's seat, and the neural net.
/// </summary>
[Collection("Scene")]
public class AITests
{
	/// <summary>
	/// Hands each prompt to the AI of the seat it is for. A player who is not an AI keeps the turn
	/// it is offered, the way a human would.
	/// </summary>
	private class Seats : ItxmAI
	{
		/// <summary>
		/// Keyed by player id; a prompt for a player with no entry throws KeyNotFoundException, so
		/// every seat must be filled before the game starts.
		/// </summary>
		public Dictionary<Guid, ItxmAI> Of = new Dictionary<Guid, ItxmAI>();
		/// <summary>
		/// Guid.Empty until a non-AI player is offered a turn; after that it holds the last such
		/// player.
		/// </summary>
		public Guid TurnKept = Guid.Empty;

		public void ChooseVulcanColor(Game g, Player p, ITXMMessageManager m) => Of[p.Id].ChooseVulcanColor(g, p, m);
		public void PlaceHouseFreely(Game g, Player p, ITXMMessageManager m) => Of[p.Id].PlaceHouseFreely(g, p, m);
		public void ExchangeScroll(Game g, Player p, ITXMMessageManager m) => Of[p.Id].ExchangeScroll(g, p, m);
		public void ChoseMiracle(Game g, Player p, ITXMMessageManager m) => Of[p.Id].ChoseMiracle(g, p, m);
		public void ChoseBuildingToUpgrade(BuildingType f, BuildingType t, Game g, Player p, ITXMMessageManager m) => Of[p.Id].ChoseBuildingToUpgrade(f, t, g, p, m);
		public void Optional(string s, int v, Game g, Player p, ITXMMessageManager m) => Of[p.Id].Optional(s, v, g, p, m);
		public void PlacePriestForCult(Game g, Player p, ITXMMessageManager m) => Of[p.Id].PlacePriestForCult(g, p, m);
		public void SpendPriestForCult(Game g, Player p, ITXMMessageManager m) => Of[p.Id].SpendPriestForCult(g, p, m);
		public void PlaceBridge(Game g, Player p, ITXMMessageManager m) => Of[p.Id].PlaceBridge(g, p, m);
		public void ChooseTerraformField(Game g, Player p, ITXMMessageManager m, bool e) => Of[p.Id].ChooseTerraformField(g, p, m, e);
		public void ChooseTerraformColor(Game g, Player p, ITXMMessageManager m, int f, int s, bool e) => Of[p.Id].ChooseTerraformColor(g, p, m, f, s, e);
		public void EarnChosenCult(Game g, Player p, ITXMMessageManager m, int a) => Of[p.Id].EarnChosenCult(g, p, m, a);
		public void ChooseNewPlacementSpecialAbility(Game g, Player p, ITXMMessageManager m) => Of[p.Id].ChooseNewPlacementSpecialAbility(g, p, m);
		public void ChooseNewHomeColor(Game g, Player p, ITXMMessageManager m) => Of[p.Id].ChooseNewHomeColor(g, p, m);
		public void ChoseCityBonus(Game g, Player p, ITXMMessageManager m) => Of[p.Id].ChoseCityBonus(g, p, m);
		public void ChooseFaction(Game g, Player p, ITXMMessageManager m) => Of[p.Id].ChooseFaction(g, p, m);
		public void Teleport(Game g, Player p, ITXMMessageManager m) => Of[p.Id].Teleport(g, p, m);
		/// <summary>
		/// Does nothing and forwards to no seat, so no AI is told the game ended; the tests check
		/// the end on the Game itself.
		/// </summary>
		public void GameEnded() { }
		public void MermaidCityConnection(Game g, Player p, ITXMMessageManager m) => Of[p.Id].MermaidCityConnection(g, p, m);
		public void PayChosenCult(Game g, Player p, ITXMMessageManager m) => Of[p.Id].PayChosenCult(g, p, m);
		public void RiverwalkerPlaceHouse(Game g, Player p, ITXMMessageManager m) => Of[p.Id].RiverwalkerPlaceHouse(g, p, m);

		/// <summary>
		/// IsAI is read at each prompt, so flipping it on a player changes where the turn goes
		/// without rebuilding Seats.
		/// </summary>
		public void PlayerTurn(Game g, Player p, ITXMMessageManager m)
		{
			if (p.IsAI)
				Of[p.Id].PlayerTurn(g, p, m);
			else
				TurnKept = p.Id;
		}
	}

	/// <summary>
	/// A new game on Map1 whose players are all AIs made by newAi, wired to mm.
	/// </summary>
	private static Game NewGame(int players, int seed, bool fireAndIce, AIMessageManager mm, Func<Game, ItxmAI> newAi)
	{
		// Map1 is read from the assembly that holds Game; the reader is given a JSON deserializer
		// for the per-faction start-score table.
		MapDescriptor map = MapReader.ReadMap(typeof(Game).Assembly, s => JsonSerializer.Deserialize<Dictionary<FactionType, int>>(s), "Map1");
		// Ids are new on every call, so comparisons between two games go by seat order, not by id.
		List<PlayerIdNamePic> sorted = Enumerable.Range(1, players).Select(i => new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "Player " + i, ImageUrl = "" }).ToList();
		// Random faction selection driven by seed, so the same seed gives the same set-up; the
		// determinism test depends on this.
		Game game = GameLogicController.CreateNewGame(GameType.CustomGame, Guid.NewGuid(), 30, sorted, CustomGameTimeoutMode.FiveSeconds, RankedGameTimeMode.Original, fireAndIce, FactionSelectionMode.Random, map, false, false, seed);
		Seats seats = new Seats();
		// Every seat starts as an AI with its own object in Seats; callers wanting a human flip
		// IsAI back after NewGame and before StartGame.
		foreach (Guid id in game.PlayerGuidsSorted)
		{
			game.Players[id].IsAI = true;
			seats.Of[id] = newAi(game);
		}
		// Both are set before the caller starts the game, so the first queued command already
		// finds its seats and game.
		mm.Ai = seats;
		mm.Game = game;
		return game;
	}

	private static void Drain(AIMessageManager mm)
	{
		// At most 100000 commands, so a game that keeps queuing work fails the assertion below
		// instead of hanging the run.
		for (int i = 0; i < 100000 && mm.QueuedCommands.Count > 0; i++)
			mm.RunNextQueuedCommand();
		// An empty queue means the game has ended or waits on a seat that never answers, as a
		// human seat does in Seats.
		Assert.Empty(mm.QueuedCommands);
	}

	private static void AssertEnded(Game game)
	{
		Assert.True(game.MetaGameInfos.GameEnded);
		Assert.Equal(GamePhases.End, game.GamePhase);
		// RoundIndex must be the last round, so a game that stopped early in any round fails here.
		Assert.Equal(game.Rounds.Count - 1, game.RoundIndex);
		Assert.All(game.Players.Values, p => Assert.True(p.HasPassed && p.OwnedFields.Count > 0));
	}

	private static Game PlayWholeGame(int players, int seed, bool fireAndIce, Func<Game, ItxmAI> newAi)
	{
		AIMessageManager mm = new AIMessageManager();
		Game game = NewGame(players, seed, fireAndIce, mm, newAi);
		new GameLogicController().StartGame(game, mm);
		Drain(mm);
		AssertEnded(game);
		return game;
	}

	/// <summary>
	/// Two runs with seed 5 and fresh TXMTestAI objects must give the same scores seat by seat; the
	/// ids differ between runs, hence the comparison by sorted position.
	/// </summary>
	[Fact]
	public void TestAIsPlayTheSameGameEveryTime()
	{
		Game first = PlayWholeGame(3, 5, false, game => new TXMTestAI());
		Game second = PlayWholeGame(3, 5, false, game => new TXMTestAI());
		Assert.Equal(first.PlayerGuidsSorted.Select(id => first.Players[id].Score), second.PlayerGuidsSorted.Select(id => second.Players[id].Score));
	}

	[Fact]
	public void AITakeOverPlaysOnForAHuman()
	{
		AIMessageManager mm = new AIMessageManager();
		Game game = NewGame(3, 9, false, mm, g => new TXMRandomAI(g));
		Guid human = game.PlayerGuidsSorted[0];
		// Set after NewGame, so Seats records this player's turn in TurnKept; the TXMRandomAI made
		// for the seat stays in Seats.Of for later.
		game.Players[human].IsAI = false;
		new GameLogicController().StartGame(game, mm);
		Drain(mm);
		// The human was offered the first turn of the game and has not answered.
		Assert.Equal(human, ((Seats)mm.Ai).TurnKept);
		// The drain stopped in round 0's action phase, waiting on the human.
		Assert.Equal(GamePhases.Action, game.GamePhase);
		Assert.Equal(0, game.RoundIndex);

		// The game reaches its end only through the drain that follows, so the takeover's work
		// runs from the manager's queue; with IsAI now true, Seats forwards this player's prompts
		// to the TXMRandomAI made for the seat in NewGame.
		GameLogicController.AITakeOver(game, human, mm);
		Drain(mm);
		Assert.True(game.Players[human].IsAI);
		AssertEnded(game);
	}

	/// <summary>
	/// A game of three random AIs whose first player keeps the first turn of the game.
	/// </summary>
	private static Game GameAtFirstTurn(AIMessageManager mm)
	{
		// Same seed 9 and player count as the takeover test, so the game halts at the same first
		// turn of the human seat.
		Game game = NewGame(3, 9, false, mm, g => new TXMRandomAI(g));
		game.Players[game.PlayerGuidsSorted[0]].IsAI = false;
		new GameLogicController().StartGame(game, mm);
		Drain(mm);
		return game;
	}

	[Fact]
	public void TerraformColoursAreThoseThePlayerCanPayFor()
	{
		Game game = GameAtFirstTurn(new AIMessageManager());
		Player player = game.Players[game.CurrentPlayer];
		// The first unowned field in range whose colour is not the player's home colour, so
		// building there needs terraforming.
		MapField field = player.OpenFieldsInRange.Select(id => game.Map.Fields[id]).First(f => f.Owner == Guid.Empty && f.Color != player.Homefield);
		// With no workers, priests or power in bowls 2 and 3, the player has nothing to pay a
		// shovel with.
		foreach (RessourceType paysWith in new[] { RessourceType.Worker, RessourceType.Priest, RessourceType.ManaPool2, RessourceType.ManaPool3 })
			player.Ressources[(int)paysWith] = 0;
		// Every colour with value 0 to 6 except the field's own; the last assertion expects
		// exactly these, in this order, once the player can pay for all.
		List<FieldColor> others = Enumerable.Range(0, 7).Select(c => (FieldColor)c).Where(c => c != field.Color).ToList();

		// No free shovels and nothing to pay with: no colour is offered.
		Assert.Empty(BaseAiLogic.AllChooseTerraformColorActions(game, player, field.Id, 0, false));
		// At the end of a round only the free shovels may be used.
		Assert.Equal(others.Where(c => MapController.GetTerraformSteps(c, field.Color, game) == 1), BaseAiLogic.AllChooseTerraformColorActions(game, player, field.Id, 1, true));
		// 100 workers and 10 priests make every other colour affordable.
		player.Ressources[(int)RessourceType.Worker] = 100;
		player.Ressources[(int)RessourceType.Priest] = 10;
		Assert.Equal(others, BaseAiLogic.AllChooseTerraformColorActions(game, player, field.Id, 0, false));
	}

	/// <summary>
	/// Records which request a main action is sent as.
	/// </summary>
	private class Requests : TXMDummyMessageManager
	{
		/// <summary>
		/// One entry per request in call order; the test compares the whole list at once.
		/// </summary>
		public List<string> Sent = new List<string>();
		public override void RequestPass(Guid playerId) => Sent.Add("Pass");
		public override void RequestTerraform(Guid playerId) => Sent.Add("Terraform");
		public override void RequestPowerAction(Guid playerId, int actionIndex) => Sent.Add("Power" + actionIndex);
		/// <summary>
		/// The priority flag is not recorded; only the kind and index of the request matter.
		/// </summary>
		public override void RequestExchangeAction(Guid playerId, int actionIndex, bool priority) => Sent.Add("Exchange" + actionIndex);
		public override void RequestSpecialAction(Guid playerId, int actionIndex, bool priority) => Sent.Add("Special" + actionIndex);
	}

	[Fact]
	public void AnActionOfACopiedGameIsRequestedByItsData()
	{
		Game game = GameAtFirstTurn(new AIMessageManager());
		Player player = game.Players[game.CurrentPlayer];
		// An initialised empty game filled by ValueCopy; its actions are the ones offered below,
		// while the requests are made for the original game and player.
		Game copy = new Game();
		copy.Initialize();
		game.ValueCopy(copy);
		Requests requests = new Requests();
		// Exchange action 0 and the faction actions are left out; the expected list below skips
		// the same ones, so each remaining action maps to one request.
		List<TXMActionBase> actions = copy.PowerActions.Concat(copy.ExchangeActions.Skip(1)).Concat(copy.Players[player.Id].AdditionalActions.Where(a => a.Marker != MarkerType.FactionAction)).ToList();
		actions.Add(new PassAction());
		actions.Add(new TerraformAction());
		// The recorded name must point at the matching slot in the original game's lists, though
		// the action object comes from copy; null is passed as the last argument each time.
		foreach (TXMActionBase action in actions)
			BaseAiLogic.RequestAppropriatePlayerTurnAction(game, player, requests, action, null);

		// Power actions 0 to 5, then exchange actions from 1 to the last; with 7 exchange actions
		// that is Exchange1 to Exchange6.
		List<string> expected = Enumerable.Range(0, 6).Select(i => "Power" + i).Concat(Enumerable.Range(1, game.ExchangeActions.Count - 1).Select(i => "Exchange" + i)).ToList();
		// Select keeps each action's index in the full list before faction actions are dropped, so
		// for actions [scroll, faction, scroll] the expected names are Special0 and Special2.
		expected.AddRange(player.AdditionalActions.Select((a, i) => a.Marker != MarkerType.FactionAction ? "Special" + i : null).Where(r => r != null));
		expected.Add("Pass");
		expected.Add("Terraform");
		Assert.Equal(expected, requests.Sent);
	}

	[Fact]
	public void NeuralNetIsTrainedSavedAndLoaded()
	{
		// Three layers, so three squashing modes and two rates, one fewer than the layers.
		int[] layers = { 3, 4, 2 };
		float[] rates = { 0.05f, 0.05f };
		NNNeuron.SQUASHING[] squash = { NNNeuron.SQUASHING.LINEAR, NNNeuron.SQUASHING.LINEAR, NNNeuron.SQUASHING.LINEAR };
		// true with no path builds fresh weights from the seeded random; the loaded net below is
		// built with false and the saved file.
		NeuralNet net = new NeuralNet(true, 1, layers, rates, squash, null, new CoreClrRandom(1));
		float[] input = { 0.5f, -0.25f };
		// train returns one error per output; only the first output's size of error is tracked.
		float firstError = Math.Abs(net.train(input, new[] { 1f, 0f })[0]);
		float lastError = firstError;
		for (int i = 0; i < 200; i++)
			lastError = Math.Abs(net.train(input, new[] { 1f, 0f })[0]);
		// 200 steps on the same sample must bring the error under a tenth of its first value.
		Assert.True(lastError < firstError / 10);

		// A unique temporary name, so runs never share a file; finally deletes it whether or not
		// the asserts pass.
		string path = Path.Combine(Path.GetTempPath(), "aitests-net-" + Guid.NewGuid() + ".csv");
		try
		{
			net.saveWeights(path);
			// A different random seed, so equal outputs can only come from the weights read back
			// from the file.
			NeuralNet loaded = new NeuralNet(false, 1, layers, rates, squash, path, new CoreClrRandom(2));
			net.setInputs(input);
			net.refreshAll();
			loaded.setInputs(input);
			loaded.refreshAll();
			bool[] legal = { true, true };
			Assert.Equal(net.softmaxOutputs(legal, 1), loaded.softmaxOutputs(legal, 1));
			// Output 0 was trained towards 1 and output 1 towards 0, so output 0 must take the
			// larger share.
			Assert.True(net.softmaxOutputs(legal, 1)[0] > 0.5f);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void AFlatTanhHiddenCellPassesBackTheSlopeAtItsOutput()
	{
		NNNeuron.SQUASHING[] squash = { NNNeuron.SQUASHING.LINEAR, NNNeuron.SQUASHING.FLAT_TANH, NNNeuron.SQUASHING.LINEAR };
		NeuralNet net = new NeuralNet(true, 1, new[] { 2, 2, 1 }, new[] { 0.05f, 0.05f }, squash, null, new CoreClrRandom(3));
		// A weight into the single output cell; father is the hidden cell on its input side, whose
		// error the assertion checks.
		NNWeight weight = net.outputs[0].inputWeights[1];
		// Read before training, because the error passed back to the hidden cell is expected to
		// use the weight as it was.
		float before = weight.value;
		net.train(new[] { 1.5f }, new[] { 2f });
		// f(x) = x/(1+|x|) has the slope (1-|y|)^2 at its output y.
		float y = weight.father.output;
		// Expected hidden error = old weight × output error × slope, to 5 decimal places; an
		// output y of 0.5 gives a slope of 0.25.
		Assert.Equal(before * net.outputs[0].error * (1 - Math.Abs(y)) * (1 - Math.Abs(y)), weight.father.error, 5);
	}

	[Fact]
	public void ATimedSearchStopsOnceItsTimeIsSpentEvenAcrossMidnight()
	{
		UctTree tree = new UctTree(40, 30, true, GameAtFirstTurn(new AIMessageManager()));
		tree.root.timesVisited = 100;
		int nextCheck = 0;
		// Both times lie a few seconds before today's UTC midnight while the real clock is past
		// it, so seeing the time as spent needs full dates, not times of day.
		DateTime start = DateTime.UtcNow.Date.AddSeconds(-5);
		Assert.True(tree.endEarly(1000, ref nextCheck, true, 0, start, start.AddSeconds(2)));
	}
}
