using System;
using System.Linq;
using garvoVo.Logic.TXM.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The city tiles: the bonuses left, and the choice of one when a player founds a city.
/// </summary>
public class CitiesManager : zfMonoBehaviourSingleton<CitiesManager>
{
    public GameObject Panel;

    public Text CitiesText;

    private Action<int> onclickAction;

    public void Init(Game game, Action<int> onclickAction)
    {
        this.onclickAction = onclickAction;
        CitiesText.text = string.Join("\n", game.AllCityBoni.Select((bonus, index) => index + ": " + bonus.Actions.FirstOrDefault()?.Type + " (" + bonus.BonusLeft + " left)").ToArray());
        Panel.SetActive(true);
    }

    public void CityBonusClicked(int index)
    {
        if (onclickAction == null)
            return;
        var action = onclickAction;
        onclickAction = null;
        Hide();
        action(index);
    }

    public void Hide()
    {
        Panel.SetActive(false);
    }
}
