using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Mermaids: shipping 1 to 5; a river field may join a city; the castle gives a free shipping level and 4 power of income; the sanctuary costs 8 coins.
    /// </summary>
    public static class MermaidsCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.Mermaids);
            player.Ressources[(int)RessourceType.ManaPool1] = 3;
            player.Ressources[(int)RessourceType.ManaPool2] = 9;
            SetCults(player, 0, 2, 0, 0);
            SetBoats(player, 1, 5);
            SetUpgradeCost(player.BuildSanctuaryAction, 4, 8);
            SetCastleIncome(player, RessourceType.ManaPool1, 4);
            AddFactionAction(player, new MermaidCityConnectionAction() { Preconditions = new List<PreconditionBase>() { new MermaidCityConnectionPrecondition() } });
            player.BuildCastleAction.FollowUpActions.Add(new NextUpgradeBoatAction() { Preconditions = new List<PreconditionBase>() { new BoatUpdateLeftPrecondition() } });
        }
    }
}
