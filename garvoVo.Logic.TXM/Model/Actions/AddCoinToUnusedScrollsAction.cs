using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Adds a coin to every scroll nobody holds.
    /// </summary>
    [Serializable]
    public class AddCoinToUnusedScrollsAction : TXMActionBase
    {
        public AddCoinToUnusedScrollsAction()
        {
            Type = ActionType.AddCoinToUnusedScrolls;
        }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new AddCoinToUnusedScrollsAction();
        }
    }
}
