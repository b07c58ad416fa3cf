// Stand-in for the maker's client framework (intro screen), which this product uses but does not ship:
// only the members that the project's scripts call or override.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The intro screen as the rest of the app reaches it. It loads, then waits for "continue"; SkipAll goes on to
/// the menu (or to AfterStartAction) as soon as the loading is done, without waiting for the user.
/// </summary>
public abstract class IntroManager : zfMonoBehaviourSingleton<IntroManager>
{
	/// <summary>True once loading is done and a click continues to the menu.</summary>
	public bool acceptcontinue;

	/// <summary>Runs in place of opening the menu once the intro is over.</summary>
	public Action AfterStartAction;

	public abstract void SkipAll();
}

/// <summary>
/// Intro screen: Start loads (over one frame), calls OnLoadComplete and then accepts "continue". A click
/// before that is handed to Skipped, which continues as soon as the loading is done.
/// </summary>
public abstract class IntroManagerBase<TG, TP, TS> : IntroManager
{
	public GameObject MenuMask;
	public float TransitionTime = 1f;
	public CanvasGroup ProductLogo;
	/// <summary>The logo's alpha while it fades; tweened by name.</summary>
	public float logoalpha = 1f;
	public List<Image> SideBarsImages = new List<Image>();

	private bool continueWhenLoaded;
	private bool skipAll;

	protected virtual void Start()
	{
		StartCoroutine(Load());
	}

	private IEnumerator Load()
	{
		yield return null;
		OnLoadComplete();
		acceptcontinue = true;
		if (skipAll)
		{
			SkipAll();
		}
		else if (continueWhenLoaded)
		{
			ContinueClicked();
		}
	}

	protected virtual void OnLoadComplete()
	{
	}

	public virtual void ContinueClicked()
	{
	}

	/// <summary>The user clicked before loading was done: continue as soon as it is.</summary>
	protected void Skipped()
	{
		continueWhenLoaded = true;
	}

	/// <summary>Leaves the intro without its fade, at once when loaded or else right after loading.</summary>
	public override void SkipAll()
	{
		if (!acceptcontinue)
		{
			skipAll = true;
			return;
		}
		skipAll = false;
		if (ProductLogo != null)
		{
			ProductLogo.gameObject.SetActive(false);
		}
		if (MenuMask != null)
		{
			MenuMask.SetActive(true);
		}
		if (AfterStartAction == null)
		{
			MenuScreenManager.Instance.FullyLoaded(true);
		}
		else
		{
			AfterStartAction.Invoke();
		}
	}
}
