using System;
using garvoVo.Logic.TXM.Model.Map;

namespace garvoVo.Logic.TXM.Model.Controllers
{
    /// <summary>
    /// Creates players and checks where a player may build.
    /// </summary>
    public static class PlayerController
    {
        /// <summary>
        /// A player with no faction yet (Faction and Homefield None, no round scroll) and every
        /// collection allocated.
        /// </summary>
        public static Player CreatePlayer(string name, Guid id, bool isAI)
        {
            return new Player()
            {
                Name = name,
                Id = id,
                IsAI = isAI
            };
        }

        /// <summary>
        /// Throws unless the player may build on the field's colour: the home colour (the colour
        /// that Colorless stands for, for colourless factions) or a colour unlocked by a CanBuildOn
        /// ability. Ice and volcano fields are turned to that colour before this check.
        /// </summary>
        public static void CheckPlayerFieldColor(Player player, MapField field, Game game)
        {
            FieldColor home = player.Homefield == FieldColor.Colorless ? game.ColorToColorless : player.Homefield;
            if (field.Color == home)
            {
                return;
            }
            SpecialAbility ability;
            switch (field.Color)
            {
                case FieldColor.Desert: ability = SpecialAbility.CanBuildOnDesert; break;
                case FieldColor.Fields: ability = SpecialAbility.CanBuildOnFields; break;
                case FieldColor.Swamp: ability = SpecialAbility.CanBuildOnSwamp; break;
                case FieldColor.Lake: ability = SpecialAbility.CanBuildOnLake; break;
                case FieldColor.Forest: ability = SpecialAbility.CanBuildOnForest; break;
                case FieldColor.Mountain: ability = SpecialAbility.CanBuildOnMountain; break;
                case FieldColor.Wasteland: ability = SpecialAbility.CanBuildOnWasteland; break;
                default: throw new Exception(player.Faction + " cannot build on " + field.Color + " field " + field.Id);
            }
            if (!player.SpecialAbilities.Contains(ability))
            {
                throw new Exception(player.Faction + " cannot build on " + field.Color + " field " + field.Id);
            }
        }
    }
}
