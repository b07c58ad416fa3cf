using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Builds a house on a field in teleport range, paying the teleport cost.
    /// </summary>
    [Serializable]
    public class TeleportAction : TXMActionBase
    {
        public TeleportAction()
        {
            Type = ActionType.Teleport;
        }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new TeleportAction();
        }
    }
}
