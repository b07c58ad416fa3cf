/*
 * Turns game decisions into integer slots of one flat action space laid out by MasterActionNum,
 * whose last member NUM_MASTER_ACTIONS (297) is the size of that space. Each enum member is the
 * previous one plus a block width, and each helper returns a block start plus an offset such as a
 * map location, cult, color or list position. MasterPlayerTurn classifies whole turn actions by
 * searching the player, power and exchange action lists in a fixed order. Several helpers share a
 * block, so a slot alone does not say which helper produced it. initializeBridgeIndexDict must
 * fill the static bridge table before MasterPlaceBridge is called.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;
using garvoVo.Logic.TXM.Model.Preconditions;


namespace garvoVo.Logic.TXM.AI
{
    
    static class MasterAction
    {
        /// <summary>
        /// Block starts computed from the widths: ChooseLocation 7, ChooseScroll 120, ChooseMiracle
        /// 130, ChooseCity 142, AcceptPower 150, PlaceSpendPriestCult 180, PlaceBridge 184,
        /// TerraColor 219, ChooseFaction 235, PowerAction 257, ExchangeAction 270,
        /// RiverwalkUnlockAction 287, PassAction 294. Changing one width shifts every later value
        /// and with it the columns of the RAVE tables.
        /// </summary>
        public enum MasterActionNum:int
        {     
            ChooseAvailColor = 0, //Choose a fieldcolor from 0-6

            ChooseLocation = ChooseAvailColor + 7, //chose a location
            ChooseScroll = ChooseLocation + 113  , //choose a scroll from 0-9
            ChooseMiracle = ChooseScroll + 10, //choose a miracle
            ChooseCity = ChooseMiracle+12,//choose a city
            AcceptPower = ChooseCity+8, 
            BuildAfterTerra = AcceptPower + 18,
            OptionalAdditionalTerra = BuildAfterTerra + 2,
            FoundMermaidTown = OptionalAdditionalTerra + 2, //true or false
            DarklingOptional=FoundMermaidTown + 2,
            ShapeshiftSpendOrBurn = DarklingOptional +   2,
            RiverwalkerSpecialPlacement = ShapeshiftSpendOrBurn + 2,
            PlaceSpendPriestCult = RiverwalkerSpecialPlacement + 2,
            PlaceBridge = PlaceSpendPriestCult + 4, //two locations for place bridge


            /// <summary>
            /// Leaves 35 bridge slots, 184 to 218, so indices from bridgeIndexDict above 34 would
            /// land in the TerraColor block.
            /// </summary>
            TerraColor =  PlaceBridge+35,//chose a fieldcolor for terraform
            AdvanceCult = TerraColor+8, //chose to advance in a cult
            AcolytePayCult = AdvanceCult + 4, //chose to pay in a cult
            ChooseFaction =  AcolytePayCult + 4,

            UpgradeBoat = ChooseFaction+20, 
            UpgradeShovel = UpgradeBoat+1,


            PowerAction = UpgradeShovel + 1, //power actions
            
            DoTerraformOrBuildHouse= PowerAction+ 6,
            UpgradeBuildingAction = DoTerraformOrBuildHouse+1,
            SpadeScrollAction = UpgradeBuildingAction+4,
            CultScrollAction=SpadeScrollAction+1,
            ExchangeAction = CultScrollAction+1,
            CultMiracleAction = ExchangeAction+5,
            AlchemistAction = CultMiracleAction + 1,

            ChaosMagicianAction = AlchemistAction + 2,
            EngineerAction =  ChaosMagicianAction + 1,
            GiantAction = EngineerAction + 1,
            NomadAction =  GiantAction + 1,
            SwarmlingAction =  NomadAction + 1,
            MermaidConnectionAction = SwarmlingAction + 1,
            WitchesAction = MermaidConnectionAction + 1,
            ShapeshiftAction = WitchesAction + 1,
            AurenAction = ShapeshiftAction + 1,
            RiverwalkUnlockAction = AurenAction + 1,

            /// <summary>
            /// Seven slots from 287 to 293 follow RiverwalkUnlockAction: Riverwalker faction
            /// actions add their AdditionalActions position here, and
            /// MasterChooseNewPlacementSpecialAbility adds a color value here.
            /// </summary>
            PassAction = RiverwalkUnlockAction +   7,
            PlacePriest=PassAction +1,
            SpendPriest=PlacePriest+1,

            NUM_MASTER_ACTIONS =SpendPriest+1
        }

        /// <summary>
        /// Maps a directed field pair, encoded as 1000*from+to, to a bridge index that both
        /// directions share. The table is static, so every caller sees the one built for the last
        /// game passed to initializeBridgeIndexDict.
        /// </summary>
        public static Dictionary<int, int> bridgeIndexDict = new Dictionary<int, int>();

        public static void initializeBridgeIndexDict(Game game)
        {
            bridgeIndexDict.Clear();
            int i = 0;
            foreach (KeyValuePair<int, MapField> field in game.Map.Fields)
            {
                foreach (int neighbor in field.Value.BridgesIds)
                {
                    // Hands out a new index the first time a pair is seen from its lower-numbered
                    // field; with fields 3 and 8 bridged, visiting 3 stores key 3008 under the
                    // next index. Keys stay distinct only while field ids are below 1000.
                    if (neighbor > field.Key)
                    {
                        bridgeIndexDict.Add(1000*field.Key+neighbor, i);
                        i++;
                    }
                    else
                    {
                        // The reverse direction reuses the index already stored, so visiting 8
                        // stores key 8003 with the same value as 3008. This lookup throws if the
                        // lower-numbered field was not enumerated before the higher one.
                        bridgeIndexDict.Add(1000 * field.Key + neighbor, bridgeIndexDict[1000*neighbor+field.Key]);
                    }
                }
            }
        }

        public static int MasterChooseVulcanColor(FieldColor color)
        {
            return (int)color;
        }

        
        public static int MasterPlaceHouseFreely(int location)
        {
            return (int)(MasterActionNum.ChooseLocation + location);
        }
        public static int MasterExchangeScroll(Game game, int scroll)
        {
            // Uses the scroll's Type, not its position in RoundScrolls, so scrolls of equal type
            // map to the same slot.
            int scrollType = game.RoundScrolls[scroll].Type;
            return (int)(MasterActionNum.ChooseScroll + scrollType); 
        }
        public static int MasterChoseMiracle(int mir)
        {
            return (int)(MasterActionNum.ChooseMiracle + mir);
        }
        
        /// <summary>
        /// Checks run in order: the fixed action types first, then the player's AdditionalActions
        /// (scroll, miracle and faction actions), then game.PowerActions, then building types, then
        /// game.ExchangeActions, then priest actions. The first match wins, and an action matched
        /// by none throws.
        /// </summary>
        public static int MasterPlayerTurn(Game game, Player player, TXMActionBase action)
        {
            if (ActionType.Pass == action.Type)
            {
                return (int)MasterActionNum.PassAction;
            }
            if (ActionType.UpgradeBoat == action.Type)
            {
                return (int)MasterActionNum.UpgradeBoat;
            }
            if (ActionType.UpgradeShovel == action.Type)
            {
                return (int)MasterActionNum.UpgradeShovel;
            }
            


            // i stays -1 when a list has no match, and every later i >= 0 test relies on this
            // because the same variable carries through each search.
            int i = -1;
            for (int j = 0; j < player.AdditionalActions.Count; j++)
            {
                if (player.AdditionalActions[j].SameData(action))
                {
                    i = j;
                    break;
                }
            }
            if (i >= 0)
            {
                if (action.Marker == MarkerType.ScrollAction)
                {
                    if (action.Type == ActionType.Terraform)
                    {
                        return (int)MasterActionNum.SpadeScrollAction;
                    }
                    if (action.Type == ActionType.EarnChosenCult)
                    {
                        return (int)MasterActionNum.CultScrollAction;
                    }
                        
                    throw new Exception("unknown scroll action");
                }
                if (action.Marker == MarkerType.MiracleAction)
                {
                    if (action.Type == ActionType.EarnChosenCult)
                    {
                        return (int)MasterActionNum.CultMiracleAction;
                    }
                    throw new Exception("unknown miracle action");
                }
                if (action.Marker == MarkerType.FactionAction)
                {
                    switch (player.Faction)
                    {
                        case FactionType.ChaosMagicians:
                            return (int)MasterActionNum.ChaosMagicianAction;
                        case FactionType.Engineers:
                            return (int)MasterActionNum.EngineerAction;
                        case FactionType.Giants:
                            return (int)MasterActionNum.GiantAction;
                        case FactionType.Nomads:
                            return (int)MasterActionNum.NomadAction;
                        case FactionType.Swarmlings:
                            return (int)MasterActionNum.SwarmlingAction;
                        case FactionType.Mermaids:
                            return (int)MasterActionNum.MermaidConnectionAction;
                        case FactionType.Witches:
                            return (int)MasterActionNum.WitchesAction;
                        case FactionType.Shapeshifters:
                            return (int)MasterActionNum.ShapeshiftAction;
                        case FactionType.Auren:
                            return (int)MasterActionNum.AurenAction;
                        case FactionType.Riverwalkers:
                            // Riverwalkers may hold several faction actions, so their position in
                            // AdditionalActions is added; the first one gives 287.
                            return (int)MasterActionNum.RiverwalkUnlockAction+i;
                        default:
                            throw new Exception("Unknown faction action");
                    }
                }
                throw new Exception("Unmatched action. Marker: "+action.Marker+" Type: "+action.Type+" Faction: "+player.Faction);
            }

            for (int j = 0; j < game.PowerActions.Count; j++)
            {
                if (game.PowerActions[j].SameData(action))
                {
                    i = j;
                    break;
                }
            }


            if (i >= 0)
            {
                // The position in game.PowerActions selects one of six slots, 257 to 262.
                return (int)MasterActionNum.PowerAction + i;
            }
            // Plain house placement and both terraform forms share the single slot 263.
            if (action.Type == ActionType.PlaceHouse || action.Type == ActionType.Terraform ||
                action.Type == ActionType.TerraformToColor)
            {
                return (int)MasterActionNum.DoTerraformOrBuildHouse;
            }
            if (action.Type == ActionType.UpgradeBuilding)
            {
                // Subtracting 1 maps a ToBuilding whose int value is 1 to 264; the block has four
                // slots, so values 1 to 4 fit.
                return (int)MasterActionNum.UpgradeBuildingAction + (int)((UpgradeBuildingAction)action).ToBuilding - 1;
            }
            for (int k = 0; k < game.ExchangeActions.Count; k++)
            {
                if (game.ExchangeActions[k].SameData(action))
                {
                    i = k;
                    break;
                }
            }
            if (i >= 0)
            {
                switch (action.enumerableNumber)
                {
                    case EnumerableActions.CoinForScore:
                    case EnumerableActions.ScoreForCoin:
                        // The offset from CoinForScore picks 276 or 277, which needs the two
                        // members to be adjacent in EnumerableActions.
                        return (int)MasterActionNum.AlchemistAction+(int)action.enumerableNumber - (int)EnumerableActions.CoinForScore;
                    case EnumerableActions.PowerForPriest:
                    case EnumerableActions.PowerForWorker:
                    case EnumerableActions.PowerForCoin:
                    case EnumerableActions.PriestForWorker:
                    case EnumerableActions.WorkerForCoin:
                        // The offset from PowerForPriest fills the five slots 270 to 274, so these
                        // five members need consecutive values starting at PowerForPriest.
                        return (int)MasterActionNum.ExchangeAction + (int)action.enumerableNumber - (int)EnumerableActions.PowerForPriest;
                    default:
                        throw new Exception("Unknown exchange action");
                }
            }
            if ( ActionType.SpendPriestForCult == action.Type)
            {
                return (int)MasterActionNum.SpendPriest;
            }
            if (ActionType.PlacePriestForCult == action.Type)
            {
                return (int)MasterActionNum.PlacePriest;
            }
            throw new Exception("Unable to match action type");
        }

        public static int MasterChoseBuildingToUpgrade(int location)
        {
            return (int)(MasterActionNum.ChooseLocation + location);
        }


        /// <summary>
        /// Maps an accept-or-decline offer, identified by its localization key, to a two-slot
        /// block: declining gives the block start and accepting adds 1. The power offer is the
        /// exception and uses an 18-slot block.
        /// </summary>
        public static int MasterOptional(string locaString, int locaValue, Game game, Player player, bool acceptOffer)
        {
            if (locaString == "Optional_EarnNeighboringMana")
            {
                // The amount offered is one more than the score threshold of the round's first
                // precondition, which must be a MinScorePrecondition or the cast throws.
                int manaAmount = 1 + ((MinScorePrecondition)game.RoundDescription.ActionToComplete.Preconditions[0]).Amount;
                FactionType faction = game.Players[game.Map.Fields[locaValue].Owner].Faction;
                bool isCultFaction = !game.RoundDescription.AlreadyGettingMana && (faction == FactionType.Acolytes || faction == FactionType.Cultists);
                int index;
                if (!isCultFaction)
                {
                    // Other factions use indices 0 to 3 for amounts 2 to 5, with anything above 5
                    // counted as 5. With Amount 2, manaAmount is 3 and the index is 1.
                    index = Math.Min(5, manaAmount) - 2;
                }
                else
                {
                    // Acolytes and Cultists use indices 4 to 8 for amounts 1 to 5 when they are
                    // not already gaining power.
                    index = Math.Min(5, manaAmount) - 1 + 4;
                }
                if (acceptOffer)
                {
                    // Accepting shifts the index into the upper nine slots, so the Amount 2
                    // example above yields 150 + 10 = 160.
                    index += 9;
                }
                return (int)(MasterActionNum.AcceptPower + index);
            }
            if (locaString == "OptionalPlaceHouse")
            {
                return (int)MasterActionNum.BuildAfterTerra + (acceptOffer?1:0);
            }
            if (locaString == "Optional_DarklingCastle")
            {
                throw new Exception("Not optional anymore");
            }
            if (locaString == "Optional_AddPlacementSpecialAbility")
            {
                return (int)MasterActionNum.RiverwalkerSpecialPlacement + (acceptOffer ? 1 : 0);
            }
            if (locaString == "OptionalAdditionalTerraform")
            {
                return (int)MasterActionNum.OptionalAdditionalTerra + (acceptOffer ? 1 : 0);
            }
            if (locaString == "Optional_SpendOrBurnPower")
            {
                return (int)MasterActionNum.ShapeshiftSpendOrBurn + (acceptOffer ? 1 : 0);
            }
            throw new Exception("Unknown string");
        }

        public static int MasterPlacePriestForCult(RessourceType cult)
        {
            // The cult offset from CultFire gives four slots, 180 to 183. MasterSpendPriestForCult
            // returns the same slots, so placing and spending on one cult are not told apart here.
            int i = (int)cult - (int)RessourceType.CultFire;
            return (int)(MasterActionNum.PlaceSpendPriestCult + i);
        }

        public static int MasterSpendPriestForCult(RessourceType cult)
        {
            int i = (int)cult - (int)RessourceType.CultFire;
            return (int)MasterActionNum.PlaceSpendPriestCult + i;
        }

        public static int MasterPlaceBridge(int loc1, int loc2)
        {
            // Throws KeyNotFoundException when the pair has no bridge or initializeBridgeIndexDict
            // was not run for this map. Both directions give the same slot.
            int i = bridgeIndexDict[1000*loc1+loc2];
            return (int)(MasterActionNum.PlaceBridge + i);
        }

        public static int MasterChooseTerraformField(int location)
        {
            return (int)(MasterActionNum.ChooseLocation + location);
        }

        public static int MasterChooseTerraformColor(FieldColor color)
        {
            // Ice takes the last of the eight TerraColor slots, 226, rather than its own enum
            // value.
            if (color == FieldColor.Ice)
            {
                return (int)MasterActionNum.TerraColor + 7;
            }
            return (int)MasterActionNum.TerraColor + (int)color;
        }

        public static int MasterEarnChosenCult(RessourceType cult)
        {
            int i = (int)cult - (int)RessourceType.CultFire;
            return (int)(MasterActionNum.AdvanceCult + i);
        }

        public static int MasterChooseNewPlacementSpecialAbility(FieldColor color)
        {
            // Shares the 287 to 293 range with Riverwalker faction actions.
            return (int)MasterActionNum.RiverwalkUnlockAction + (int)color;
        }

        public static int MasterChooseNewHomeColor(FieldColor color)
        {
            // Returns the raw color value, landing in ChooseAvailColor slots 0 to 6, as
            // MasterChooseVulcanColor does.
            return (int)color;
        }

        public static int MasterChoseCityBonus(int city)
        {
            return (int)MasterActionNum.ChooseCity + city;
        }

        public static int MasterChooseFaction(FactionType faction)
        {
            return (int)MasterActionNum.ChooseFaction + (int)faction;
        }

        public static int MasterTeleport(int location)
        {
            return (int)MasterActionNum.ChooseLocation + location;
        }

        public static int MasterMermaidCityConnection(int location)
        {
            return (int)MasterActionNum.ChooseLocation + location;
        }

        public static int MasterPayChosenCult(RessourceType cult)
        {
            int i = (int)cult - (int)RessourceType.CultFire;
            return (int)(MasterActionNum.AcolytePayCult + i);
        }

        public static int MasterRiverwalkerPlaceHouse(int location)
        {
            return (int)MasterActionNum.ChooseLocation + location;
        }
    }
}
