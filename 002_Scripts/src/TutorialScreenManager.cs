using UnityEngine;

/// <summary>
/// The tutorial's hint overlay: a pointing animation shows the player where to click next. Hide takes the
/// overlay away; DisableAnims stops the animation and keeps the overlay.
/// </summary>
public class TutorialScreenManager : zfMonoBehaviourSingleton<TutorialScreenManager>
{
    public GameObject Overlay;
    public Animator Pointer;

    /// <summary>The animation being played, or null.</summary>
    public string CurrentAnimation { get; private set; }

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
        CurrentAnimation = null;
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
        CurrentAnimation = animation;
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
