/*
 * DLC item whose activation action calls Init on the DLC manager for the TXM game, player and
 * statistics types, reached through zfMonoBehaviourSingleton.
 */
using garvoVo.Logic.TXM.EmbeddedMaps;
using garvoVo.Logic.TXM.Model;

using garvoVo.BaseLogic.BaseModel;
using Assets._GarvoVoLibs.Net;
using UnityEngine;

public class TXMDLC : DLCBase
{
    protected override void ActivateAction()
    {
        zfMonoBehaviourSingleton<DLCManagerBase<global::garvoVo.Logic.TXM.Model.Game, global::garvoVo.Logic.TXM.Model.Player, global::garvoVo.Logic.TXM.Model.Statistics>>._.Init();
    }
}
