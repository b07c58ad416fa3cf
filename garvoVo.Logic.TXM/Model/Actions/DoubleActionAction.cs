using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Gives the player two actions in a row.
    /// </summary>
    [Serializable]
    public class DoubleActionAction : TXMActionBase
    {
        public DoubleActionAction()
        {
            Type = ActionType.DoubleAction;
        }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new DoubleActionAction();
        }
    }
}
