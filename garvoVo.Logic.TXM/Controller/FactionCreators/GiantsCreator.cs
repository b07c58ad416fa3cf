using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Giants: every terraform takes 2 shovels to wasteland (ActionController); the castle gives 2 free shovels each round and 4 power of income.
    /// </summary>
    public static class GiantsCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.Giants);
            SetCults(player, 1, 0, 0, 1);
            SetCastleIncome(player, RessourceType.ManaPool1, 4);
            player.TerraformAction = new TerraformAction()
            {
                Preconditions = new List<PreconditionBase>() { new EmptyFieldInreachPrecondition(), new CanAffordShovelOrHousePrecondition() { Amount = 2, ShovelOnly = true } }
            };
            AddCastleFactionAction(player, new TerraformAction() { FreeAmount = 2, Preconditions = new List<PreconditionBase>() { new EmptyFieldInreachPrecondition() { FreeShovel = true } } });
        }
    }
}
