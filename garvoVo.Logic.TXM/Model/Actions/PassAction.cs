using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Passes for the rest of the round and exchanges the scroll.
    /// </summary>
    [Serializable]
    public class PassAction : TXMActionBase
    {
        public PassAction()
        {
            Type = ActionType.Pass;
        }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new PassAction();
        }
    }
}
