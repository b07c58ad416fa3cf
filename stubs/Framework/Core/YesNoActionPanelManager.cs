// Stand-in for the maker's confirm dialog (zf client framework): a question with a yes and a no button.
using System;
using UnityEngine;
using UnityEngine.UI;

public class YesNoActionPanelManager : zfMonoBehaviourSingleton<YesNoActionPanelManager>
{
	public Text QuestionText;
	public GameObject Panel;

	public bool Active;

	private Action yesAction;
	private Action noAction;

	private bool keepOpen;

	/// <summary>
	/// keepOpen: the panel stays up after an answer.
	/// </summary>
	public void Init(string text, Action yes, Action no, bool keepOpen)
	{
		this.keepOpen = keepOpen;
		QuestionText.text = text;
		yesAction = yes;
		noAction = no;
		Active = true;
		Panel.SetActive(true);
	}

	public void YesClicked()
	{
		Answer(yesAction);
	}

	public void NoClicked()
	{
		Answer(noAction);
	}

	private void Answer(Action action)
	{
		if (!keepOpen)
		{
			Active = false;
			Panel.SetActive(false);
		}
		if (action != null)
			action();
	}
}
