/*
 * Builds every piece of shared content once at setup and stores it on Game. It creates the power
 * and exchange actions as priced actions with preconditions, the drawn bonus scrolls and rounds,
 * the miracle and city-bonus pools, four priest-slot lists and the extra scoring type. Small
 * helpers do the repeated work: PowerAction and Exchange attach a payment and a minimum-resource
 * precondition, and Earn turns (RessourceType, int) pairs into a resource gain. CultReward and
 * City wrap the round and city rewards. Only the scroll draw, the round draw and the scoring type
 * consume random numbers.
 */
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;

namespace garvoVo.Logic.TXM.Controller
{
    /// <summary>
    /// Lays out the game's content at setup, by the board game's rules: power actions,
    /// exchanges, bonus scrolls, rounds, miracles, city bonuses, priest slots and the final
    /// scoring of the expansion. The draws use game.RandGenerator in a fixed order, so the same
    /// seed gives the same game.
    /// </summary>
    public static class GameContentCreator
    {
        /// <summary>
        /// Needs the players on the game and game.RandGenerator seeded.
        /// </summary>
        public static void CreateContent(Game game)
        {
            // The power and exchange actions draw nothing. CreateRoundScrolls must stay before
            // CreateRounds, and both before the scoring type, because each draw's numbers depend
            // on how many were taken before it.
            CreatePowerActions(game);
            CreateExchangeActions(game);
            CreateRoundScrolls(game);
            CreateRounds(game);
            CreateMiracles(game);
            CreateCityBoni(game);
            // Each call builds a fresh list, so the four cults never share slot objects and
            // filling one cult's slot leaves the others untouched.
            game.FirePriestSlots = PriestSlots();
            game.WaterPriestSlots = PriestSlots();
            game.EarthPriestSlots = PriestSlots();
            game.AirPriestSlots = PriestSlots();
            // A number is drawn only with FireAndIce, and the result is offset by one before the
            // cast. Without FireAndIce nothing is drawn and the type is None.
            game.AdditionalScoringType = game.FireAndIce ? (AdditionalScoringType)(1 + game.RandGenerator.Next(4)) : AdditionalScoringType.None;
        }

        private static void CreatePowerActions(Game game)
        {
            // Position matters: the bridge action must stay at index 0 for the payment line below.
            // For example, the coin entry pays 4 ManaPool3 for 7 coins and requires at least 4
            // ManaPool3.
            game.PowerActions = new List<TXMActionBase>()
            {
                PowerAction(new PlaceBridgeAction(), 3, EnumerableActions.PowerActionBridge, new CanBuildBridgePrecondition()),
                PowerAction(Earn(IncomeSource.PowerAction1, RessourceType.Priest, 1), 3, EnumerableActions.PowerActionPriest, PriestLeft()),
                PowerAction(Earn(IncomeSource.PowerAction2, RessourceType.Worker, 2), 4, EnumerableActions.PowerActionWorker),
                PowerAction(Earn(IncomeSource.PowerAction3, RessourceType.Coin, 7), 4, EnumerableActions.PowerActionCoin),
                PowerAction(new TerraformAction() { FreeAmount = 1 }, 4, EnumerableActions.PowerAction1Shovel, new EmptyFieldInreachPrecondition() { FreeShovel = true }),
                PowerAction(new TerraformAction() { FreeAmount = 2 }, 6, EnumerableActions.PowerAction2Shovels, new EmptyFieldInreachPrecondition() { FreeShovel = true })
            };
            // The bridge also uses up one of the player's bridges.
            game.PowerActions[0].PaymentDict[RessourceType.Bridge] = 1;
        }

        /// <summary>
        /// Preconditions[0] is the power cost, which the client replaces for discounts.
        /// </summary>
        private static TXMActionBase PowerAction(TXMActionBase action, int power, EnumerableActions number, params PreconditionBase[] preconditions)
        {
            action.enumerableNumber = number;
            action.PaymentDict = new Dictionary<RessourceType, int>() { { RessourceType.ManaPool3, power } };
            // The power-cost check is built first and the given preconditions are appended after
            // it, which keeps it at index 0. Exchange orders them the other way round.
            action.Preconditions = new List<PreconditionBase>() { Min(false, RessourceType.ManaPool3, power) };
            action.Preconditions.AddRange(preconditions);
            return action;
        }

        /// <summary>
        /// Burning power, the power trades, priest for worker and worker for coin; the last two
        /// rows, coins for score and score for a coin, are the Alchemists' own.
        /// </summary>
        private static void CreateExchangeActions(Game game)
        {
            // For example, BurnPower pays 2 ManaPool2 for 1 ManaPool3, and PowerForPriest pays 5
            // ManaPool3 for one priest and also needs a priest left in the supply. ScoreForCoin is
            // written out by hand because its cost is score, held in ScoreCost rather than
            // PaymentDict. It therefore has no minimum-resource check, and MinScorePrecondition
            // with 1 checks the score instead.
            game.ExchangeActions = new List<TXMActionBase>()
            {
                Exchange(Earn(IncomeSource.Exchange0, RessourceType.ManaPool3, 1), EnumerableActions.BurnPower, RessourceType.ManaPool2, 2, true),
                Exchange(Earn(IncomeSource.Exchange1, RessourceType.Priest, 1), EnumerableActions.PowerForPriest, RessourceType.ManaPool3, 5, false, PriestLeft()),
                Exchange(Earn(IncomeSource.Exchange2, RessourceType.Worker, 1), EnumerableActions.PowerForWorker, RessourceType.ManaPool3, 3, false),
                Exchange(Earn(IncomeSource.Exchange3, RessourceType.Coin, 1), EnumerableActions.PowerForCoin, RessourceType.ManaPool3, 1, false),
                Exchange(Earn(IncomeSource.Exchange4, RessourceType.Worker, 1), EnumerableActions.PriestForWorker, RessourceType.Priest, 1, true),
                Exchange(Earn(IncomeSource.Exchange5, RessourceType.Coin, 1), EnumerableActions.WorkerForCoin, RessourceType.Worker, 1, true),
                Exchange(new EarnScoreAction() { Amount = 1, IncomeSource = IncomeSource.Exchange6 }, EnumerableActions.CoinForScore, RessourceType.Coin, 2, true, new FactionTypePrecondition() { FactionType = FactionType.Alchemists }),
                new EarnRessourceAction()
                {
                    RessourceDict = new Dictionary<RessourceType, int>() { { RessourceType.Coin, 1 } },
                    IncomeSource = IncomeSource.Exchange7,
                    enumerableNumber = EnumerableActions.ScoreForCoin,
                    ScoreCost = 1,
                    Preconditions = new List<PreconditionBase>() { new FactionTypePrecondition() { FactionType = FactionType.Alchemists }, new MinScorePrecondition() { Amount = 1 } }
                }
            };
        }

        private static TXMActionBase Exchange(TXMActionBase action, EnumerableActions number, RessourceType cost, int amount, bool disallowPower, params PreconditionBase[] preconditions)
        {
            action.enumerableNumber = number;
            action.PaymentDict = new Dictionary<RessourceType, int>() { { cost, amount } };
            action.Preconditions = new List<PreconditionBase>(preconditions);
            // The cost check is added after the given preconditions, so for exchanges it comes
            // last; disallowPower is passed into it unchanged.
            action.Preconditions.Add(Min(disallowPower, cost, amount));
            return action;
        }

        /// <summary>
        /// Players + 3 of the 10 scroll kinds, drawn at random and laid out by kind; Id is the
        /// index.
        /// </summary>
        private static void CreateRoundScrolls(Game game)
        {
            // These are the kinds still available to draw; each drawn kind is removed, so no
            // scroll kind appears twice.
            List<int> kinds = new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
            List<int> drawn = new List<int>();
            // The count is capped at the 10 kinds: 2 players draw 5 and 5 players draw 8, while 7
            // or more players take all 10.
            int count = System.Math.Min(game.Players.Count + 3, kinds.Count);
            for (int i = 0; i < count; i++)
            {
                int index = game.RandGenerator.Next(kinds.Count);
                drawn.Add(kinds[index]);
                kinds.RemoveAt(index);
            }
            // For example, draws 7, 2, 9 are sorted to 2, 7, 9 and get Ids 0, 1, 2, so an Id is a
            // position and need not equal the kind.
            drawn.Sort();
            game.RoundScrolls = new List<RoundScroll>();
            foreach (int kind in drawn)
            {
                RoundScroll scroll = RoundScroll(kind);
                scroll.Id = game.RoundScrolls.Count;
                game.RoundScrolls.Add(scroll);
            }
        }

        private static RoundScroll RoundScroll(int kind)
        {
            // Every kind gets income. Kinds 0 and 1 also get an action marked ScrollAction, and
            // kinds 6 to 9 a pass action. Any kind above 8 falls to the default branch.
            RoundScroll scroll = new RoundScroll() { Type = kind };
            switch (kind)
            {
                case 0:
                    scroll.Actions.Add(new TerraformAction() { FreeAmount = 1, Marker = MarkerType.ScrollAction, Preconditions = new List<PreconditionBase>() { new EmptyFieldInreachPrecondition() { FreeShovel = true } } });
                    scroll.IncomeActions.Add(Earn(IncomeSource.Scroll, RessourceType.Coin, 2));
                    break;
                case 1:
                    scroll.Actions.Add(new EarnChosenCultAction() { Amount = 1, Marker = MarkerType.ScrollAction, Preconditions = new List<PreconditionBase>() { new CanIncreaseCultPrecondition() } });
                    scroll.IncomeActions.Add(Earn(IncomeSource.Scroll, RessourceType.Coin, 4));
                    break;
                case 2:
                    scroll.IncomeActions.Add(Earn(IncomeSource.Scroll, RessourceType.Priest, 1));
                    break;
                case 3:
                    // Two pairs go into one Earn, so this single income gives both 1 worker and 3
                    // ManaPool1.
                    scroll.IncomeActions.Add(Earn(IncomeSource.Scroll, RessourceType.Worker, 1, RessourceType.ManaPool1, 3));
                    break;
                case 4:
                    scroll.BoatBonus = 1;
                    scroll.IncomeActions.Add(Earn(IncomeSource.Scroll, RessourceType.ManaPool1, 3));
                    break;
                case 5:
                    scroll.IncomeActions.Add(Earn(IncomeSource.Scroll, RessourceType.Coin, 6));
                    break;
                case 6:
                    scroll.IncomeActions.Add(Earn(IncomeSource.Scroll, RessourceType.Worker, 2));
                    // Kind 6 adds two separate pass actions, one for castles and one for
                    // sanctuaries, each with Amount 4.
                    scroll.PassActions.Add(new EarnScorePerRessourceAction() { RessourceType = RessourceType.Castles, Amount = 4, IncomeSource = IncomeSource.Scroll });
                    scroll.PassActions.Add(new EarnScorePerRessourceAction() { RessourceType = RessourceType.Sanctuaries, Amount = 4, IncomeSource = IncomeSource.Scroll });
                    break;
                case 7:
                    scroll.IncomeActions.Add(Earn(IncomeSource.Scroll, RessourceType.Worker, 1));
                    scroll.PassActions.Add(new EarnScorePerRessourceAction() { RessourceType = RessourceType.Tradehouses, Amount = 2, IncomeSource = IncomeSource.Scroll });
                    break;
                case 8:
                    scroll.IncomeActions.Add(Earn(IncomeSource.Scroll, RessourceType.Coin, 2));
                    scroll.PassActions.Add(new EarnScorePerRessourceAction() { RessourceType = RessourceType.Houses, Amount = 1, IncomeSource = IncomeSource.Scroll });
                    break;
                default:
                    // Shovel is a counter nothing raises, so the AI, which reads every pass action
                    // as score per resource, values the shipping bonus at nothing.
                    scroll.IncomeActions.Add(Earn(IncomeSource.Scroll, RessourceType.ManaPool1, 3));
                    scroll.PassActions.Add(new EarnScorePerShipLevelAction() { RessourceType = RessourceType.Shovel, Amount = 3, IncomeSource = IncomeSource.Scroll });
                    break;
            }
            return scroll;
        }

        /// <summary>
        /// 6 of the 9 round kinds at random; the shovel round may not be one of the last two.
        /// </summary>
        private static void CreateRounds(Game game)
        {
            List<int> kinds = new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
            game.Rounds = new List<Round>();
            while (game.Rounds.Count < 6)
            {
                int index = game.RandGenerator.Next(kinds.Count);
                // The shovel kind is refused once four rounds are placed, so it can only be one of
                // the first four. continue skips RemoveAt, leaving the kind in the list to be
                // drawn again. The loop still ends, because at that point four other kinds remain;
                // the refused draw simply wastes one random number.
                if (kinds[index] == (int)MonthType.Shovel_Round1 && game.Rounds.Count >= 4)
                {
                    continue;
                }
                // The int is cast back to MonthType, so 0 to 8 must all be MonthType values.
                game.Rounds.Add(Round((MonthType)kinds[index]));
                kinds.RemoveAt(index);
            }
        }

        /// <summary>
        /// The round's scoring (a trigger marked RoundAction while the round runs) and its
        /// end-of-round cult reward.
        /// </summary>
        private static Round Round(MonthType type)
        {
            // This relies on the round-bonus income sources following RoundBonus0 in MonthType
            // order, so each round kind gets its own source.
            IncomeSource source = IncomeSource.RoundBonus0 + (int)type;
            Round round = new Round() { Type = type };
            switch (type)
            {
                case MonthType.Shovel_Round1:
                    round.ScoringActionType = ActionType.Terraform;
                    round.ScoringAction = new EarnScorePerShovelAction() { Amount = 2, IncomeSource = source };
                    round.EndRoundAction = CultReward(source, RessourceType.CultEarth, 1, RessourceType.Coin, 1);
                    break;
                case MonthType.City_Round1:
                    round.ScoringActionType = ActionType.ChoseCityBonus;
                    round.ScoringAction = new EarnScoreAction() { Amount = 5, IncomeSource = source };
                    round.EndRoundAction = CultReward(source, RessourceType.CultEarth, 4, RessourceType.Shovel, 1);
                    break;
                case MonthType.House_Round1:
                case MonthType.House_Round2:
                    round.ScoringActionType = ActionType.PlaceHouse;
                    round.ScoringAction = new EarnScoreAction() { Amount = 2, IncomeSource = source };
                    // The two house rounds share their scoring but differ in reward. Round 1 pairs
                    // 4 water steps with 1 priest; round 2 pairs 4 fire steps with 4 ManaPool1.
                    round.EndRoundAction = type == MonthType.House_Round1 ? CultReward(source, RessourceType.CultWater, 4, RessourceType.Priest, 1) : CultReward(source, RessourceType.CultFire, 4, RessourceType.ManaPool1, 4);
                    break;
                case MonthType.Tradehouse_Round1:
                case MonthType.Tradehouse_Round2:
                    round.ScoringActionType = ActionType.UpgradeToTradeHouse;
                    round.ScoringAction = new EarnScoreAction() { Amount = 3, IncomeSource = source };
                    round.EndRoundAction = CultReward(source, type == MonthType.Tradehouse_Round1 ? RessourceType.CultWater : RessourceType.CultAir, 4, RessourceType.Shovel, 1);
                    break;
                case MonthType.Sanctuary_Round1:
                case MonthType.Temple_Round2:
                    // Castle and sanctuary both fire UpgradeToCastle triggers.
                    round.ScoringActionType = ActionType.UpgradeToCastle;
                    round.ScoringAction = new EarnScoreAction() { Amount = 5, IncomeSource = source };
                    round.EndRoundAction = CultReward(source, type == MonthType.Sanctuary_Round1 ? RessourceType.CultFire : RessourceType.CultAir, 2, RessourceType.Worker, 1);
                    break;
                // Every MonthType not named above ends here: it scores on UpgradeToTemple, and its
                // end-of-round action is an EarnCoinPerPlacedPriestAction with Amount 2 and 2
                // coins.
                default:
                    round.ScoringActionType = ActionType.UpgradeToTemple;
                    round.ScoringAction = new EarnScoreAction() { Amount = 4, IncomeSource = source };
                    round.EndRoundAction = new EarnCoinPerPlacedPriestAction()
                    {
                        Amount = 2,
                        RessourceType = RessourceType.Priest,
                        ReqAmount = 1,
                        RessourceDict = new Dictionary<RessourceType, int>() { { RessourceType.Coin, 2 } },
                        IncomeSource = source
                    };
                    break;
            }
            // This is set after the switch so that every branch's scoring action is marked,
            // whichever kind it is.
            round.ScoringAction.RoundAction = true;
            return round;
        }

        private static EarnRessourcePerRessourceAction CultReward(IncomeSource source, RessourceType cult, int steps, RessourceType reward, int amount)
        {
            // The cult goes in RessourceType and the step count in ReqAmount. For example,
            // CultReward(source, CultWater, 4, Priest, 1) pairs 4 water steps with 1 priest.
            return new EarnRessourcePerRessourceAction()
            {
                RessourceType = cult,
                ReqAmount = steps,
                RessourceDict = new Dictionary<RessourceType, int>() { { reward, amount } },
                IncomeSource = source
            };
        }

        /// <summary>
        /// Miracles 0 to 3 give 3 steps of one cult (one copy each); 4 to 11 give 2 or 1 steps and
        /// an effect (three copies each).
        /// </summary>
        private static void CreateMiracles(Game game)
        {
            game.AllMiracles = new Dictionary<int, Miracle>();
            for (int i = 0; i < 4; i++)
            {
                // Ids 0 to 3 follow the order of GameLogicController.Cults, which must hold at
                // least four entries.
                AddMiracle(game, i, 1, GameLogicController.Cults[i], 3);
            }
            // For ids 4 and up, the effect actions follow the cult gain in Actions, because
            // AddMiracle always adds the gain first.
            AddMiracle(game, 4, 3, RessourceType.CultFire, 2, new ChangeCityCostAction() { NewCost = 6 });
            AddMiracle(game, 5, 3, RessourceType.CultWater, 2, new AddPlayerActionAction()
            {
                NewAction = new EarnChosenCultAction() { Amount = 1, Marker = MarkerType.MiracleAction, Preconditions = new List<PreconditionBase>() { new CanIncreaseCultPrecondition() } }
            });
            AddMiracle(game, 6, 3, RessourceType.CultEarth, 2, new AddIncomeActionAction() { IncomeAction = Earn(IncomeSource.Miracle6, RessourceType.Worker, 1, RessourceType.ManaPool1, 1) });
            AddMiracle(game, 7, 3, RessourceType.CultAir, 2, new AddIncomeActionAction() { IncomeAction = Earn(IncomeSource.Miracle7, RessourceType.ManaPool1, 4) });
            AddMiracle(game, 8, 3, RessourceType.CultFire, 1, new AddIncomeActionAction() { IncomeAction = Earn(IncomeSource.Miracle8, RessourceType.Coin, 3) });
            AddMiracle(game, 9, 3, RessourceType.CultWater, 1, new AddActionTypeTriggerActionAction()
            {
                ActionType = ActionType.UpgradeToTradeHouse,
                NewAction = new EarnScoreAction() { Amount = 3, IncomeSource = IncomeSource.Miracle9 }
            });
            AddMiracle(game, 10, 3, RessourceType.CultAir, 1, new AddActionTypeTriggerActionAction()
            {
                ActionType = ActionType.Pass,
                NewAction = new MiracleTradehouseSpecialAction() { Preconditions = new List<PreconditionBase>() { Min(true, RessourceType.Tradehouses, 1) } }
            });
            AddMiracle(game, 11, 3, RessourceType.CultEarth, 1, new AddActionTypeTriggerActionAction()
            {
                ActionType = ActionType.PlaceHouse,
                NewAction = new EarnScoreAction() { Amount = 2, IncomeSource = IncomeSource.Miracle11 }
            });
        }

        private static void AddMiracle(Game game, int id, int copies, RessourceType cult, int steps, params TXMActionBase[] effects)
        {
            // UsageAmount holds the number of copies. The id is also the income-source offset from
            // Miracle0, and storing by id replaces any earlier miracle with the same id.
            Miracle miracle = new Miracle() { Id = id, UsageAmount = copies };
            miracle.Actions.Add(Earn(IncomeSource.Miracle0 + id, cult, steps));
            miracle.Actions.AddRange(effects);
            game.AllMiracles[id] = miracle;
        }

        /// <summary>
        /// Each city bonus gives score and a key (for step 10 of a cult) with its reward.
        /// </summary>
        private static void CreateCityBoni(Game game)
        {
            // List position equals Id here, which the ship-bonus line below relies on when it
            // indexes the list.
            game.AllCityBoni = new List<CityBonus>()
            {
                City(0, 2, 5, RessourceType.Coin, 6),
                City(1, 2, 7, RessourceType.Worker, 2),
                City(2, 2, 9, RessourceType.Priest, 1),
                City(3, 2, 6, RessourceType.ManaPool1, 8),
                City(4, 2, 8, RessourceType.CultFire, 1, RessourceType.CultWater, 1, RessourceType.CultEarth, 1, RessourceType.CultAir, 1),
                City(5, 1, 4),
                City(6, 1, 11),
                City(7, 1, 2, RessourceType.CultFire, 2, RessourceType.CultWater, 2, RessourceType.CultEarth, 2, RessourceType.CultAir, 2)
            };
            // City 5 also raises the ship bonus by 1; this is added by list index after the bonus
            // is built.
            game.AllCityBoni[5].Actions.Add(new AddShipBonusAction() { Amount = 1 });
        }

        private static CityBonus City(int id, int copies, int score, params object[] reward)
        {
            // Income sources from City0 on must follow one another for this id offset to give each
            // city its own source.
            IncomeSource source = IncomeSource.City0 + id;
            // The key pair is put in front of the reward pairs. For example, City(0, 2, 5, Coin,
            // 6) yields score 5 and one gain of 1 Key and 6 coins. Cities 5 and 6 pass no reward,
            // so they give only the key and their score.
            object[] withKey = new object[reward.Length + 2];
            withKey[0] = RessourceType.Key;
            withKey[1] = 1;
            reward.CopyTo(withKey, 2);
            CityBonus city = new CityBonus() { Id = id, BonusLeft = copies };
            city.Actions.Add(new EarnScoreAction() { Amount = score, IncomeSource = source });
            city.Actions.Add(Earn(source, withKey));
            return city;
        }

        /// <summary>
        /// Four slots a cult: the first gives 3 steps, the others 2.
        /// </summary>
        private static List<PriestSlot> PriestSlots()
        {
            return new List<PriestSlot>()
            {
                new PriestSlot() { CultEarned = 3 },
                new PriestSlot() { CultEarned = 2 },
                new PriestSlot() { CultEarned = 2 },
                new PriestSlot() { CultEarned = 2 }
            };
        }

        /// <summary>
        /// A gain from pairs of (RessourceType, int).
        /// </summary>
        internal static EarnRessourceAction Earn(IncomeSource source, params object[] pairs)
        {
            // Pairs are read two at a time. An odd count throws on the last read of pairs[i + 1],
            // and a repeated RessourceType keeps only its last amount.
            EarnRessourceAction earn = new EarnRessourceAction() { RessourceDict = new Dictionary<RessourceType, int>(), IncomeSource = source };
            for (int i = 0; i < pairs.Length; i += 2)
            {
                earn.RessourceDict[(RessourceType)pairs[i]] = (int)pairs[i + 1];
            }
            return earn;
        }

        private static MinRessourcesPrecondition Min(bool disallowPower, RessourceType ressource, int amount)
        {
            // Builds a one-entry minimum; DisallowPower is passed through as given.
            return new MinRessourcesPrecondition() { DisallowPower = disallowPower, MinRessources = new Dictionary<RessourceType, int>() { { ressource, amount } } };
        }

        /// <summary>
        /// A priest gained from power must still be in the supply.
        /// </summary>
        private static MinRessourcesPrecondition PriestLeft()
        {
            // Requires at least 1 PriestsLeft, with DisallowPower set.
            return Min(true, RessourceType.PriestsLeft, 1);
        }
    }
}
