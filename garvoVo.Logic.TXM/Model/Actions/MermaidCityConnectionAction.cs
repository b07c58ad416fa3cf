using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Asks for a river field that joins a city.
    /// </summary>
    [Serializable]
    public class MermaidCityConnectionAction : TXMActionBase
    {
        public MermaidCityConnectionAction()
        {
            Type = ActionType.MermaidCityConnection;
        }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new MermaidCityConnectionAction();
        }
    }
}
