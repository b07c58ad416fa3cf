using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Recomputes the fields in reach of the player.
    /// </summary>
    [Serializable]
    public class UpdateMapAction : TXMActionBase
    {
        public UpdateMapAction()
        {
            Type = ActionType.UpdateMap;
        }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new UpdateMapAction();
        }
    }
}
