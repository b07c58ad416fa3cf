/*
 * Displays one round scroll: the owner's faction animation, the bonus coin count, a blocked marker
 * and an animation flag. Pointer clicks go to a callback chosen at Init, along with the scroll id.
 * Init can run again on the same pooled instance, so it first removes the earlier faction
 * animation. Highlight and HighlightCoin pulse part of the scroll and return a promise that
 * resolves when the pulse ends.
 */
using UnityEngine;
using garvoVo.Logic.TXM.Model;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class RoundScrollGO : MonoBehaviour, IPointerClickHandler {

	[SerializeField]
	private Transform AnimationTransform;
	public Image CoinImage; 
	[SerializeField]
	private Text CoinText;
	[SerializeField]
	private GameObject Blocked;

	private Action<int> onclickAction;
	private int id;

	public void Init(FactionType faction, int coinamount, Action<int> onclickAction, Action<int> infoClickAction, int id, bool animate, bool blocked) {
		// Only the first child is despawned, since each Init call spawns at most one animation
		// under this transform.
		if (AnimationTransform.childCount > 0) {
			TrashMan.despawn(AnimationTransform.GetChild (0).gameObject);
		}
		// FactionType.None stands for no owner, so no animation is spawned.
		if (faction != FactionType.None) {
			var instance = TrashMan.spawn(PrefabHolder.Instance.GetFactionAnimationPrefab (faction));
			// The faction animation plays only when the quality setting is on.
			instance.GetComponent<Animator>().enabled = QualityManager.Instance.QualitySetting;
			instance.transform.SetParent(AnimationTransform);
			instance.transform.localPosition = Vector3.zero;
			instance.transform.localScale = Vector3.one;
		}

		// An owned scroll, or one given no pick callback, sends clicks to the info callback. Only
		// an unowned scroll with a pick callback gets the pick callback.
		if (faction != FactionType.None || onclickAction == null) {
			this.onclickAction = infoClickAction;
		}
		else {
			this.onclickAction = onclickAction;
		}
		this.id = id;
		// A zero or negative amount shows a gray coin with no text.
		if (coinamount > 0) {
			CoinImage.color = Color.white;
			CoinText.text = coinamount.ToString ();
		}
		else {
			CoinImage.color = Color.gray;
			CoinText.text = string.Empty;
		}
		GetComponent<Animator>().SetBool("Animating",animate);
		if (Blocked != null) {
			Blocked.SetActive (blocked);
		}
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		// The tutorial screen is hidden on every click, even when no callback is set.
		TutorialScreenManager.Instance.Hide ();
		if (onclickAction == null)
			return;

		onclickAction(id);
	}

	public Promises.Promise Highlight() {
		Promises.Deferred def = new Promises.Deferred ();
		// Each tween takes half of GUIMovementDuration, and the chain plays up, down, up, down.
		// With a duration of 0.4, the pulse lasts 0.8 seconds and ends back at scale 1.
		var scaleUp = new GoTween (AnimationTransform, ParameterHolder.Instance.GUIMovementDuration / 2f, new GoTweenConfig ().scale (new Vector3 (1.5f, 1.5f, 1.5f)));
		var scaleDown = new GoTween (AnimationTransform, ParameterHolder.Instance.GUIMovementDuration / 2f, new GoTweenConfig ().scale (new Vector3 (1f, 1f, 1f)));
		GoTweenChain chain = new GoTweenChain();
		chain.autoRemoveOnComplete = true;
		chain.append(scaleUp).append(scaleDown).append(scaleUp).append(scaleDown).setOnCompleteHandler(tween =>
		   {
			def.Resolve();
		});
		chain.play();
		return def.Promise ();
	}

	public Promises.Promise HighlightCoin() {
		Promises.Deferred def = new Promises.Deferred ();
		var scaleUp = new GoTween (CoinImage.transform, ParameterHolder.Instance.GUIMovementDuration / 2f, new GoTweenConfig ().scale (new Vector3 (1.5f, 1.5f, 1.5f)));
		var scaleDown = new GoTween (CoinImage.transform, ParameterHolder.Instance.GUIMovementDuration / 2f, new GoTweenConfig ().scale (new Vector3 (1f, 1f, 1f)));
		GoTweenChain chain = new GoTweenChain();
		chain.autoRemoveOnComplete = true;
		chain.append(scaleUp).append(scaleDown).append(scaleUp).append(scaleDown).setOnCompleteHandler(tween => {
			def.Resolve();
		});
		chain.play();
		return def.Promise ();
	}
}
