/*
 * Runs a game for a single computer player with no display attached. Each Interaction override
 * only queues a closure that asks Ai for an answer, so no AI code runs while the controller is
 * raising a prompt. A driver drains the queue by calling RunNextQueuedCommand, which runs one
 * prompt per call. The AI answers through the Request overrides, which hand Game, the answer and
 * this manager to GameLogicController. Any prompts the controller raises next come back here and
 * join the queue.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Map;

namespace garvoVo.Logic.TXM.AI
{
	/// <summary>
	/// The message manager of a game played only by one AI: every prompt of Game is queued for Ai,
	/// and every answer goes straight to GameLogicController with Game. Nothing is shown.
	/// </summary>
	public class AIMessageManager : TXMDummyMessageManager
	{
		/// <summary>
		/// Ai is read when each queued prompt runs, not when it is queued, so it must be set before
		/// the first RunNextQueuedCommand call. If it is replaced between calls, every prompt still
		/// waiting goes to the new AI.
		/// </summary>
		public ItxmAI Ai;
		public Game Game;
		/// <summary>
		/// Prompts waiting to be answered. Each one reads Game when it runs, not when it is queued.
		/// </summary>
		public Queue<Action> QueuedCommands = new Queue<Action>();
		/// <summary>
		/// True while RunNextQueuedCommand is inside a prompt, so that a nested call does not start
		/// the next one.
		/// </summary>
		public bool RunningCommand;

		/// <summary>
		/// Runs at most one prompt per call, oldest first, and returns at once on an empty queue.
		/// The answer goes through a Request method to GameLogicController, which may queue more
		/// prompts; those wait for a later call, so a driver keeps calling this until
		/// QueuedCommands is empty.
		/// </summary>
		public void RunNextQueuedCommand()
		{
			if (QueuedCommands.Count == 0 || RunningCommand)
				return;
			RunningCommand = true;
			// The prompt is dequeued before it is invoked, so any prompt it causes is queued
			// behind the ones already waiting rather than in front of them.
			Action currentAction = QueuedCommands.Dequeue();
			currentAction.Invoke();
			RunningCommand = false;
		}

		public override void ToggleVerboseMode(bool active)
		{
			// Only stores the flag on the base class; nothing in this class reads it.
			Verbose = active;
		}

		#region Interaction

		public override void InteractionChooseVulcanColor(Guid playerId)
		{
			// Only playerId is captured here; the Player is looked up in Game.Players when the
			// prompt runs. The other Interaction methods follow the same pattern.
			QueuedCommands.Enqueue(() => Ai.ChooseVulcanColor(Game, Game.Players[playerId], this));
		}

		public override void InteractionPlaceHouseFreely(Guid playerId)
		{
			QueuedCommands.Enqueue(() => Ai.PlaceHouseFreely(Game, Game.Players[playerId], this));
		}

		public override void InteractionExchangeScroll(Guid playerId)
		{
			QueuedCommands.Enqueue(() => Ai.ExchangeScroll(Game, Game.Players[playerId], this));
		}

		public override void InteractionChoseMiracle(Guid playerId)
		{
			QueuedCommands.Enqueue(() => Ai.ChoseMiracle(Game, Game.Players[playerId], this));
		}

		public override void InteractionPlayerTurn(Guid playerId, bool noanimation, bool delay)
		{
			QueuedCommands.Enqueue(() => Ai.PlayerTurn(Game, Game.Players[playerId], this));
		}

		public override void InteractionChoseBuildingToUpgrade(Guid playerId, BuildingType fromBuilding, BuildingType toBuilding)
		{
			QueuedCommands.Enqueue(() => Ai.ChoseBuildingToUpgrade(fromBuilding, toBuilding, Game, Game.Players[playerId], this));
		}

		public override void InteractionOptional(Guid playerId, string locaString, int locaValue)
		{
			QueuedCommands.Enqueue(() => Ai.Optional(locaString, locaValue, Game, Game.Players[playerId], this));
		}

		public override void InteractionPlacePriestForCult(Guid playerId)
		{
			QueuedCommands.Enqueue(() => Ai.PlacePriestForCult(Game, Game.Players[playerId], this));
		}

		public override void InteractionSpendPriestForCult(Guid playerId)
		{
			QueuedCommands.Enqueue(() => Ai.SpendPriestForCult(Game, Game.Players[playerId], this));
		}

		public override void InteractionPlaceBridge(Guid playerId)
		{
			QueuedCommands.Enqueue(() => Ai.PlaceBridge(Game, Game.Players[playerId], this));
		}

		public override void InteractionChooseTerraformField(Guid playerId, bool endOfRound)
		{
			// endOfRound is fixed when the prompt is queued, while Game and the Player are read
			// only when it runs.
			QueuedCommands.Enqueue(() => Ai.ChooseTerraformField(Game, Game.Players[playerId], this, endOfRound));
		}

		public override void InteractionChooseTerraformColor(Guid playerId, int fieldid, int freeshovels, bool endOfRound)
		{
			// fieldid, freeshovels and endOfRound are captured at queue time and passed to the AI
			// unchanged.
			QueuedCommands.Enqueue(() => Ai.ChooseTerraformColor(Game, Game.Players[playerId], this, fieldid, freeshovels, endOfRound));
		}

		public override void InteractionEarnChosenCult(Guid playerId, int amount)
		{
			QueuedCommands.Enqueue(() => Ai.EarnChosenCult(Game, Game.Players[playerId], this, amount));
		}

		public override void InteractionChooseNewPlacementSpecialAbility(Guid playerId)
		{
			QueuedCommands.Enqueue(() => Ai.ChooseNewPlacementSpecialAbility(Game, Game.Players[playerId], this));
		}

		public override void InteractionChooseNewHomeColor(Guid playerId)
		{
			QueuedCommands.Enqueue(() => Ai.ChooseNewHomeColor(Game, Game.Players[playerId], this));
		}

		public override void InteractionChoseCityBonus(Guid playerId)
		{
			QueuedCommands.Enqueue(() => Ai.ChoseCityBonus(Game, Game.Players[playerId], this));
		}

		public override void InteractionTeleport(Guid playerId)
		{
			QueuedCommands.Enqueue(() => Ai.Teleport(Game, Game.Players[playerId], this));
		}

		public override void InteractionChooseFaction(Guid playerId)
		{
			QueuedCommands.Enqueue(() => Ai.ChooseFaction(Game, Game.Players[playerId], this));
		}

		public override void InteractionMermaidCityConnectionAction(Guid activeplayerId)
		{
			QueuedCommands.Enqueue(() => Ai.MermaidCityConnection(Game, Game.Players[activeplayerId], this));
		}

		public override void InteractionPayChosenCult(Guid playerId)
		{
			QueuedCommands.Enqueue(() => Ai.PayChosenCult(Game, Game.Players[playerId], this));
		}

		public override void InteractionRiverwalkerPlaceHouse(Guid playerId)
		{
			QueuedCommands.Enqueue(() => Ai.RiverwalkerPlaceHouse(Game, Game.Players[playerId], this));
		}

		#endregion

		#region Request

		public override void RequestCompleteChooseColor(FieldColor fieldColor, Guid playerId)
		{
			// The call is synchronous: the controller applies the answer before this method
			// returns. It receives this manager, so any follow-up prompt it raises is queued here.
			GameLogicController.RequestCompleteChooseColor(Game, fieldColor, playerId, this);
		}

		public override void RequestCompleteChooseInteger(int id, Guid playerId)
		{
			GameLogicController.RequestCompleteChooseInteger(Game, id, playerId, this);
		}

		public override void RequestCompleteChooseBoolean(bool boolean, Guid playerId)
		{
			GameLogicController.RequestCompleteChooseBoolean(Game, boolean, playerId, this);
		}

		public override void RequestCompleteChooseRessource(RessourceType chosenRessource, Guid playerId)
		{
			GameLogicController.RequestCompleteChooseRessource(Game, chosenRessource, playerId, this);
		}

		public override void RequestCompleteChooseInteger2(int chosenInteger1, int chosenInteger2, Guid playerId)
		{
			// The two integers reach the controller in the order given; TXMRandomAI sends a bridge
			// as its key and then its value.
			GameLogicController.RequestCompleteChooseInteger2(Game, chosenInteger1, chosenInteger2, playerId, this);
		}

		public override void RequestCompleteChooseFaction(FactionType factionType, Guid playerId)
		{
			GameLogicController.RequestCompleteChooseFaction(Game, factionType, playerId, this);
		}

		public override void RequestTerraform(Guid playerId)
		{
			GameLogicController.RequestTerraform(Game, playerId, this);
		}

		public override void RequestPass(Guid playerId)
		{
			GameLogicController.RequestPass(Game, playerId, this);
		}

		public override void RequestUpgradeBuilding(Guid playerId, BuildingType buildingType)
		{
			GameLogicController.RequestUpgradeBuilding(Game, playerId, buildingType, this);
		}

		/// <summary>
		/// actionIndex is passed on unchanged; the controller decides which power action it
		/// selects.
		/// </summary>
		public override void RequestPowerAction(Guid playerId, int actionIndex)
		{
			GameLogicController.RequestPowerAction(Game, playerId, actionIndex, this);
		}

		public override void RequestSpecialAction(Guid playerId, int actionIndex, bool priority)
		{
			GameLogicController.RequestSpecialAction(Game, playerId, actionIndex, this);
		}

		public override void RequestUpgradeShovel(Guid playerId)
		{
			GameLogicController.RequestUpgradeShovel(Game, playerId, this);
		}

		public override void RequestUpgradeShip(Guid playerId)
		{
			GameLogicController.RequestUpgradeShip(Game, playerId, this);
		}

		public override void RequestPlacePriest(Guid playerId)
		{
			GameLogicController.RequestPlacePriest(Game, playerId, this);
		}

		public override void RequestSpendPriest(Guid playerId)
		{
			GameLogicController.RequestSpendPriest(Game, playerId, this);
		}

		public override void RequestExchangeAction(Guid playerId, int actionIndex, bool priority)
		{
			GameLogicController.RequestExchangeAction(Game, playerId, actionIndex, this);
		}

		public override void RequestFactionAction(Guid playerId, int actionIndex)
		{
			GameLogicController.RequestFactionAction(Game, playerId, actionIndex, this);
		}

		#endregion
	}
}
