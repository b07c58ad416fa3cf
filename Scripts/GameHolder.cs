/*
 * Fixes the shared game holder to this game's model types.
 */
using Assets._GarvoVoLibs.Analytics;
using garvoVo.Logic.TXM;
using garvoVo.Logic.TXM.Model;

public class GameHolder : GameHolderBase<Game, Player, Statistics>
{
}
