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
        /// The colour the player builds on: for colourless factions the colour that Colorless stands for.
        /// </summary>
        public static FieldColor HomeColor(Player player, Game game)
        {
            return player.Homefield == FieldColor.Colorless ? game.ColorToColorless : player.Homefield;
        }

        /// <summary>
        /// The CanBuildOn ability that unlocks a terrain colour; null for any other colour.
        /// </summary>
        public static SpecialAbility? BuildAbility(FieldColor color)
        {
            switch (color)
            {
                case FieldColor.Desert: return SpecialAbility.CanBuildOnDesert;
                case FieldColor.Fields: return SpecialAbility.CanBuildOnFields;
                case FieldColor.Swamp: return SpecialAbility.CanBuildOnSwamp;
                case FieldColor.Lake: return SpecialAbility.CanBuildOnLake;
                case FieldColor.Forest: return SpecialAbility.CanBuildOnForest;
                case FieldColor.Mountain: return SpecialAbility.CanBuildOnMountain;
                case FieldColor.Wasteland: return SpecialAbility.CanBuildOnWasteland;
                default: return null;
            }
        }

        /// <summary>
        /// Whether the player may build on the colour: the home colour or a colour unlocked by a
        /// CanBuildOn ability.
        /// </summary>
        public static bool CanBuildOnColor(Player player, FieldColor color, Game game)
        {
            SpecialAbility? ability = BuildAbility(color);
            return color == HomeColor(player, game) || ability.HasValue && player.SpecialAbilities.Contains(ability.Value);
        }

        /// <summary>
        /// Throws unless the player may build on the field's colour. Ice and volcano fields are
        /// turned to that colour before this check.
        /// </summary>
        public static void CheckPlayerFieldColor(Player player, MapField field, Game game)
        {
            if (!CanBuildOnColor(player, field.Color, game))
            {
                throw new Exception(player.Faction + " cannot build on " + field.Color + " field " + field.Id);
            }
        }
    }
}
