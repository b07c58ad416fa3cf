/*
 * Keeps an array of player panels in the same order as the game's PlayerOrder, and pushes player
 * data, resource changes and score changes into them. Lookups by player id call
 * PlayerOrder.IndexOf and use that position as the panel index, so the array must stay aligned
 * with PlayerOrder. Reorder restores that alignment after the order changes, and the bulk
 * UpdateData fills or hides panels by position.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using garvoVo.Logic.TXM.Model;

public class PlayerInfosManager : zfMonoBehaviourSingleton<PlayerInfosManager> {

	[SerializeField]
	private PlayerInfo[] playerInfos;

	public void UpdateData(bool skipscore) {
		Game data = GameHolder.Instance.GetCurrentGameData().Data;
		
		// Panels beyond the player count, or whose player has no faction, are hidden
		// rather than filled.
		for (int i = 0; i < playerInfos.Length; i++) {
			if (i < data.Players.Count && data.Players[data.PlayerOrder[i]].Faction != FactionType.None) {
				playerInfos[i].gameObject.SetActive(true);
				playerInfos[i].SetData (data.Players[data.PlayerOrder[i]], data.CurrentPlayer == data.PlayerOrder[i], skipscore);
				// Each refresh sends the panel's source display to its "Exit" state and resets
				// CurrentSource to None, so no income source stays shown from an earlier update.
				playerInfos[i].Source.StartTransition("Exit");
				playerInfos[i].CurrentSource = garvoVo.Logic.TXM.Model.Actions.IncomeSource.None;
			}
			else {
				playerInfos[i].gameObject.SetActive(false);
			}
		}
	}

	public PlayerInfo GetPlayerInfo(Guid id)
	{
		var playerindex = GameHolder.Instance.GetCurrentGameData().Data.PlayerOrder.IndexOf (id);
		return playerInfos [playerindex];
	}

	public Promises.Promise UpdateData(Guid playerId, Dictionary<RessourceType, int> earnedRessources, bool inverted) {
		Game data = GameHolder.Instance.GetCurrentGameData().Data;
		var playerIndex = data.PlayerOrder.IndexOf (playerId);
		// Cult values are refreshed before the panel starts adding resources, and the caller gets
		// the panel's own promise.
		CultsManager._.UpdateValues();
		return playerInfos [playerIndex].AddData (earnedRessources, inverted);
	}
	public Promises.Promise UpdateScore(Guid playerId, int amount, bool inverted) {
		Game data = GameHolder.Instance.GetCurrentGameData().Data;
		var playerIndex = data.PlayerOrder.IndexOf (playerId);
		return playerInfos [playerIndex].AddScore (amount, inverted);
	}
	public void Reorder() {
		Game data = GameHolder.Instance.GetCurrentGameData().Data;
		
		for (int i = 0; i < data.PlayerOrder.Count; i++) {
			var id = data.PlayerOrder[i];
			// Swapping puts the panel for PlayerOrder[i] at slot i. For an order of [B, A] with
			// panels [A, B], i=0 finds B at j=1 and gives [B, A], then i=1 swaps A with itself.
			for (int j = 0; j < playerInfos.Length; j++) {
				var playerinfo = playerInfos[j];
				if (playerinfo.player.Id == id)
				{
					playerinfo.transform.SetSiblingIndex(i);
					var oldInstance = playerInfos[i];
					playerInfos[i] = playerinfo;
					playerInfos[j] = oldInstance;
					break;
				}
			}
		}
	}
}
