/*
 * Binds the shared AI holder base to this game's AI and Game types.
 */
using Assets.Scripts.AIBehaveRuntime;
using garvoVo.Logic.TXM.AI;
using garvoVo.Logic.TXM.Model;

public class AIHolder : AIHolderBase<IAIObject<ItxmAI, Game>, ItxmAI, Game>
{
}
