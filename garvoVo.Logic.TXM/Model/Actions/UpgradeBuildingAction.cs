/*
 * Describes upgrading one building type to another, with a coin cost when no foreign building is
 * adjacent. It gives the action system a value-by-value Copy and a comparison of those same three
 * values.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Upgrades a building of FromBuilding to ToBuilding; NoNeighborCoinCost is due when no foreign building is next to it.
    /// </summary>
    [Serializable]
    public class UpgradeBuildingAction : TXMActionBase
    {
        public UpgradeBuildingAction()
        {
            // The constructor fixes Type at ActionType.UpgradeBuilding for every instance.
            Type = ActionType.UpgradeBuilding;
        }

        public BuildingType FromBuilding { get; set; }
        public BuildingType ToBuilding { get; set; }
        public int NoNeighborCoinCost { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            // The cast throws InvalidCastException for any other action class.
            UpgradeBuildingAction source = (UpgradeBuildingAction)action;
            return new UpgradeBuildingAction()
            {
                FromBuilding = source.FromBuilding,
                ToBuilding = source.ToBuilding,
                NoNeighborCoinCost = source.NoNeighborCoinCost
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            UpgradeBuildingAction o = (UpgradeBuildingAction)other;
            return FromBuilding == o.FromBuilding
                && ToBuilding == o.ToBuilding
                && NoNeighborCoinCost == o.NoNeighborCoinCost;
        }
    }
}
