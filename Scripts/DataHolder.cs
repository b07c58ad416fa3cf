using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.AI;
using garvoVo.Logic.TXM.Model;

/// <summary>
/// State of the headless AI match (AITestingMain): the game, its message manager and the AI that plays
/// each player.
/// </summary>
public class DataHolder : zfMonoBehaviourSingleton<DataHolder>
{
    public Game Game;

    public ITXMMessageManager MessageManager;

    public Dictionary<Guid, ItxmAI> PlayerAIs = new Dictionary<Guid, ItxmAI>();
}
