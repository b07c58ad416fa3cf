using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Asks for the colour that Volcano, Ice or Colorless stands for.
    /// </summary>
    [Serializable]
    public class SetVulcanColorAction : TXMActionBase
    {
        public SetVulcanColorAction()
        {
            Type = ActionType.SetVulcanColor;
        }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new SetVulcanColorAction();
        }
    }
}
