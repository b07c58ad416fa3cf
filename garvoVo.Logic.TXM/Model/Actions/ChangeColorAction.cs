using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Asks for the new colour of the colourless faction.
    /// </summary>
    [Serializable]
    public class ChangeColorAction : TXMActionBase
    {
        public ChangeColorAction()
        {
            Type = ActionType.ChangeColor;
        }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new ChangeColorAction();
        }
    }
}
