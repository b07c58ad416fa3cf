using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.TXM.Controller.FactionCreators;
using garvoVo.Logic.TXM.EmbeddedMaps;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Controllers;
using garvoVo.Logic.TXM.Model.Map;
using garvoVo.Logic.TXM.Model.Preconditions;

namespace garvoVo.Logic.TXM.Controller
{
    /// <summary>
    /// Drives a game through its phases: faction choice, the volcano colour, first houses, first
    /// scrolls, six rounds of income, actions, passing and end-of-round rewards, then the final
    /// scoring. Players act through the Request methods; ActionController resolves each action and
    /// calls EndAction when an action chain is over. A request that the rules do not allow at this
    /// moment throws and changes nothing.
    /// </summary>
    public class GameLogicController
    {
        /// <summary>
        /// The four cult tracks, in the order of the priest slots.
        /// </summary>
        public static readonly RessourceType[] Cults = { RessourceType.CultFire, RessourceType.CultWater, RessourceType.CultEarth, RessourceType.CultAir };

        /// <summary>
        /// Builds a game from its settings. Everything drawn at random comes from a generator seeded
        /// with randomSeed, in a fixed order, so the same arguments give the same game.
        /// </summary>
        public static Game CreateNewGame(GameType gameType, Guid gameId, int turnTimeInMinutes, List<PlayerIdNamePic> sortedPlayers, CustomGameTimeoutMode customTimeout, RankedGameTimeMode rankedTime, bool fireAndIce, FactionSelectionMode selectionMode, MapDescriptor map, bool keepPassOrder, bool useMapScores, int randomSeed)
        {
            Game game = new Game();
            game.Initialize();
            game.Id = gameId;
            game.MetaGameInfos.GameType = gameType;
            game.MetaGameInfos.TurnTimeInMinutes = turnTimeInMinutes;
            game.MetaGameInfos.CustomGameTimeoutMode = customTimeout;
            game.MetaGameInfos.RankedGameTimeMode = rankedTime;
            game.FireAndIce = fireAndIce;
            game.SelectionMode = selectionMode;
            game.KeepPassOrder = keepPassOrder;
            game.UseMapScores = useMapScores;
            game.RandGenerator = new CoreClrRandom(randomSeed);
            foreach (PlayerIdNamePic playerInfo in sortedPlayers)
            {
                Player player = PlayerController.CreatePlayer(playerInfo.Name, playerInfo.Id, false);
                player.ImageUrl = playerInfo.ImageUrl;
                game.Players[player.Id] = player;
                game.PlayerGuidsSorted.Add(player.Id);
                game.PlayerOrder.Add(player.Id);
            }
            game.PlayerOneID = game.PlayerGuidsSorted[0];
            game.CurrentPlayer = game.PlayerOneID;
            game.TurnOwner = game.PlayerOneID;
            game.Map = MapController.CreateMap(map);
            GameContentCreator.CreateContent(game);
            game.GamePhase = GamePhases.FactionSelection;
            return game;
        }

        /// <summary>
        /// Starts the faction choice: at random for every player, or one player after the other in
        /// seating order (Linear; also used for the modes that have no rules of their own).
        /// </summary>
        public void StartGame(Game game, ITXMMessageManager messageManager)
        {
            game.GamePhase = GamePhases.FactionSelection;
            Guid first = game.PlayerGuidsSorted[0];
            game.CurrentPlayer = first;
            game.RoundDescription.CurrentPlayerID = first;
            if (!game.Copy)
            {
                TurnTimeHelper.SetNextTurnDueTime(game);
            }
            if (game.SelectionMode == FactionSelectionMode.Random)
            {
                foreach (Guid playerId in game.PlayerGuidsSorted)
                {
                    ChooseRandomFaction(game, game.Players[playerId], messageManager);
                }
                game.GamePhase = GamePhases.VulcanCultureColorPicking;
                VulcanCultureColorPickingPhase(game, messageManager);
            }
            else
            {
                ActionController.CheckAndExecuteAction(new ChoseFactionAction(), game, game.Players[first], messageManager);
            }
        }

        /// <summary>
        /// The home colour of each faction; Ice, Volcano and Colorless stand for a colour chosen in play.
        /// </summary>
        public static FieldColor GetFactionColor(FactionType faction)
        {
            switch (faction)
            {
                case FactionType.Nomads:
                case FactionType.Fakirs:
                    return FieldColor.Desert;
                case FactionType.Halflings:
                case FactionType.Cultists:
                    return FieldColor.Fields;
                case FactionType.Auren:
                case FactionType.Witches:
                    return FieldColor.Forest;
                case FactionType.Mermaids:
                case FactionType.Swarmlings:
                    return FieldColor.Lake;
                case FactionType.Engineers:
                case FactionType.Dwarves:
                    return FieldColor.Mountain;
                case FactionType.Alchemists:
                case FactionType.Darklings:
                    return FieldColor.Swamp;
                case FactionType.Giants:
                case FactionType.ChaosMagicians:
                    return FieldColor.Wasteland;
                case FactionType.IceMaidens:
                case FactionType.Yetis:
                    return FieldColor.Ice;
                case FactionType.Dragonlords:
                case FactionType.Acolytes:
                    return FieldColor.Volcano;
                case FactionType.Riverwalkers:
                case FactionType.Shapeshifters:
                    return FieldColor.Colorless;
                default:
                    return FieldColor.None;
            }
        }

        private static bool IsColorTaken(Game game, FieldColor color)
        {
            return game.ReservedColors.Contains(color) || game.Players.Values.Any(p => p.Homefield == color);
        }

        /// <summary>
        /// The terrain colours that no faction holds or stands for.
        /// </summary>
        public static List<FieldColor> GetFreeColors(Game game)
        {
            List<FieldColor> freeColors = new List<FieldColor>();
            for (FieldColor color = FieldColor.Desert; color <= FieldColor.Wasteland; color++)
            {
                if (!IsColorTaken(game, color))
                {
                    freeColors.Add(color);
                }
            }
            return freeColors;
        }

        /// <summary>
        /// The factions whose colour no one holds: the expansion factions only with FireAndIce,
        /// and those that stand for a colour only while a terrain colour is free.
        /// </summary>
        public static List<FactionType> GetFreeFactions(Game game)
        {
            bool anyFreeColor = GetFreeColors(game).Count > 0;
            List<FactionType> candidates = new List<FactionType>();
            for (FactionType faction = 0; faction < FactionType.None; faction++)
            {
                FieldColor color = GetFactionColor(faction);
                bool expansion = color == FieldColor.Ice || color == FieldColor.Volcano || color == FieldColor.Colorless;
                if ((game.FireAndIce || !expansion) && !IsColorTaken(game, color) && (color != FieldColor.Ice && color != FieldColor.Colorless || anyFreeColor))
                {
                    candidates.Add(faction);
                }
            }
            return candidates;
        }

        /// <summary>
        /// Draws a free faction. A faction that stands for a colour also gets a free terrain
        /// colour drawn for it.
        /// </summary>
        private static void ChooseRandomFaction(Game game, Player player, ITXMMessageManager messageManager)
        {
            List<FieldColor> freeColors = GetFreeColors(game);
            List<FactionType> candidates = GetFreeFactions(game);
            if (candidates.Count == 0)
            {
                throw new Exception("No faction left for " + player.Name);
            }
            FactionType chosen = candidates[game.RandGenerator.Next(candidates.Count)];
            FieldColor home = GetFactionColor(chosen);
            FactionFactory.AddFactionToPlayer(game, player, chosen);
            if (home == FieldColor.Ice || home == FieldColor.Colorless)
            {
                FieldColor standsFor = freeColors[game.RandGenerator.Next(freeColors.Count)];
                game.ReservedColors.Add(standsFor);
                if (home == FieldColor.Ice)
                {
                    game.ColorToIce = standsFor;
                }
                else
                {
                    game.ColorToColorless = standsFor;
                }
            }
            messageManager.DisplayPlayerChoseFaction(player.Id, chosen);
        }

        /// <summary>
        /// Asks the first volcano faction for the colour that Volcano stands for, once; when no
        /// such choice is left, the first houses are placed.
        /// </summary>
        public static void VulcanCultureColorPickingPhase(Game game, ITXMMessageManager messageManager)
        {
            if (game.ColorToVolcano == FieldColor.None)
            {
                foreach (Guid playerId in game.PlayerGuidsSorted)
                {
                    if (game.Players[playerId].Homefield == FieldColor.Volcano)
                    {
                        game.CurrentPlayer = playerId;
                        game.RoundDescription.CurrentPlayerID = playerId;
                        ActionController.CheckAndExecuteAction(new SetVulcanColorAction(), game, game.Players[playerId], messageManager);
                        return;
                    }
                }
            }
            StartFirstBuildingPlacement(game, messageManager);
        }

        /// <summary>
        /// Numbers cities and other map objects from 1 upwards.
        /// </summary>
        public static int GetNextObjectIndex(Game game)
        {
            game.ObjectIndex++;
            return game.ObjectIndex;
        }

        private static int InitialHouses(Player player)
        {
            switch (player.Faction)
            {
                case FactionType.Nomads:
                    return 3;
                case FactionType.ChaosMagicians:
                case FactionType.Riverwalkers:
                    return 1;
                default:
                    return 2;
            }
        }

        /// <summary>
        /// First houses: one each in turn order, then one each in reverse order, then the third
        /// house of a faction that has one, and last the single house of a faction that places only one.
        /// </summary>
        private static void StartFirstBuildingPlacement(Game game, ITXMMessageManager messageManager)
        {
            game.GamePhase = GamePhases.FirstBuildingPlacement;
            game.SetupOrder.Clear();
            List<Guid> regular = game.PlayerOrder.Where(id => InitialHouses(game.Players[id]) >= 2).ToList();
            game.SetupOrder.AddRange(regular);
            game.SetupOrder.AddRange(Enumerable.Reverse(regular));
            game.SetupOrder.AddRange(game.PlayerOrder.Where(id => InitialHouses(game.Players[id]) >= 3));
            game.SetupOrder.AddRange(game.PlayerOrder.Where(id => InitialHouses(game.Players[id]) == 1));
            NextSetupStep(game, messageManager);
        }

        private static void StartFirstScrollSelection(Game game, ITXMMessageManager messageManager)
        {
            game.GamePhase = GamePhases.FirstScrollSelection;
            game.SetupOrder.Clear();
            game.SetupOrder.AddRange(Enumerable.Reverse(game.PlayerOrder));
            NextSetupStep(game, messageManager);
        }

        /// <summary>
        /// Runs the next first house or first scroll pick, or moves on when none is left.
        /// </summary>
        private static void NextSetupStep(Game game, ITXMMessageManager messageManager)
        {
            if (game.SetupOrder.Count == 0)
            {
                if (game.GamePhase == GamePhases.FirstBuildingPlacement)
                {
                    StartFirstScrollSelection(game, messageManager);
                }
                else
                {
                    StartRound(game, messageManager);
                }
                return;
            }
            Guid playerId = game.SetupOrder[0];
            game.SetupOrder.RemoveAt(0);
            GiveTurn(game, playerId);
            TXMActionBase step = game.GamePhase == GamePhases.FirstBuildingPlacement ? new PlaceHouseFreelyAction() : new ExchangeRoundScrollAction();
            if (game.GamePhase == GamePhases.FirstScrollSelection && game.Players[playerId].Faction == FactionType.IceMaidens)
            {
                // Ice Maidens start with a miracle of their choice, taken with their first scroll.
                step.FollowUpActions = new List<TXMActionBase>() { new ChoseMiracleAction() };
            }
            ActionController.CheckAndExecuteAction(step, game, game.Players[playerId], messageManager);
        }

        /// <summary>
        /// Starts the next round: every player gets the round's scoring trigger and the income of
        /// buildings, extra income and scroll, in turn order.
        /// </summary>
        private static void StartRound(Game game, ITXMMessageManager messageManager)
        {
            game.RoundIndex++;
            game.GamePhase = GamePhases.Income;
            messageManager.DisplayNewRound();
            foreach (TXMActionBase powerAction in game.PowerActions)
            {
                powerAction.Exhausted = false;
            }
            game.PassOrder.Clear();
            foreach (Guid playerId in game.PlayerGuidsSorted)
            {
                game.Players[playerId].HasPassed = false;
            }
            Round round = game.Rounds[game.RoundIndex];
            foreach (Guid playerId in game.PlayerOrder)
            {
                Player player = game.Players[playerId];
                game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction() { NewPlayerId = playerId });
                if (round.ScoringAction != null)
                {
                    game.RoundDescription.EnqueuedActions.Add(new AddActionTypeTriggerActionAction() { ActionType = round.ScoringActionType, NewAction = round.ScoringAction });
                }
                EarnRessourceAction income = ActionController.MergeIncomeActions(game, player, GetIncomeActions(game, player), IncomeSource.GeneralIncome);
                if (income.RessourceDict.Count > 0)
                {
                    game.RoundDescription.EnqueuedActions.Add(income);
                }
            }
            RunQueue(game, messageManager);
        }

        /// <summary>
        /// The income entries of a player: one per building kind for the number built, the extra
        /// income and the held scroll's income.
        /// </summary>
        public static List<EarnRessourceAction> GetIncomeActions(Game game, Player player)
        {
            List<EarnRessourceAction> incomes = new List<EarnRessourceAction>();
            AddIncome(incomes, player.HouseIncomeActions, player.Ressources[(int)RessourceType.Houses]);
            AddIncome(incomes, player.TradeHouseIncomeActions, player.Ressources[(int)RessourceType.Tradehouses]);
            AddIncome(incomes, player.TempleIncomeActions, player.Ressources[(int)RessourceType.Temples]);
            AddIncome(incomes, player.CastleIncomeActions, player.Ressources[(int)RessourceType.Castles]);
            AddIncome(incomes, player.SanctuaryIncomeActions, player.Ressources[(int)RessourceType.Sanctuaries]);
            incomes.AddRange(player.AdditionalIncomeActions);
            if (player.CurrentRoundScrollIndex != -1)
            {
                incomes.AddRange(game.RoundScrolls[player.CurrentRoundScrollIndex].IncomeActions);
            }
            return incomes;
        }

        private static void AddIncome(List<EarnRessourceAction> incomes, List<EarnRessourceAction> table, int built)
        {
            if (table != null && built < table.Count && table[built] != null)
            {
                incomes.Add(table[built]);
            }
        }

        private static void RunQueue(Game game, ITXMMessageManager messageManager)
        {
            TXMActionBase next = game.RoundDescription.EnqueuedActions[0];
            game.RoundDescription.EnqueuedActions.RemoveAt(0);
            ActionController.CheckAndExecuteAction(next, game, game.Players[game.CurrentPlayer], messageManager);
        }

        /// <summary>
        /// The turn, its prompts and the turn timer go to the player.
        /// </summary>
        private static void GiveTurn(Game game, Guid playerId)
        {
            game.TurnOwner = playerId;
            game.CurrentPlayer = playerId;
            game.RoundDescription.CurrentPlayerID = playerId;
            if (!game.Copy)
            {
                TurnTimeHelper.SetNextTurnDueTime(game);
            }
        }

        private static void StartTurn(Game game, Guid playerId, ITXMMessageManager messageManager)
        {
            GiveTurn(game, playerId);
            game.TurnActionTaken = false;
            ActionController.CheckAndExecuteAction(new PlayerTurnAction() { Id = playerId }, game, game.Players[playerId], messageManager);
        }

        /// <summary>
        /// Called when an action chain is over. Moves the game on from the current phase; in the
        /// action phase the next turn goes to the turn owner again after a double action, else to
        /// the next player in turn order who has not passed.
        /// </summary>
        public static void EndAction(Game game, Guid playerId, ITXMMessageManager messageManager)
        {
            if (game.MetaGameInfos.GameEnded)
            {
                return;
            }
            game.RoundDescription.Clear();
            foreach (Player player in game.Players.Values)
            {
                player.ScoreDetail.TotalScore = player.Score;
            }
            switch (game.GamePhase)
            {
                case GamePhases.FactionSelection:
                    game.GamePhase = GamePhases.VulcanCultureColorPicking;
                    VulcanCultureColorPickingPhase(game, messageManager);
                    break;
                case GamePhases.VulcanCultureColorPicking:
                    VulcanCultureColorPickingPhase(game, messageManager);
                    break;
                case GamePhases.FirstBuildingPlacement:
                case GamePhases.FirstScrollSelection:
                    NextSetupStep(game, messageManager);
                    break;
                case GamePhases.Income:
                    game.GamePhase = GamePhases.Action;
                    StartTurn(game, game.PlayerOrder[0], messageManager);
                    break;
                case GamePhases.EndofRound:
                    StartRound(game, messageManager);
                    break;
                case GamePhases.Action:
                    NextTurn(game, messageManager);
                    break;
            }
        }

        private static void NextTurn(Game game, ITXMMessageManager messageManager)
        {
            if (game.DoubleActionCounter > 0)
            {
                game.DoubleActionCounter--;
                if (!game.Players[game.TurnOwner].HasPassed)
                {
                    StartTurn(game, game.TurnOwner, messageManager);
                    return;
                }
            }
            int ownerIndex = game.PlayerOrder.IndexOf(game.TurnOwner);
            for (int i = 1; i <= game.PlayerOrder.Count; i++)
            {
                Guid candidate = game.PlayerOrder[(ownerIndex + i) % game.PlayerOrder.Count];
                if (!game.Players[candidate].HasPassed)
                {
                    StartTurn(game, candidate, messageManager);
                    return;
                }
            }
            EndRound(game, messageManager);
        }

        /// <summary>
        /// After every round but the last, each player in turn order loses the round's scoring
        /// trigger and gets the round's cult reward, and unclaimed scrolls gain a coin. The next turn
        /// order follows the pass order: as passed with KeepPassOrder, otherwise in seating order
        /// from the first player to pass. After the last round the game is scored.
        /// </summary>
        private static void EndRound(Game game, ITXMMessageManager messageManager)
        {
            if (game.RoundIndex >= game.Rounds.Count - 1)
            {
                FinalScoring(game, messageManager);
                return;
            }
            game.GamePhase = GamePhases.EndofRound;
            Round round = game.Rounds[game.RoundIndex];
            foreach (Guid playerId in game.PlayerOrder)
            {
                game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction() { NewPlayerId = playerId });
                if (round.ScoringAction != null)
                {
                    game.RoundDescription.EnqueuedActions.Add(new CleanupRoundActionAction() { ActionType = round.ScoringActionType });
                }
                if (round.EndRoundAction != null)
                {
                    game.RoundDescription.EnqueuedActions.Add(TXMActionBase.CopyAction(round.EndRoundAction));
                }
            }
            game.RoundDescription.EnqueuedActions.Add(new AddCoinToUnusedScrollsAction());
            List<Guid> newOrder = new List<Guid>();
            if (game.KeepPassOrder)
            {
                newOrder.AddRange(game.PassOrder);
            }
            else
            {
                int start = game.PlayerGuidsSorted.IndexOf(game.PassOrder[0]);
                for (int i = 0; i < game.PlayerGuidsSorted.Count; i++)
                {
                    newOrder.Add(game.PlayerGuidsSorted[(start + i) % game.PlayerGuidsSorted.Count]);
                }
            }
            foreach (Guid playerId in game.PlayerOrder)
            {
                if (!newOrder.Contains(playerId))
                {
                    newOrder.Add(playerId);
                }
            }
            game.PlayerOrder.Clear();
            game.PlayerOrder.AddRange(newOrder);
            RunQueue(game, messageManager);
        }

        /// <summary>
        /// Final scoring: 8/4/2 for the cult tracks, 18/12/6 for the largest connected area and
        /// (with the expansion) for the additional scoring, shared among tied players and nothing
        /// for 0; one point per 3 coins after turning workers, priests and power into coins.
        /// </summary>
        private static void FinalScoring(Game game, ITXMMessageManager messageManager)
        {
            List<Player> players = game.PlayerGuidsSorted.Select(id => game.Players[id]).ToList();
            foreach (Player player in players)
            {
                player.ScoreDetail.AreaScore = 0;
            }
            foreach (RessourceType cult in Cults)
            {
                RessourceType track = cult;
                Award(players, p => p.Ressources[(int)track], new int[] { 8, 4, 2 }, (p, points) => p.ScoreDetail.CultScores[track] = points);
            }
            Award(players, p => MapController.GetLargestCombinedFields(game.Map, p), new int[] { 18, 12, 6 }, (p, points) => p.ScoreDetail.AreaScore += points);
            if (game.FireAndIce && game.AdditionalScoringType != AdditionalScoringType.None)
            {
                Award(players, p => GetAdditionalScoringValue(game, p), new int[] { 18, 12, 6 }, (p, points) => p.ScoreDetail.AreaScore += points);
            }
            foreach (Player player in players)
            {
                int[] r = player.Ressources;
                int coins = r[(int)RessourceType.Coin] + r[(int)RessourceType.Worker] + r[(int)RessourceType.Priest] + r[(int)RessourceType.ManaPool3] + r[(int)RessourceType.ManaPool2] / 2;
                player.ScoreDetail.RessourceScore = coins / 3;
                player.Score += player.ScoreDetail.AreaScore + player.ScoreDetail.RessourceScore + player.ScoreDetail.CultScores.Values.Sum();
                player.ScoreDetail.TotalScore = player.Score;
            }
            game.GamePhase = GamePhases.End;
            game.MetaGameInfos.GameEnded = true;
            List<Guid> scoreOrder = players.OrderByDescending(p => p.ScoreDetail.TotalScore).Select(p => p.Id).ToList();
            if (scoreOrder.Count > 1 && game.Players[scoreOrder[0]].ScoreDetail.TotalScore == game.Players[scoreOrder[1]].ScoreDetail.TotalScore)
            {
                messageManager.DisplayDraw(scoreOrder);
            }
            else
            {
                messageManager.DisplayVictory(scoreOrder);
            }
        }

        private static int GetAdditionalScoringValue(Game game, Player player)
        {
            switch (game.AdditionalScoringType)
            {
                case AdditionalScoringType.BiggestDistance:
                    return MapController.GetBiggestDistance(game.Map, player);
                case AdditionalScoringType.SanctuaryCastleDistance:
                    return MapController.GetSanctuaryCastleDistance(game.Map, player);
                case AdditionalScoringType.Outposts:
                    return MapController.GetOutposts(game.Map, player);
                case AdditionalScoringType.Settlements:
                    return MapController.GetSettlements(game.Map, player);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gives the points of each rank to the players ranked by value; tied players share the
        /// points of the ranks they take, rounded down.
        /// </summary>
        private static void Award(List<Player> players, Func<Player, int> value, int[] points, Action<Player, int> give)
        {
            List<KeyValuePair<Player, int>> ranked = players.Select(p => new KeyValuePair<Player, int>(p, value(p))).OrderByDescending(kv => kv.Value).ToList();
            int rank = 0;
            while (rank < ranked.Count)
            {
                int tied = ranked.Count(kv => kv.Value == ranked[rank].Value);
                int sum = 0;
                for (int i = rank; i < rank + tied && i < points.Length; i++)
                {
                    sum += points[i];
                }
                for (int i = rank; i < rank + tied; i++)
                {
                    give(ranked[i].Key, ranked[i].Value > 0 ? sum / tied : 0);
                }
                rank += tied;
            }
        }

        // ---------------------------------------------------------------- requests of the turn

        /// <summary>
        /// The player whose turn it is, if that is playerId and the main action of the turn is still open.
        /// </summary>
        private static Player CheckTurn(Game game, Guid playerId, bool mainAction)
        {
            if (game.GamePhase != GamePhases.Action)
            {
                throw new Exception("No player turn in phase " + game.GamePhase);
            }
            if (playerId != game.CurrentPlayer || playerId != game.TurnOwner)
            {
                throw new Exception("It is not the turn of player " + playerId);
            }
            Player player = game.Players[playerId];
            if (player.HasPassed)
            {
                throw new Exception("Player " + playerId + " has passed");
            }
            if (game.RoundDescription.ActionToComplete != null && game.RoundDescription.ReplyType != ReplyType.None || game.RoundDescription.EnqueuedActions.Count > 0)
            {
                throw new Exception("Player " + playerId + " has to answer or end the action first");
            }
            if (mainAction && game.TurnActionTaken)
            {
                throw new Exception("Player " + playerId + " has already taken an action this turn");
            }
            return player;
        }

        /// <summary>
        /// Runs a copy of the template if its preconditions hold; a main action closes the turn's
        /// main action, and the held template (if given) is marked as used before it runs.
        /// </summary>
        private static void RunTurnAction(Game game, Player player, TXMActionBase template, ITXMMessageManager messageManager, bool mainAction = true, TXMActionBase exhaust = null)
        {
            if (template == null)
            {
                throw new Exception(player.Faction + " has no such action");
            }
            TXMActionBase action = TXMActionBase.CopyAction(template);
            if (!PreconditionController.CheckAllPreconditions(action, game, player))
            {
                throw new Exception("The preconditions of " + action.Type + " are not met for player " + player.Id);
            }
            if (exhaust != null)
            {
                exhaust.Exhausted = true;
            }
            if (mainAction)
            {
                game.TurnActionTaken = true;
            }
            game.RoundDescription.CurrentPlayerID = player.Id;
            ActionController.CheckAndExecuteAction(action, game, player, messageManager);
        }

        /// <summary>
        /// The player's shovel upgrade, while one is left.
        /// </summary>
        public static TXMActionBase GetUpgradeShovelAction(Player player)
        {
            return player.ShovelWorkerCost > player.MinShovelWorkerCost ? player.UpgradeShovelAction : null;
        }

        /// <summary>
        /// The player's next ship upgrade, while one is left.
        /// </summary>
        public static TXMActionBase GetUpgradeShipAction(Player player)
        {
            int level = player.CurrentBoat - player.MinBoat;
            return player.CurrentBoat < player.MaxBoat && level >= 0 && level < player.UpgradeBoatActions.Count ? player.UpgradeBoatActions[level] : null;
        }

        /// <summary>
        /// Sending a priest: placed on a free slot of a cult (place), or spent for one cult step.
        /// </summary>
        public static TXMActionBase GetSendPriestAction(Player player, bool place)
        {
            Dictionary<RessourceType, int> priest = new Dictionary<RessourceType, int>() { { RessourceType.Priest, 1 } };
            List<PreconditionBase> preconditions = new List<PreconditionBase>() { new MinRessourcesPrecondition() { MinRessources = new Dictionary<RessourceType, int>(priest) } };
            if (place)
            {
                preconditions.Add(new PriestSlotLeftPrecondition());
                return new PlacePriestForCultAction() { PaymentDict = priest, Preconditions = preconditions };
            }
            return new SpendPriestForCultAction() { PaymentDict = priest, Preconditions = preconditions };
        }

        public static void RequestTerraform(Game game, Guid playerId, ITXMMessageManager messageManager)
        {
            Player player = CheckTurn(game, playerId, true);
            RunTurnAction(game, player, player.TerraformAction, messageManager);
        }

        public static void RequestPass(Game game, Guid playerId, ITXMMessageManager messageManager)
        {
            Player player = CheckTurn(game, playerId, true);
            RunTurnAction(game, player, new PassAction(), messageManager);
        }

        public static void RequestUpgradeBuilding(Game game, Guid playerId, BuildingType buildingType, ITXMMessageManager messageManager)
        {
            Player player = CheckTurn(game, playerId, true);
            TXMActionBase template;
            switch (buildingType)
            {
                case BuildingType.Tradehouse:
                    template = player.BuildTradeHouseAction;
                    break;
                case BuildingType.Temple:
                    template = player.BuildTempleAction;
                    break;
                case BuildingType.Castle:
                    template = player.BuildCastleAction;
                    break;
                case BuildingType.Sanctuary:
                    template = player.BuildSanctuaryAction;
                    break;
                default:
                    throw new Exception("Cannot upgrade to " + buildingType);
            }
            RunTurnAction(game, player, template, messageManager);
        }

        public static void RequestUpgradeShovel(Game game, Guid playerId, ITXMMessageManager messageManager)
        {
            Player player = CheckTurn(game, playerId, true);
            RunTurnAction(game, player, GetUpgradeShovelAction(player), messageManager);
        }

        public static void RequestUpgradeShip(Game game, Guid playerId, ITXMMessageManager messageManager)
        {
            Player player = CheckTurn(game, playerId, true);
            TXMActionBase upgrade = GetUpgradeShipAction(player);
            if (upgrade == null)
            {
                throw new Exception("No ship upgrade left for player " + playerId);
            }
            RunTurnAction(game, player, upgrade, messageManager);
        }

        public static void RequestPlacePriest(Game game, Guid playerId, ITXMMessageManager messageManager)
        {
            Player player = CheckTurn(game, playerId, true);
            RunTurnAction(game, player, GetSendPriestAction(player, true), messageManager);
        }

        public static void RequestSpendPriest(Game game, Guid playerId, ITXMMessageManager messageManager)
        {
            Player player = CheckTurn(game, playerId, true);
            RunTurnAction(game, player, GetSendPriestAction(player, false), messageManager);
        }

        /// <summary>
        /// Power actions can be taken once per round, except by a player who may use taken ones.
        /// </summary>
        public static void RequestPowerAction(Game game, Guid playerId, int actionIndex, ITXMMessageManager messageManager)
        {
            Player player = CheckTurn(game, playerId, true);
            TXMActionBase template = game.PowerActions[actionIndex];
            if (!IsPowerActionOpen(player, template))
            {
                throw new Exception("Power action " + actionIndex + " was already taken this round");
            }
            RunTurnAction(game, player, GetPowerAction(game, player, actionIndex), messageManager, true, template);
        }

        /// <summary>
        /// Whether the player may take the power action this round: it is not taken yet, or the
        /// player may use taken ones.
        /// </summary>
        public static bool IsPowerActionOpen(Player player, TXMActionBase powerAction)
        {
            return !powerAction.Exhausted || player.SpecialAbilities.Contains(SpecialAbility.UseTakenSpecialActions);
        }

        /// <summary>
        /// The power action as the player takes it: a player with discounted power actions pays
        /// one power less.
        /// </summary>
        public static TXMActionBase GetPowerAction(Game game, Player player, int actionIndex)
        {
            TXMActionBase action = TXMActionBase.CopyAction(game.PowerActions[actionIndex]);
            if (player.SpecialAbilities.Contains(SpecialAbility.DiscountedSpecialActions))
            {
                action.PaymentDict[RessourceType.ManaPool3]--;
                action.Preconditions[0] = new MinRessourcesPrecondition() { MinRessources = new Dictionary<RessourceType, int>() { { RessourceType.ManaPool3, action.PaymentDict[RessourceType.ManaPool3] } } };
            }
            return action;
        }

        /// <summary>
        /// Scroll, miracle and faction actions held by the player, once per round each.
        /// </summary>
        public static void RequestSpecialAction(Game game, Guid playerId, int actionIndex, ITXMMessageManager messageManager)
        {
            Player player = game.Players[playerId];
            RunHeldAction(game, playerId, player.AdditionalActions[actionIndex], messageManager);
        }

        public static void RequestFactionAction(Game game, Guid playerId, int actionIndex, ITXMMessageManager messageManager)
        {
            Player player = game.Players[playerId];
            RunHeldAction(game, playerId, player.FactionActions[actionIndex], messageManager);
        }

        /// <summary>
        /// The Mermaids' city connection is a free action; every other held action is the main
        /// action of the turn. The Riverwalkers' build is their ordinary build and is not used up.
        /// </summary>
        private static void RunHeldAction(Game game, Guid playerId, TXMActionBase template, ITXMMessageManager messageManager)
        {
            bool free = template.Type == ActionType.MermaidCityConnection;
            Player player = CheckTurn(game, playerId, !free);
            if (template.Exhausted)
            {
                throw new Exception("Action " + template.Type + " was already used this round");
            }
            RunTurnAction(game, player, template, messageManager, !free, template.Type == ActionType.RiverwalkerPlaceHouse ? null : template);
        }

        /// <summary>
        /// Exchanges are free: they keep the turn open, and the player is asked for the turn again.
        /// </summary>
        public static void RequestExchangeAction(Game game, Guid playerId, int actionIndex, ITXMMessageManager messageManager)
        {
            Player player = CheckTurn(game, playerId, false);
            TXMActionBase action = TXMActionBase.CopyAction(game.ExchangeActions[actionIndex]);
            if (!PreconditionController.CheckAllPreconditions(action, game, player))
            {
                throw new Exception("The preconditions of exchange " + actionIndex + " are not met for player " + playerId);
            }
            game.RoundDescription.DontEnd = true;
            game.RoundDescription.CurrentPlayerID = playerId;
            ActionController.CheckAndExecuteAction(action, game, player, messageManager);
            ContinueFreeAction(game, true, messageManager);
        }

        /// <summary>
        /// Once a free action chain is over (DontEnd was consumed), the player is asked for the turn
        /// again, unless the main action of the turn was already taken.
        /// </summary>
        private static void ContinueFreeAction(Game game, bool wasDontEnd, ITXMMessageManager messageManager)
        {
            RoundDescription rd = game.RoundDescription;
            if (wasDontEnd && !rd.DontEnd && game.GamePhase == GamePhases.Action && !game.TurnActionTaken && rd.ActionToComplete == null && rd.EnqueuedActions.Count == 0 && !game.MetaGameInfos.GameEnded)
            {
                messageManager.InteractionPlayerTurn(game.CurrentPlayer, true, false);
            }
        }

        /// <summary>
        /// A human confirms the end of an action: the queued rest of the chain goes on, or the
        /// action ends.
        /// </summary>
        public static void RequestEndTurn(Game game, Guid playerId, ITXMMessageManager messageManager)
        {
            if (game.MetaGameInfos.GameEnded)
            {
                throw new Exception("The game has ended");
            }
            if (playerId != game.CurrentPlayer)
            {
                throw new Exception("It is not the turn of player " + playerId);
            }
            if (game.RoundDescription.ActionToComplete != null && game.RoundDescription.ReplyType != ReplyType.None)
            {
                throw new Exception("Player " + playerId + " has to answer first");
            }
            if (game.GamePhase == GamePhases.Action && !game.TurnActionTaken && game.RoundDescription.EnqueuedActions.Count == 0)
            {
                throw new Exception("Player " + playerId + " has not taken an action yet");
            }
            ContinueChain(game, playerId, messageManager);
        }

        private static void ContinueChain(Game game, Guid playerId, ITXMMessageManager messageManager)
        {
            if (game.RoundDescription.EnqueuedActions.Count > 0)
            {
                if (!game.Copy)
                {
                    TurnTimeHelper.SetNextTurnDueTime(game);
                }
                RunQueue(game, messageManager);
            }
            else
            {
                EndAction(game, playerId, messageManager);
            }
        }

        public static void RequestSetPowerPreferences(Game game, Guid playerId, int maxpower, bool acolytes, bool cultists, bool manualpower, bool blockair, bool blockfire, bool blockearth, bool blockwater, ITXMMessageManager messageManager)
        {
            Player player = game.Players[playerId];
            player.ScoreSacrificeForPower = maxpower;
            player.RejectPowerFromAcolyte = acolytes;
            player.RejectPowerFromCultist = cultists;
            player.ManualPower = manualpower;
            player.RejectAir10 = blockair;
            player.RejectFire10 = blockfire;
            player.RejectEarth10 = blockearth;
            player.RejectWater10 = blockwater;
        }

        // ---------------------------------------------------------------- answers to prompts

        private static void CheckReply(Game game, Guid playerId, ReplyType replyType)
        {
            RoundDescription rd = game.RoundDescription;
            if (rd.ActionToComplete == null || rd.ReplyType != replyType)
            {
                throw new Exception("No action waits for a " + replyType);
            }
            if (rd.CurrentPlayerID != playerId)
            {
                throw new Exception("The pending action waits for player " + rd.CurrentPlayerID + ", not " + playerId);
            }
        }

        /// <summary>
        /// Resumes the pending action. When the chain leaves the same prompt behind, it has been
        /// answered, and ReplyType goes back to None.
        /// </summary>
        private static void Complete(Game game, Guid playerId, ITXMMessageManager messageManager)
        {
            RoundDescription rd = game.RoundDescription;
            TXMActionBase answered = rd.ActionToComplete;
            ReplyType replyType = rd.ReplyType;
            bool wasDontEnd = rd.DontEnd;
            ActionController.CompleteAction(game, game.Players[playerId], messageManager);
            if (game.RoundDescription.ActionToComplete == answered && game.RoundDescription.ReplyType == replyType && game.RoundDescription.CurrentPlayerID == playerId)
            {
                game.RoundDescription.ReplyType = ReplyType.None;
            }
            ContinueFreeAction(game, wasDontEnd, messageManager);
        }

        /// <summary>
        /// Checks that the pending action waits for this reply from this player, stores the
        /// answer and resumes the action.
        /// </summary>
        private static void Answer(Game game, Guid playerId, ReplyType replyType, Action<RoundDescription> store, ITXMMessageManager messageManager)
        {
            CheckReply(game, playerId, replyType);
            store(game.RoundDescription);
            Complete(game, playerId, messageManager);
        }

        public static void RequestCompleteChooseColor(Game game, FieldColor fieldColor, Guid playerId, ITXMMessageManager messageManager)
        {
            Answer(game, playerId, ReplyType.FieldColorReply, rd => rd.SelectedColor = fieldColor, messageManager);
        }

        public static void RequestCompleteChooseInteger(Game game, int id, Guid playerId, ITXMMessageManager messageManager)
        {
            Answer(game, playerId, ReplyType.IntegerReply, rd => rd.SelectedInteger = id, messageManager);
        }

        public static void RequestCompleteChooseInteger2(Game game, int chosenInteger1, int chosenInteger2, Guid playerId, ITXMMessageManager messageManager)
        {
            Answer(game, playerId, ReplyType.Integer2Reply, rd => { rd.SelectedInteger = chosenInteger1; rd.SelectedInteger2 = chosenInteger2; }, messageManager);
        }

        public static void RequestCompleteChooseBoolean(Game game, bool boolean, Guid playerId, ITXMMessageManager messageManager)
        {
            Answer(game, playerId, ReplyType.BoolReply, rd => rd.SelectedBool = boolean, messageManager);
        }

        public static void RequestCompleteChooseRessource(Game game, RessourceType chosenRessource, Guid playerId, ITXMMessageManager messageManager)
        {
            Answer(game, playerId, ReplyType.RessourceReply, rd => rd.SelectedRessource = chosenRessource, messageManager);
        }

        public static void RequestCompleteChooseFaction(Game game, FactionType factionType, Guid playerId, ITXMMessageManager messageManager)
        {
            Answer(game, playerId, ReplyType.FactionReply, rd => rd.SelectedFaction = factionType, messageManager);
        }

        // ---------------------------------------------------------------- AI takeover

        /// <summary>
        /// The AI plays on for the player: a pending prompt is asked again, a turn that has not
        /// started its action is offered again, and an action that waits for its end is ended.
        /// </summary>
        public static void AITakeOver(Game game, Guid playerId, ITXMMessageManager messageManager)
        {
            game.Players[playerId].IsAI = true;
            messageManager.DisplayAITakeover(playerId);
            if (game.MetaGameInfos.GameEnded)
            {
                return;
            }
            RoundDescription rd = game.RoundDescription;
            if (rd.ActionToComplete != null && rd.ReplyType != ReplyType.None)
            {
                if (rd.CurrentPlayerID == playerId)
                {
                    AskAgain(game, playerId, rd.ActionToComplete, messageManager);
                }
                return;
            }
            if (game.CurrentPlayer != playerId)
            {
                return;
            }
            if (game.GamePhase == GamePhases.Action && !game.TurnActionTaken && rd.EnqueuedActions.Count == 0)
            {
                messageManager.InteractionPlayerTurn(playerId, false, false);
            }
            else
            {
                ContinueChain(game, playerId, messageManager);
            }
        }

        /// <summary>
        /// Sends the prompt of a pending action again, as its Execute method sent it.
        /// </summary>
        public static void AskAgain(Game game, Guid playerId, TXMActionBase action, ITXMMessageManager messageManager)
        {
            switch (action.Type)
            {
                case ActionType.RiverwalkerPlaceHouse:
                    messageManager.InteractionRiverwalkerPlaceHouse(playerId);
                    break;
                case ActionType.SpendOrBurnPower:
                    messageManager.InteractionOptional(playerId, "Optional_SpendOrBurnPower", ((SpendOrBurnPowerAction)action).Amount);
                    break;
                case ActionType.PayChosenCult:
                    messageManager.InteractionPayChosenCult(playerId);
                    break;
                case ActionType.MermaidCityConnection:
                    messageManager.InteractionMermaidCityConnectionAction(playerId);
                    break;
                case ActionType.ChoseFaction:
                    messageManager.InteractionChooseFaction(playerId);
                    break;
                case ActionType.AddPlacementSpecialAbility:
                    messageManager.InteractionChooseNewPlacementSpecialAbility(playerId);
                    break;
                case ActionType.ChangeColor:
                    messageManager.InteractionChooseNewHomeColor(playerId);
                    break;
                case ActionType.ChoseCityBonus:
                    messageManager.InteractionChoseCityBonus(playerId);
                    break;
                case ActionType.Teleport:
                    messageManager.InteractionTeleport(playerId);
                    break;
                case ActionType.EarnChosenCult:
                    messageManager.InteractionEarnChosenCult(playerId, ((EarnChosenCultAction)action).Amount);
                    break;
                case ActionType.TerraformToColor:
                    messageManager.InteractionChooseTerraformField(playerId, ((TerraformToColorAction)action).EndOfRound);
                    break;
                case ActionType.Terraform:
                    TerraformAction terraform = (TerraformAction)action;
                    if (game.RoundDescription.ReplyType == ReplyType.FieldColorReply)
                    {
                        messageManager.InteractionChooseTerraformColor(playerId, game.RoundDescription.SelectedInteger, terraform.FreeAmount, terraform.EndOfRound);
                    }
                    else
                    {
                        messageManager.InteractionChooseTerraformField(playerId, terraform.EndOfRound);
                    }
                    break;
                case ActionType.PlaceBridge:
                    messageManager.InteractionPlaceBridge(playerId);
                    break;
                case ActionType.PlacePriestForCult:
                    messageManager.InteractionPlacePriestForCult(playerId);
                    break;
                case ActionType.SpendPriestForCult:
                    messageManager.InteractionSpendPriestForCult(playerId);
                    break;
                case ActionType.Optional:
                    OptionalAction optional = (OptionalAction)action;
                    messageManager.InteractionOptional(playerId, optional.LocaString, optional.LocaValue);
                    break;
                case ActionType.UpgradeBuilding:
                    UpgradeBuildingAction upgrade = (UpgradeBuildingAction)action;
                    messageManager.InteractionChoseBuildingToUpgrade(playerId, upgrade.FromBuilding, upgrade.ToBuilding);
                    break;
                case ActionType.ChoseMiracle:
                    messageManager.InteractionChoseMiracle(playerId);
                    break;
                case ActionType.ExchangeRoundScroll:
                    messageManager.InteractionExchangeScroll(playerId);
                    break;
                case ActionType.PlaceHouseFreely:
                    messageManager.InteractionPlaceHouseFreely(playerId);
                    break;
                case ActionType.SetVulcanColor:
                    messageManager.InteractionChooseVulcanColor(playerId);
                    break;
            }
        }
    }
}
