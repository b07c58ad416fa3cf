/*
 * Supplies a TXMTestAI through the AI object interface. The first Init, or any forced Init,
 * creates a fresh AI and ignores the player number and game. The one-argument Init only checks
 * that this has happened.
 */
using garvoVo.Logic.TXM.AI;
using garvoVo.Logic.TXM.Model;
using System;
using UnityEngine;

public class TestAIObject : MonoBehaviour, IAIObject<ItxmAI, Game>
{
    private bool initialized;

    public ItxmAI AI { get; private set; }

    public void Init(int playernumber, Game game, bool forceinit)
    {
        if (initialized && !forceinit)
        {
            return;
        }
        initialized = true;
        AI = new TXMTestAI();
    }

    public void Init(int playernumber)
    {
        if (!initialized)
        {
            throw new Exception("Should be initialized at this point");
        }
    }

    /// <summary>
    /// Leaves the flag set, so later unforced Inits keep the existing AI.
    /// </summary>
    public void ResetInitialization()
    {
    }
}
