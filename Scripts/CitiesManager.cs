using System;
using System.Linq;
using Assets.Scripts.Commands.Displays;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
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
        CitiesText.text = string.Join("\n", game.AllCityBoni.Select((bonus, index) => index + ": " + string.Join(", ", bonus.Actions.Select(Gives).ToArray()) + " (" + bonus.BonusLeft + " left)").ToArray());
        Panel.SetActive(true);
    }

    /// <summary>
    /// What a bonus gives: points, resources, or the kind of its action.
    /// </summary>
    private static string Gives(TXMActionBase action)
    {
        if (action is EarnScoreAction)
            return ((EarnScoreAction)action).Amount + " points";
        if (action is EarnRessourceAction)
            return DisplayCommandBase.List(((EarnRessourceAction)action).RessourceDict);
        return action.Type.ToString();
    }

    /// <summary>
    /// The choice answers the prompt; the panel stays until the rules take it (DisplayCityBonusSelectedCommand).
    /// </summary>
    public void CityBonusClicked(int index)
    {
        if (onclickAction != null)
            onclickAction(index);
    }

    public void Hide()
    {
        onclickAction = null;
        Panel.SetActive(false);
    }
}
