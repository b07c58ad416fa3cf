using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player action screen: the main actions of a turn with their costs, each started by its button
/// through the MessageManager. Power actions and exchanges have their own panels; a priest goes from here
/// or from the cult board.
/// </summary>
public class ActionViewManager : zfMonoBehaviourSingleton<ActionViewManager>
{
    public GameObject Panel;

    /// <summary>
    /// The actions of the shown player and what each costs.
    /// </summary>
    public Text ActionsText;

    private Guid playerId;

    public void Init(Player player)
    {
        playerId = player.Id;
        var game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
        ActionsText.text = AvailableActions(player, game);
        Panel.SetActive(true);
    }

    public void Hide()
    {
        Panel.SetActive(false);
    }

    /// <summary>
    /// The player's main actions with their costs, one a line.
    /// </summary>
    public string AvailableActions(Player player, Game game)
    {
        var lines = new List<string>();
        lines.Add(Line("Terraform and build", player.TerraformAction));
        lines.Add(Line("Build a Tradehouse", player.BuildTradeHouseAction));
        lines.Add(Line("Build a Temple", player.BuildTempleAction));
        lines.Add(Line("Build a Castle", player.BuildCastleAction));
        lines.Add(Line("Build a Sanctuary", player.BuildSanctuaryAction));
        int level = player.CurrentBoat - player.MinBoat;
        if (player.CurrentBoat < player.MaxBoat && level >= 0 && level < player.UpgradeBoatActions.Count)
            lines.Add(Line("Upgrade the ship", player.UpgradeBoatActions[level]));
        if (player.ShovelWorkerCost > player.MinShovelWorkerCost)
            lines.Add(Line("Upgrade digging", player.UpgradeShovelAction));
        for (int i = 0; i < player.AdditionalActions.Count; i++)
            if (!player.AdditionalActions[i].Exhausted)
                lines.Add(Line("Special action " + i + ": " + player.AdditionalActions[i].Type, player.AdditionalActions[i]));
        for (int i = 0; i < player.FactionActions.Count; i++)
            if (!player.FactionActions[i].Exhausted)
                lines.Add(Line("Faction action " + i + ": " + player.FactionActions[i].Type, player.FactionActions[i]));
        lines.Add(Line("Send a priest to a cult", GameLogicController.GetSendPriestAction(player, true)));
        lines.Add("Pass");
        return string.Join("\n", lines.Where(l => l != null).ToArray());
    }

    private static string Line(string name, TXMActionBase action)
    {
        if (action == null)
            return null;
        return name + " - " + CostStringCreator.Instance.CreateCostString(action.PaymentDict).Replace("\n", " ");
    }

    private void Request(Action<Guid> request)
    {
        Hide();
        request(playerId == Guid.Empty ? GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data.CurrentPlayer : playerId);
    }

    public void TerraformClicked()
    {
        Request(id => MessageManager._.RequestTerraform(id));
    }

    /// <summary>
    /// buildingType: the name of the building to upgrade to (Tradehouse, Temple, Castle, Sanctuary).
    /// </summary>
    public void UpgradeBuildingClicked(string buildingType)
    {
        var type = (BuildingType)Enum.Parse(typeof(BuildingType), buildingType);
        Request(id => MessageManager._.RequestUpgradeBuilding(id, type));
    }

    public void UpgradeShipClicked()
    {
        Request(id => MessageManager._.RequestUpgradeShip(id));
    }

    public void UpgradeShovelClicked()
    {
        Request(id => MessageManager._.RequestUpgradeShovel(id));
    }

    public void SpecialActionClicked(int actionIndex)
    {
        Request(id => MessageManager._.RequestSpecialAction(id, actionIndex, false));
    }

    public void FactionActionClicked(int actionIndex)
    {
        Request(id => MessageManager._.RequestFactionAction(id, actionIndex));
    }

    /// <summary>
    /// The rules then ask for the cult, on the cult board.
    /// </summary>
    public void PlacePriestClicked()
    {
        Request(id => MessageManager._.RequestPlacePriest(id));
    }

    public void PassClicked()
    {
        Request(id => MessageManager._.RequestPass(id));
    }
}
