/*
 * Tutorial menu. Init greys out the tutorial image once the stored "Tutorial" preference equals 1.
 * Each start method plays a click, stops the theme and starts game music, then plays the
 * loading-screen transition with a callback that asks MessageManager to start the tutorial at
 * index 0 through 4. GoToManual opens the rules manual through Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class TutorialMenuManager : zfMonoBehaviourSingleton<TutorialMenuManager>
{
    public Image TutorialImage;
    public void Init()
    {
        // A missing key reads as 0, so on first run the image keeps its scene colour.
        var completed = PlayerPrefs.GetInt("Tutorial", 0);
        // Only the value 1 changes anything, and the colour is never set back, so a greyed image
        // stays grey until the scene reloads it.
        if (completed == 1)
        {
            // Half-intensity grey marks the tutorial as completed.
            TutorialImage.color = new Color(0.5f, 0.5f, 0.5f);
        }
    }

    public void StartTutorial()
    {
        MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        MonoBehaviourSingleton<SoundManager>.Instance.Stop("Theme");
        MonoBehaviourSingleton<SoundManager>.Instance.StartPlayingGameMusic();
        // The tutorial start is passed as the transition's callback instead of being called
        // directly, so it is tied to the loading-screen transition.
        zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToLoadingScreen", () =>
        {
            MessageManager.Instance.DisplayStartTutorial(0);
        });
    }

    /// <summary>
    /// The checkpoint methods repeat StartTutorial step for step and differ only in the index
    /// passed: 1 here, then 2, 3 and 4.
    /// </summary>
    public void StartCheckpoint1()
    {
        MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        MonoBehaviourSingleton<SoundManager>.Instance.Stop("Theme");
        MonoBehaviourSingleton<SoundManager>.Instance.StartPlayingGameMusic();
        zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToLoadingScreen", () =>
        {
            MessageManager.Instance.DisplayStartTutorial(1);
        });
    }

    public void StartCheckpoint2()
    {
        MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        MonoBehaviourSingleton<SoundManager>.Instance.Stop("Theme");
        MonoBehaviourSingleton<SoundManager>.Instance.StartPlayingGameMusic();
        zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToLoadingScreen", () =>
        {
            MessageManager.Instance.DisplayStartTutorial(2);
        });
    }

    public void StartCheckpoint3()
    {
        MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        MonoBehaviourSingleton<SoundManager>.Instance.Stop("Theme");
        MonoBehaviourSingleton<SoundManager>.Instance.StartPlayingGameMusic();
        zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToLoadingScreen", () =>
        {
            MessageManager.Instance.DisplayStartTutorial(3);
        });
    }

    public void StartCheckpoint4()
    {
        MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        MonoBehaviourSingleton<SoundManager>.Instance.Stop("Theme");
        MonoBehaviourSingleton<SoundManager>.Instance.StartPlayingGameMusic();
        zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToLoadingScreen", () =>
        {
            MessageManager.Instance.DisplayStartTutorial(4);
        });
    }
    public void GoToManual()
    {
        MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        // Hands the manual's address to the system URL handler after the click sound.
        Application.OpenURL("http://www.manuals.example/dateien/Terra_Mystica_EN_1.0_.pdf");
    }
}
