using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Map;

namespace garvoVo.Logic.TXM.Messages.Signals
{
    // A local player's answers to the prompts of an online game, queued by MessageManager.RequestCompleteChoose*
    // beside the action signals of the Request*Commands and sent with them in the turn's EndTurnSignal.

    [Serializable]
    public class RequestCompleteChooseFactionSignal : IddNetSignal
    {
        public FactionType FactionType { get; set; }
    }

    [Serializable]
    public class RequestCompleteChooseRessourceSignal : IddNetSignal
    {
        public RessourceType ChosenRessource { get; set; }
    }

    [Serializable]
    public class RequestCompleteChooseIntegerSignal : IddNetSignal
    {
        public int Id { get; set; }
    }

    [Serializable]
    public class RequestCompleteChooseInteger2Signal : IddNetSignal
    {
        public int ChosenInteger1 { get; set; }
        public int ChosenInteger2 { get; set; }
    }

    [Serializable]
    public class RequestCompleteChooseColorSignal : IddNetSignal
    {
        public FieldColor FieldColor { get; set; }
    }

    [Serializable]
    public class RequestCompleteChooseBooleanSignal : IddNetSignal
    {
        public bool Boolean { get; set; }
    }
}
