/*
 * Action data holding a resource-to-amount dictionary; Copy gives the copy its own dictionary, and
 * SameOwnData compares entries with SameDict.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Replaces the teleport cost.
    /// </summary>
    [Serializable]
    public class ChangeTeleportCostAction : TXMActionBase
    {
        public ChangeTeleportCostAction()
        {
            Type = ActionType.ChangeTeleportCost;
        }

        public Dictionary<RessourceType, int> NewCosts { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            ChangeTeleportCostAction source = (ChangeTeleportCostAction)action;
            return new ChangeTeleportCostAction()
            {
                NewCosts = CopyDict(source.NewCosts)
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            ChangeTeleportCostAction o = (ChangeTeleportCostAction)other;
            // SameDict treats null and empty dictionaries as equal.
            return SameDict(NewCosts, o.NewCosts);
        }
    }
}
