using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Returns the player's scroll and takes a new one.
    /// </summary>
    [Serializable]
    public class ExchangeRoundScrollAction : TXMActionBase
    {
        public ExchangeRoundScrollAction()
        {
            Type = ActionType.ExchangeRoundScroll;
        }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new ExchangeRoundScrollAction();
        }
    }
}
