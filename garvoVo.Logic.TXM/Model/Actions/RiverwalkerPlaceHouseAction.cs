using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Riverwalkers build a house next to a river, paying BuildHouseAction.PaymentDict.
    /// </summary>
    [Serializable]
    public class RiverwalkerPlaceHouseAction : TXMActionBase
    {
        public RiverwalkerPlaceHouseAction()
        {
            Type = ActionType.RiverwalkerPlaceHouse;
        }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new RiverwalkerPlaceHouseAction();
        }
    }
}
