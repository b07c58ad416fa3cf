using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Asks for two fields and builds a bridge between them.
    /// </summary>
    [Serializable]
    public class PlaceBridgeAction : TXMActionBase
    {
        public PlaceBridgeAction()
        {
            Type = ActionType.PlaceBridge;
        }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new PlaceBridgeAction();
        }
    }
}
