// Stand-in for the maker's client framework (top bar and loading blocker), which this product uses but does not
// ship: only the members that the project's scripts call or override, and the buttons that start them.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Top bar: the back button, the turn countdown (UpdateData, once a second), the claim-victory button and the
/// matchmaking button. State tells whether a game or the menu is on screen.
/// </summary>
public abstract class TopPanelManager : zfMonoBehaviourSingleton<TopPanelManager>
{
	public enum GameState { InGame, GameEnded, Calculation, Skip, InMenu }

	public Text timer;
	public GameObject VictoryButton;

	private DateTime lastUpdate;

	public GameState State { get; private set; } = GameState.InMenu;

	public void ChangeState(GameState state)
	{
		State = state;
		UpdateData();
	}

	protected void SetVictoryState(bool visible)
	{
		VictoryButton?.SetActive(visible);
	}

	/// <summary>Once a second by the server's clock, which is the clock the countdown shows.</summary>
	private void Update()
	{
		if ((ServerTimeHolder.Instance.Time - lastUpdate).TotalSeconds >= 1)
		{
			lastUpdate = ServerTimeHolder.Instance.Time;
			UpdateData();
		}
	}

	public void BackClicked()
	{
		BackPressed();
	}

	public void VictoryClicked()
	{
		DoVictory();
	}

	protected virtual void BackPressed()
	{
	}

	protected virtual void UpdateData()
	{
	}

	public virtual void MatchMakerClicked()
	{
	}

	protected virtual void DoVictory()
	{
	}
}

/// <summary>
/// A modal blocker over the screen with a text and, optionally, a button. The button shows after timeout
/// seconds (at once when 0) and calls its action.
/// </summary>
public class LoadingBlockerManager : zfMonoBehaviourSingleton<LoadingBlockerManager>
{
	public GameObject Blocker;
	public Text BlockText;
	public Button BlockButton;
	public Text BlockButtonText;

	private Action buttonAction;
	private float buttonDelay;

	public bool Blocking { get; private set; }

	public void ShowBlock(string text)
	{
		ShowBlock(text, null, null);
	}

	public void ShowBlock(string text, string button, Action onButton, float timeout = 0f, bool modal = false)
	{
		Blocking = true;
		Blocker?.SetActive(true);
		if (BlockText != null)
		{
			BlockText.text = text;
		}
		buttonAction = onButton;
		buttonDelay = timeout;
		if (BlockButtonText != null)
		{
			BlockButtonText.text = button ?? string.Empty;
		}
		BlockButton?.gameObject.SetActive(onButton != null && timeout <= 0f);
	}

	public void HideBlock()
	{
		Blocking = false;
		buttonAction = null;
		Blocker?.SetActive(false);
		BlockButton?.gameObject.SetActive(false);
	}

	public void ButtonClicked()
	{
		buttonAction?.Invoke();
	}

	private void Update()
	{
		if (Blocking && buttonAction != null && buttonDelay > 0f)
		{
			buttonDelay -= Time.deltaTime;
			if (buttonDelay <= 0f)
			{
				BlockButton?.gameObject.SetActive(true);
			}
		}
	}
}
