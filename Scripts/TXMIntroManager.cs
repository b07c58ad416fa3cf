/*
 * Drives the intro screen for the TXM types. After the base start it plays the theme. On continue
 * it fades the product logo out, runs the side-bar exit transition and then hands control either
 * to the menu or to AfterStartAction. A continue before acceptcontinue is set calls Skipped
 * instead. When loading completes, any additional canvas on the main game screen is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class TXMIntroManager : IntroManagerBase<garvoVo.Logic.TXM.Model.Game, garvoVo.Logic.TXM.Model.Player, garvoVo.Logic.TXM.Model.Statistics>
{

    protected override void Start()
    {
        base.Start();
        MonoBehaviourSingleton<SoundManager>.Instance.PlayIfDone("Theme");
    }

    public override void ContinueClicked()
    {
        if (acceptcontinue)
        {
            MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
            MenuMask.SetActive(true);
            // Tweens the logoalpha member to 0 over TransitionTime and copies it into
            // ProductLogo.alpha on every update, because the tween moves only the member and not
            // the logo.
            Go.to(this, TransitionTime, new GoTweenConfig().floatProp("logoalpha", 0).onUpdate(
                (abstractGoTween) => ProductLogo.alpha = logoalpha).onComplete(
                    (abstractGoTween) =>
                    {
                        ProductLogo.gameObject.SetActive(false);
                        zfTransitionQueueManager.Instance.Play("ExitSideBars", () =>
                        {
                            foreach (var Bar in SideBarsImages)
                            {
                                // Each side bar fades to opaque white over half a second.
                                Go.to(Bar, 0.5f, new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 1), false));
                            }

                            // With no AfterStartAction, the menu screen is told it is fully
                            // loaded. Otherwise that action runs instead, and FullyLoaded is not
                            // called here.
                            if (AfterStartAction == null)
                            {
                                MenuScreenManagerBase<global::garvoVo.Logic.TXM.Model.Game, global::garvoVo.Logic.TXM.Model.Player, global::garvoVo.Logic.TXM.Model.Statistics>.Instance.FullyLoaded(true);
                            }
                            else
                            {
                                AfterStartAction.Invoke();
                            }
                        });
                    }
                    ));
        }
        else
        {
            Skipped();
        }
    }

    protected override void OnLoadComplete()
    {
        // The null check lets scenes without an additional canvas finish loading.
        if (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.AdditionalCanvas != null)
        {
            zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.AdditionalCanvas.SetActive(false);
        }
    }
}
