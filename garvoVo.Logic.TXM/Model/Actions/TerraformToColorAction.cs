/*
 * Describes a terraform that always turns a field to one colour, and lets the action system
 * duplicate and compare it value by value. Copy builds a new instance from a given one and gives
 * it fresh cost dictionaries through the inherited CopyDict. SameOwnData compares the same six
 * values, with the two dictionaries going through the inherited SameDict.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model.Map;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Terraforms a chosen field to TargetColor for ShovelCost shovels. The additional costs (may be null) are surcharges of the volcano factions.
    /// </summary>
    [Serializable]
    public class TerraformToColorAction : TXMActionBase
    {
        public TerraformToColorAction()
        {
            // The constructor fixes Type, so every instance carries ActionType.TerraformToColor
            // without the caller setting it.
            Type = ActionType.TerraformToColor;
        }

        public int FreeShovels { get; set; }
        public int ShovelCost { get; set; }
        public FieldColor TargetColor { get; set; }
        public bool EndOfRound { get; set; }
        public Dictionary<RessourceType, int> AdditionalUnownedCost { get; set; }
        public Dictionary<RessourceType, int> AdditionalOwnedCost { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            // The cast throws InvalidCastException when action belongs to another action class, so
            // callers must pass a TerraformToColorAction.
            TerraformToColorAction source = (TerraformToColorAction)action;
            return new TerraformToColorAction()
            {
                FreeShovels = source.FreeShovels,
                ShovelCost = source.ShovelCost,
                TargetColor = source.TargetColor,
                EndOfRound = source.EndOfRound,
                AdditionalUnownedCost = CopyDict(source.AdditionalUnownedCost),
                AdditionalOwnedCost = CopyDict(source.AdditionalOwnedCost)
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            // Only this class's own values are compared here, and a different action class makes
            // the cast throw.
            TerraformToColorAction o = (TerraformToColorAction)other;
            return FreeShovels == o.FreeShovels
                && ShovelCost == o.ShovelCost
                && TargetColor == o.TargetColor
                && EndOfRound == o.EndOfRound
                && SameDict(AdditionalUnownedCost, o.AdditionalUnownedCost)
                && SameDict(AdditionalOwnedCost, o.AdditionalOwnedCost);
        }
    }
}
