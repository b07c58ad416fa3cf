/*
 * Runs the round scroll panel. Init hides the other game panels, turns off camera touch, rebuilds
 * one RoundScrollGO per scroll of the game and slides the panel in; Hide slides it out and turns
 * the camera back on. The moving and shown flags follow the Enter and Exit transitions, so
 * RoundScrollClicked ignores clicks mid-transition and otherwise toggles the panel. A pick
 * callback survives rebuilds, and a confirm callback set by ShowConfirm enables the confirm button
 * until it runs or the panel closes. Scroll ids serve both as scrollDict keys and as indexes into
 * RoundScrolls.
 */
using UnityEngine;
using System;
using garvoVo.Logic.TXM.Model;
using System.Collections.Generic;
using UnityEngine.UI;

public class RoundScrollsManager : zfMonoBehaviourSingleton<RoundScrollsManager> {
    
	[SerializeField]
	private Transform scrollsContainer;
	[SerializeField]
	private Button confirmButton;
	[SerializeField]
	private Text descriptionText;

	private Dictionary<int, RoundScrollGO> scrollDict;
	private bool shown;
	private bool moving;
	private Action<int> onclickAction;
	private Action confirmAction;

	public void Init(Game game, Action<int> onclickAction, string descriptionText, bool overwriteaction, int selectedindex) {

		TutorialScreenManager.Instance.DisableAnims ();

		CultsManager.Instance.Hide ();
		MiraclesManager.Instance.Hide ();
		ExchangesManager.Instance.Hide ();
		CitiesManager.Instance.Hide ();
		RoundBonusManager.Instance.Hide ();
		ScoresManager.Instance.Hide ();
		PowerActionsManager.Instance.Hide ();
		Camera.main.GetComponent<BitBenderGames.MobileTouchCamera>().enabled = false;

		this.descriptionText.text = descriptionText;
		// moving stays true until the Enter transition completes, and that completion also sets
		// shown.
		moving = true;
		if (scrollDict == null)
			scrollDict = new Dictionary<int, RoundScrollGO>();

		Clear ();

		// A later Init with a null action and no overwrite keeps the earlier pick callback, which
		// is what RoundScrollClicked relies on.
		if (this.onclickAction == null || overwriteaction)
			this.onclickAction = onclickAction;
        
        foreach (var scroll in game.RoundScrolls) {
						var instance = TrashMan.spawn (PrefabHolder.Instance.GetRoundScroll (scroll.Type));
						FactionType ownerFaction = FactionType.None;
						if (scroll.CurrentOwner != Guid.Empty)
							ownerFaction = game.Players [scroll.CurrentOwner].Faction;
						var scrollgo = instance.GetComponent<RoundScrollGO> ();
						// A scroll whose first action is exhausted shows its blocked marker; a
						// scroll with no actions never does.
						var exhausted = scroll.Actions.Count > 0 && scroll.Actions [0].Exhausted;
						// Only the scroll whose id equals selectedindex animates, so -1 selects
						// none. ScrollClickedInfo is the info callback, so clicking an owned
						// scroll rebuilds the panel with that scroll's description and animation.
						scrollgo.Init (ownerFaction, scroll.BonusCoins, this.onclickAction, ScrollClickedInfo, scroll.Id, scroll.Id == selectedindex, exhausted);
						scrollDict [scroll.Id] = scrollgo;
						instance.transform.SetParent (scrollsContainer);
						instance.transform.localPosition = Vector3.zero;
						instance.transform.localScale = Vector3.one;
						confirmButton.interactable = !(confirmAction == null);
		}
        GetComponent<zfUGUITweener>().StartTransition("Enter", () => { moving = false; shown = true; });
	}

	public void RoundScrollClicked() {
		if (!MessageManager.Instance.AreQueuesEmpty())
			return;
		if (MainGameScreenManager.Instance.InTutorial)
			return;

		if (moving)
			return;
		// Opening here passes no new action and no description, which keeps any pending pick
		// callback.
		if (!shown) {
			Init(GameHolder.Instance.GetCurrentGameData().Data, null,  string.Empty, false, -1);
		}
		else {
			Hide(false);
		}
	}

	public void ScrollClickedInfo(int index) {
		confirmAction = null;
		var data = GameHolder.Instance.GetCurrentGameData().Data;
		Init(GameHolder.Instance.GetCurrentGameData().Data, onclickAction, I2.Loc.ScriptLocalization.Get("RoundScrollDescription" + data.RoundScrolls[index].Type), false, index);
	}

	public void Hide(bool removeactions) {
		if (!removeactions) {
			// Hiding while a pick is still pending, with actions kept, starts the tutorial's
			// scroll tab animation.
			if (onclickAction != null) {
				TutorialScreenManager.Instance.StartScrollTabAnimation ();
			}
		}
		moving = true;
		Camera.main.GetComponent<BitBenderGames.MobileTouchCamera>().enabled = true;
		// The camera is turned back on at once, but the flags and callbacks reset only when the
		// Exit transition finishes.
		GetComponent<zfUGUITweener>().StartTransition("Exit", () => {
			if (removeactions)
				onclickAction = null;
			moving = false;
			shown = false;
			confirmAction = null;
		});
	}

	private void Clear() {
		scrollDict.Clear ();
		List<GameObject> deathRow = new List<GameObject> ();
		// Children are collected first, so the container is not being enumerated while they are
		// despawned.
		foreach (Transform child in this.scrollsContainer) {
			deathRow.Add (child.gameObject);
		}
		foreach(var go in deathRow)
            TrashMan.despawn(go);
	}

	public void ShowConfirm(int selectedScrollId, Action confirmAction, FactionType faction) {
		var game = GameHolder.Instance.GetCurrentGameData().Data;
		// confirmAction is set before Init, so the rebuilt scrolls leave the confirm button
		// interactable.
		this.confirmAction = confirmAction;
		Init (GameHolder.Instance.GetCurrentGameData().Data, onclickAction,  I2.Loc.ScriptLocalization.Get("RoundScrollDescription" + game.RoundScrolls[selectedScrollId].Type), false, selectedScrollId);
		// The selected scroll is then redrawn with the given faction, animating and not blocked.
		// It has no info callback, so when that faction is not None a click on it does nothing.
		scrollDict [selectedScrollId].Init(faction, game.RoundScrolls[selectedScrollId].BonusCoins, onclickAction, null, selectedScrollId, true, false);
	}

	public void ConfirmClicked() {
		if (confirmAction == null)
			return;
		confirmButton.interactable = false;
		// Because the callback is cleared after it runs, a second click does nothing. The button
		// stays disabled until a later Init with a confirm callback set.
		confirmAction();
		confirmAction = null;
	}

	public Promises.Promise HighlightScroll(int scrollIndex) {
		return scrollDict [scrollIndex].Highlight ();
	}

	public Promises.Promise HighlightCoins(List<int> scrollIndexes) {
		var game = GameHolder.Instance.GetCurrentGameData ().Data;
		// The list must hold at least one index. Scrolls from index 1 on are redrawn as unowned
		// with no callbacks and pulse without being awaited; only the first scroll's pulse is
		// returned.
		for (var i = 1; i < scrollIndexes.Count; i++) {
			scrollDict [scrollIndexes [i]].Init (FactionType.None, game.RoundScrolls [scrollIndexes [i]].BonusCoins, null, null, scrollIndexes [i], false, false);
			scrollDict [scrollIndexes [i]].HighlightCoin ();
		}
		scrollDict [scrollIndexes [0]].Init (FactionType.None, game.RoundScrolls [scrollIndexes [0]].BonusCoins, null, null, scrollIndexes [0], false, false);
		return scrollDict [scrollIndexes [0]].HighlightCoin ();
	}
}
