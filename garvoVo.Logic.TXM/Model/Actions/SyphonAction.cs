using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// The builder's reward when neighbours took power (Cultists, Shapeshifters).
    /// </summary>
    [Serializable]
    public class SyphonAction : TXMActionBase
    {
        public SyphonAction()
        {
            Type = ActionType.Syphon;
        }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new SyphonAction();
        }
    }
}
