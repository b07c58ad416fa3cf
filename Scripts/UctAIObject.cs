/*
 * Wraps a TXMUctAI built from the inspector settings Iterations, TimeBased and Time. The first or
 * a forced three-argument Init builds it for the given game. The one-argument Init builds it
 * lazily from the current game's data, and ResetInitialization clears the flag so the next Init
 * rebuilds the AI.
 */
using garvoVo.Logic.TXM.AI;
using garvoVo.Logic.TXM.Model;
using UnityEngine;
using GameHolderSingleton = zfMonoBehaviourSingleton<GameHolderBase<garvoVo.Logic.TXM.Model.Game, garvoVo.Logic.TXM.Model.Player, garvoVo.Logic.TXM.Model.Statistics>>;

public class UctAIObject : MonoBehaviour, IAIObject<ItxmAI, Game>
{
    private bool initialized;

    public ItxmAI AI { get; private set; }

    public int Iterations;

    public bool TimeBased;

    public float Time;

    public void Init(int playernumber, Game game, bool forceinit)
    {
        if (initialized && !forceinit)
        {
            return;
        }
        initialized = true;
        // The settings are read only at creation, so changing Iterations, TimeBased or Time later
        // has no effect until the object is reset and initialized again.
        AI = new TXMUctAI(false, game, Iterations, TimeBased, Time);
    }

    public void Init(int playernumber)
    {
        if (!initialized)
        {
            // Forces creation with the current game's data; if there is no current game, reading
            // Data on the null result throws.
            Init(playernumber, GameHolderSingleton.Instance.GetCurrentGameData().Data, true);
        }
    }

    public void ResetInitialization()
    {
        initialized = false;
    }
}
