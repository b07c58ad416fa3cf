using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Asks for a field and builds a house on it at no cost.
    /// </summary>
    [Serializable]
    public class PlaceHouseFreelyAction : TXMActionBase
    {
        public PlaceHouseFreelyAction()
        {
            Type = ActionType.PlaceHouseFreely;
        }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new PlaceHouseFreelyAction();
        }
    }
}
