using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// The next shipping level at no cost.
    /// </summary>
    [Serializable]
    public class NextUpgradeBoatAction : TXMActionBase
    {
        public NextUpgradeBoatAction()
        {
            Type = ActionType.NextUpgradeBoat;
        }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new NextUpgradeBoatAction();
        }
    }
}
