/*
 * Drives one power action tile. Init works out, from the game phase, the player and the action's
 * preconditions, whether a click selects the action or only shows its info, and whether the tile
 * is greyed out. OnClick passes the tile's index back to whichever callback Init chose.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using UnityEngine;
using UnityEngine.UI;

public class PowerActionData : MonoBehaviour {
  [SerializeField]
  private GameObject cover;
  [SerializeField]
  private Button actionButton;
  [SerializeField]
  private Image owner;

  /// <summary>
  /// Holds either the select callback or the info callback, as picked in Init.
  /// </summary>
  Action<int> onClickAction;
  int index;

  public void Init(TXMActionBase action, Player currentPlayer, Action<int> onClickAction, Action<int> infoAction, int index) {
    var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
    this.index = index;
    // Works on a copy so the power discount below never changes the shared game action.
    var actionCopy = TXMActionBase.CopyAction(action);
    // With DiscountedSpecialActions, both the ManaPool3 payment and the ManaPool3 minimum drop by
    // one, e.g. 4 becomes 3. This expects the first precondition to be a MinRessourcesPrecondition
    // and ManaPool3 to be in PaymentDict. A new precondition is built and put in place of the
    // first one.
    if (currentPlayer != null &&
        currentPlayer.SpecialAbilities.Contains(SpecialAbility.DiscountedSpecialActions)) {
      actionCopy.PaymentDict[RessourceType.ManaPool3]--;
      var newPrecondition = new MinRessourcesPrecondition {
        MinRessources = new Dictionary<RessourceType, int>()
      };
      foreach (var ressource in (actionCopy.Preconditions[0] as MinRessourcesPrecondition).MinRessources) {
        newPrecondition.MinRessources[ressource.Key] = ressource.Value;
        if (ressource.Key == RessourceType.ManaPool3) {
          newPrecondition.MinRessources[ressource.Key]--;
        }
      }
      actionCopy.Preconditions[0] = newPrecondition;
    }
    // A click selects only in the Action phase, with a callback and a player, when all
    // preconditions pass, and when the action is not taken unless the player has
    // UseTakenSpecialActions; otherwise it only shows info.
    if (game.GamePhase == GamePhases.Action &&
      onClickAction != null &&
      currentPlayer != null &&
      PreconditionController.CheckAllPreconditions(actionCopy, zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data, currentPlayer) &&
      (!actionCopy.Exhausted || currentPlayer.SpecialAbilities.Contains(SpecialAbility.UseTakenSpecialActions))) {
      this.onClickAction = onClickAction;
    } else {
      this.onClickAction = infoAction;
    }
    // Being taken does not cover the tile; only a missing player, failed preconditions or another
    // phase do.
    cover.SetActive(currentPlayer == null || !PreconditionController.CheckAllPreconditions(actionCopy, zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data, currentPlayer) || game.GamePhase != GamePhases.Action);

    // The owner marker follows the original action's Exhausted flag.
    owner.gameObject.SetActive(action.Exhausted);
    if (GetComponent<Animator>() != null)
      GetComponent<Animator>().SetBool("Animating", false);
  }

  public void OnClick() {
    // Nothing happens before Init has set a callback.
    if (onClickAction == null)
      return;
    onClickAction.Invoke(index);
  }

  public void Animate(bool animate) {
    if (GetComponent<Animator>() != null)
      GetComponent<Animator>().SetBool("Animating", animate);
  }
}
