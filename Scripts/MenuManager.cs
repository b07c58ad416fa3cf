/*
 * Adapts the shared menu screen manager to this game. It shows the menu's extra backgrounds while
 * hiding the main game screen. It also builds the game-specific setup data for a new game from
 * saved player preferences, and that setup data is handed back to the analytics hook when a local
 * or custom game starts.
 */
using System;
using System.Collections.Generic;
using Assets._GarvoVoLibs;
using Assets._GarvoVoLibs.Analytics;
using Assets._GarvoVoLibs.BaseController.udp;
using Assets._GarvoVoLibs.IronSourceABVSpecific;
using Assets._GarvoVoLibs.Net;
using Assets.Newtonsoft.Json;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.UIScripts;
using Assets.Standard_Assets.ddUiHolders;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.Implementations.Net;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.Profile;
using garvoVo.Logic.TXM;
using garvoVo.Logic.TXM.AI;
using garvoVo.Logic.TXM.EmbeddedMaps;
using garvoVo.Logic.TXM.Model;
using Promises;
using UnityEngine;
using Random = UnityEngine.Random;
using I2.Loc;



public class MenuManager : MenuScreenManagerBase<Game, Player,Statistics >
{
    public GameObject AdditionalBackgrounds;
    

    protected override void AdditionalSetup()
    {
        // Both optional objects are null-checked, while the main game screen object itself is
        // deactivated in every case.
        if (AdditionalBackgrounds != null)
        {
            AdditionalBackgrounds.SetActive(true);
        }
        if (MainGameScreenManager.Instance.AdditionalCanvas != null)
        {
            MainGameScreenManager.Instance.AdditionalCanvas.SetActive(false);
        }
        MainGameScreenManager.Instance.gameObject.SetActive(false);
    }

    protected override IAdditionalGameData CreateAdditionalGameData(bool stripped)
    {
        var additionalGameData = new TXMAdditionalGameData();
        additionalGameData.FireAndIceExpansion = false;
        additionalGameData.SelectionMode = FactionSelectionMode.Linear;
        // A stripped copy skips reading the map descriptor, but the map name is still stored below
        // from the same preference.
        if (!stripped)
        {
            additionalGameData.MapDescriptor = MapReader.ReadMap(MessageManager.Instance.GameAssembly,
                                        (source) => JsonHelper.Deserialize<Dictionary<FactionType, int>>(source),
                                        PlayerPrefs.GetString("Map", "Map1"));
        }
        additionalGameData.MapName = PlayerPrefs.GetString("Map", "Map1");
        // Unity's integer Range excludes the maximum, so the seed lies in 0 to Int32.MaxValue - 1.
        additionalGameData.RandomSeed = Random.Range(0,Int32.MaxValue);
        // Both flags default to true when the preference was never saved, since the default 1
        // compares equal to 1.
        additionalGameData.KeepPassOrder = PlayerPrefs.GetInt("Expansion", 1) == 1;
        additionalGameData.UseMapScores = PlayerPrefs.GetInt("MapScore", 1) == 1;
        
        return additionalGameData;
    }

    protected override void LocalOrCustomGameStartedAnalytics( IAdditionalGameData addData, GameType gameType)
    {
        // The cast throws if a different additional-data type is passed in.
        var additionalGameData = (TXMAdditionalGameData)addData;
        if (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
        {
            
        }
    }
}
