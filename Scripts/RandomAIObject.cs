using System;
using garvoVo.Logic.TXM.AI;
using garvoVo.Logic.TXM.Model;
using UnityEngine;

public class RandomAIObject : MonoBehaviour, IAIObject<ItxmAI, Game>
{
    bool initialized;

    public ItxmAI AI { get; private set; }

    /// <summary>
    /// Repeat calls keep the existing AI unless forceinit is true; otherwise a new TXMRandomAI
    /// bound to the given game replaces it, and playernumber is not used.
    /// </summary>
    public void Init(int playernumber, Game game, bool forceinit)
    {
        if (initialized && !forceinit)
            return;
        initialized = true;
        AI = new TXMRandomAI(game);
    }

    public void Init(int playernumber)
    {
        // The one-argument overload only checks state, so the game overload must run first.
        if(!initialized)
            throw new Exception("Should be initialized at this point");
    }

    /// <summary>
    /// Afterwards the one-argument Init throws until the game overload runs again and builds a
    /// fresh AI.
    /// </summary>
    public void ResetInitialization()
    {
        initialized = false;
    }
}
