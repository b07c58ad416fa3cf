/*
 * Backs the new-game options screen by mirroring four toggles into PlayerPrefs: the map choice
 * under the key Map, and the Expansion and MapScore flags stored as 1 or 0. Local and custom game
 * setup both run the base setup first and then restore the toggles from the saved values, so the
 * screen shows the last choices. Each toggle handler plays a click sound before saving.
 */
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using garvoVo.BaseLogic.Profile;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.TurnSteps;
using UnityEngine;
using UnityEngine.UI;

public class TXMNewGameManager : NewGameManager
{
    public Toggle BasicToggle;
    public Toggle LoonLakesToggle;

    public Toggle ExpansionToggle;
    public Toggle MapScoreToggle;


    public void ToggleLoonLakes(bool value)
    {
        MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        // Only a toggle turning on writes the map. Turning off leaves the saved value as it was,
        // until another map toggle turns on and replaces it.
        if (value)
        {
            PlayerPrefs.SetString("Map", "LoonLakes");
        }
    }

    public void ToggleBasic(bool value)
    {
        MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        if (value)
        {
            PlayerPrefs.SetString("Map", "Map1");
        }
    }

    public override void InitLocalGame()
    {
        base.InitLocalGame();
        InitToggles();
    }

    public override void InitCustomGame()
    {
        base.InitCustomGame();
        InitToggles();
    }

    private void InitToggles()
    {
        // With no saved map the default is Map1, so Basic is on. A saved name matching neither map
        // leaves both map toggles off.
        var mapName = PlayerPrefs.GetString("Map", "Map1");
        BasicToggle.isOn = mapName == "Map1";
        LoonLakesToggle.isOn = mapName == "LoonLakes";
        
        // Missing keys default to 1, so both options start on. Any stored value other than 1
        // counts as off.
        ExpansionToggle.isOn = 1 == PlayerPrefs.GetInt("Expansion", 1);
        MapScoreToggle.isOn = 1 == PlayerPrefs.GetInt("MapScore", 1);
    }

    public void ToggleExpansion(bool value)
    {
        MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        if (value)
        {
            PlayerPrefs.SetInt("Expansion", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Expansion",0);
        }
    }

    public void ToggleMapScore(bool value)
    {
        MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        if (value)
        {
            PlayerPrefs.SetInt("MapScore", 1);
        }
        else
        {
            PlayerPrefs.SetInt("MapScore",0);
        }
    }
}
