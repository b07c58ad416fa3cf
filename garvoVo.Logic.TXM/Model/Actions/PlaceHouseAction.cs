using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Builds a house on TargetFieldId and offers power to the neighbours. Player.BuildHouseAction is one of these.
    /// </summary>
    [Serializable]
    public class PlaceHouseAction : TXMActionBase
    {
        public PlaceHouseAction()
        {
            Type = ActionType.PlaceHouse;
        }

        public int TargetFieldId { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            PlaceHouseAction source = (PlaceHouseAction)action;
            return new PlaceHouseAction()
            {
                TargetFieldId = source.TargetFieldId
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            PlaceHouseAction o = (PlaceHouseAction)other;
            return TargetFieldId == o.TargetFieldId;
        }
    }
}
