using System;
using garvoVo.Logic.TXM.Model;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Gives a player of a game a faction: its creator fills the player, the home colour is
    /// reserved and the start score is set.
    /// </summary>
    public static class FactionFactory
    {
        /// <summary>
        /// The colour that Ice, Volcano or Colorless stands for is reserved by its own choice, not
        /// here. The start score is the map's when the game uses map scores, 20 otherwise.
        /// </summary>
        public static void AddFactionToPlayer(Game game, Player player, FactionType faction)
        {
            switch (faction)
            {
                case FactionType.Auren: AurenCreator.Create(player, true); break;
                case FactionType.Witches: WitchesCreator.Create(player, true); break;
                case FactionType.Alchemists: AlchemistsCreator.Create(player, true); break;
                case FactionType.Darklings: DarklingsCreator.Create(player, true); break;
                case FactionType.Halflings: HalflingsCreator.Create(player, true); break;
                case FactionType.Cultists: CultistsCreator.Create(player, true); break;
                case FactionType.Engineers: EngineersCreator.Create(player, true); break;
                case FactionType.Dwarves: DwarvesCreator.Create(player, true); break;
                case FactionType.Mermaids: MermaidsCreator.Create(player, true); break;
                case FactionType.Swarmlings: SwarmlingsCreator.Create(player, true); break;
                case FactionType.ChaosMagicians: ChaosMagiciansCreator.Create(player, true); break;
                case FactionType.Giants: GiantsCreator.Create(player, true); break;
                case FactionType.Fakirs: FakirsCreator.Create(player, true); break;
                case FactionType.Nomads: NomadsCreator.Create(player, true); break;
                case FactionType.IceMaidens: IceMaidensCreator.Create(player, true); break;
                case FactionType.Yetis: YetisCreator.Create(player, true); break;
                case FactionType.Dragonlords: DragonlordsCreator.Create(player, true); break;
                case FactionType.Acolytes: AcolytesCreator.Create(player, true); break;
                case FactionType.Riverwalkers: RiverwalkersCreator.Create(player, true); break;
                case FactionType.Shapeshifters: ShapeshiftersCreator.Create(player, true); break;
                default:
                    throw new Exception("No faction " + faction);
            }
            if (!game.ReservedColors.Contains(player.Homefield))
            {
                game.ReservedColors.Add(player.Homefield);
            }
            int startScore;
            player.Score = game.UseMapScores && game.Map.StartScores.TryGetValue(faction, out startScore) ? startScore : 20;
            player.ScoreDetail.TotalScore = player.Score;
        }
    }
}
