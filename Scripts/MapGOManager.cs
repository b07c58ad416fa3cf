using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Map;
using Promises;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The board: one MapFieldGO per land field of the game's map (built by MapGenerator), the fields a
/// prompt lets the player click, and the shortcuts to the actions the current player can take.
/// </summary>
public class MapGOManager : zfMonoBehaviourSingleton<MapGOManager>
{
    /// <summary>
    /// What the player is asked to click.
    /// </summary>
    public Text PromptText;

    /// <summary>
    /// The actions the current player can start from the board.
    /// </summary>
    public Text ShortcutsText;

    public Dictionary<int, MapFieldGO> Fields = new Dictionary<int, MapFieldGO>();

    /// <summary>
    /// Builds the board of a game: the tiles, their colours and buildings.
    /// </summary>
    public void Init(Game game)
    {
        MapGenerator._.Generate(game.Map);
        Fields.Clear();
        // The generator spawns one tile per field, in the order of the map's fields.
        var mapFields = game.Map.Fields.Values.ToList();
        for (int i = 0; i < mapFields.Count && i < MapGenerator._.transform.childCount; i++)
        {
            var tile = MapGenerator._.transform.GetChild(i).gameObject;
            if (mapFields[i].Color == FieldColor.River)
                continue;
            var fieldGO = tile.GetComponent<MapFieldGO>() ?? tile.AddComponent<MapFieldGO>();
            if (fieldGO.image == null)
                fieldGO.image = tile.GetComponent<SpriteRenderer>() ?? tile.AddComponent<SpriteRenderer>();
            fieldGO.Data = mapFields[i];
            Fields[mapFields[i].Id] = fieldGO;
            Terraform(mapFields[i].Id, mapFields[i].Color);
            if (mapFields[i].Building != BuildingType.None)
                fieldGO.AddBuilding(mapFields[i].Building, game.Players[mapFields[i].Owner].Faction, null);
        }
        ClearFocus();
    }

    /// <summary>
    /// Lets the player click one of the fields (all land fields when selectable is null); the click
    /// answers the prompt with the field's id.
    /// </summary>
    public void ChooseField(Guid playerId, string text, Func<MapField, bool> selectable)
    {
        Focus(text, selectable, id => MessageManager._.RequestCompleteChooseInteger(id, playerId));
    }

    /// <summary>
    /// Lets the player click the two fields that a bridge joins; a pair the rules refuse is chosen
    /// again from the first field.
    /// </summary>
    public void ChooseBridge(Guid playerId, string text)
    {
        Focus(text, null, first => Focus(text + " (second field)", null, second =>
        {
            ChooseBridge(playerId, text);
            MessageManager._.RequestCompleteChooseInteger2(first, second, playerId);
        }));
    }

    private void Focus(string text, Func<MapField, bool> selectable, Action<int> onclick)
    {
        PromptText.text = text;
        foreach (var field in Fields.Values)
        {
            bool active = selectable == null || selectable(field.Data);
            field.SetFocus(active, active ? onclick : null);
        }
    }

    public void ClearFocus()
    {
        PromptText.text = string.Empty;
        foreach (var field in Fields.Values)
            field.SetFocus(false, null);
    }

    /// <summary>
    /// The same as clicking the field's tile.
    /// </summary>
    public void FieldClicked(int fieldId)
    {
        Fields[fieldId].OnPointerClick(null);
    }

    public void AddBuilding(int fieldId, BuildingType buildingType, FactionType faction, Deferred<Exception> def)
    {
        Fields[fieldId].AddBuilding(buildingType, faction, def);
    }

    /// <summary>
    /// The tile takes the colour; its name tells the field and its colour.
    /// </summary>
    public void Terraform(int fieldId, FieldColor newColor)
    {
        Fields[fieldId].ChageColorInOne(newColor);
        Fields[fieldId].gameObject.name = "Field " + fieldId + " " + newColor;
    }

    public void ShowBridge(int fromFieldId, int toFieldId, FactionType faction)
    {
        BridgeGO bridge;
        if (Fields[fromFieldId].Bridges.TryGetValue(toFieldId, out bridge))
            bridge.ShowCenterPiece(true, faction);
    }

    /// <summary>
    /// Shows the actions the player can start now; the action screen (ActionViewManager) starts them.
    /// </summary>
    public void SetAllShortcuts(Player player, Game game)
    {
        var gameData = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData();
        bool canAct = game.GamePhase == GamePhases.Action && game.CurrentPlayer == player.Id && !game.TurnActionTaken
            && game.RoundDescription.ActionToComplete == null && gameData.LocalPlayers.Contains(player.Id);
        ShortcutsText.text = canAct ? ActionViewManager._.AvailableActions(player, game) : string.Empty;
    }
}
