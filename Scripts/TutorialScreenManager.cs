using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial's hint overlay: a pointing animation shows the player where to click next. Hide takes the
/// overlay away; DisableAnims stops the animation and keeps the overlay. Each step shows its text (the I2
/// term "Tutorial" + step); a step that no panel moves on is a text that Next moves on.
/// </summary>
public class TutorialScreenManager : zfMonoBehaviourSingleton<TutorialScreenManager>
{
    public GameObject Overlay;
    public Animator Pointer;
    public Text StepText;

    /// <summary>The last step that a panel checks in each chapter, 1 to 4.</summary>
    private static readonly int[] ChapterEnds = { 137, 221, 319, 406 };

    /// <summary>The steps that the panels move on themselves, when the player does what the step asks.</summary>
    private static readonly HashSet<int> PanelSteps = new HashSet<int> { 104, 105, 106, 108, 111, 112, 116, 127, 131, 133, 137, 209, 212, 216, 218, 310, 313, 314, 316, 406 };

    public void ShowStep(int step)
    {
        if (Overlay != null)
        {
            Overlay.SetActive(true);
        }
        if (StepText != null)
        {
            StepText.text = ScriptLocalization.Get("Tutorial" + step);
        }
    }

    /// <summary>
    /// Moves a text step on; a step that waits for the player's move stays. The text after a chapter's
    /// last step goes on to the next chapter, and after the last chapter the tutorial is over.
    /// </summary>
    public void NextClicked()
    {
        var screen = MainGameScreenManager._;
        var chapter = screen.TutorialStep / 100;
        if (!screen.InTutorial || PanelSteps.Contains(screen.TutorialStep))
        {
            return;
        }
        if (screen.TutorialStep <= ChapterEnds[chapter - 1])
        {
            screen.AdvanceTutorial();
        }
        else if (chapter < ChapterEnds.Length)
        {
            screen.TutorialStep = (chapter + 1) * 100;
            ShowStep(screen.TutorialStep);
        }
        else
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            screen.InTutorial = false;
            Hide();
        }
    }

    public void Hide()
    {
        DisableAnims();
        if (Overlay != null)
        {
            Overlay.SetActive(false);
        }
    }

    public void DisableAnims()
    {
        if (Pointer != null)
        {
            Pointer.SetTrigger("Stop");
        }
    }

    /// <summary>Points at the cult tab, or at the cult board itself when onBoard is set.</summary>
    public void StartCultTabAnimation(bool onBoard)
    {
        Play(onBoard ? "CultBoard" : "CultTab");
    }

    public void StartMiracleTabAnimation()
    {
        Play("MiracleTab");
    }

    public void StartScrollTabAnimation()
    {
        Play("ScrollTab");
    }

    public void StartUpgradeBoatActionAnimation()
    {
        Play("UpgradeBoatAction");
    }

    public void StartEndTurnActionAnimation()
    {
        Play("EndTurnAction");
    }

    public void StartPlacePriestAnimation()
    {
        Play("PlacePriest");
    }

    private void Play(string animation)
    {
        if (Overlay != null)
        {
            Overlay.SetActive(true);
        }
        if (Pointer != null)
        {
            Pointer.SetTrigger(animation);
        }
    }
}
