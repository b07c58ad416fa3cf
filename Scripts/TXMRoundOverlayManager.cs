/*
 * Plays the new-round overlay. DoAnimation shows the round number and the current round's bonus
 * card, slides the overlay in and triggers its animator. It then returns a promise that stays
 * pending until StopAnimation slides the overlay out. StopAnimation must follow DoAnimation, since
 * it resolves the deferred that call created.
 */
using UnityEngine;
using garvoVo.Logic.TXM.Model;
using Promises;
using I2.Loc;
using UnityEngine.UI;

public class TXMRoundOverlayManager : zfMonoBehaviourSingleton<TXMRoundOverlayManager>
{
    public Transform RoundScrollHolder;

    public zfUGUITweener Tweener;
    public Animator Animator;

    private Deferred doneDefrred;

    public Text RoundText;

    public Promise DoAnimation(Game game)
    {
        RightSideRoundOverviewManager.Instance.Init();
        ResourceMover.Instance.Bank.StartTransition("Exit", null);

        doneDefrred = new Deferred();

        // RoundIndex counts from zero, so index 2 shows "3/6".
        RoundText.text = ScriptLocalization.Get("New Round") + " " +
            (GameHolder.Instance.GetCurrentGameData().Data.RoundIndex + 1) + "/6";

        // Only the previous bonus card is removed, leaving one child under the holder.
        if (RoundScrollHolder.childCount > 0)
        {
            TrashMan.despawn(RoundScrollHolder.GetChild(0).gameObject);
        }

        GameObject spawned = TrashMan.spawn(PrefabHolder.Instance.GetRoundBonus((int)game.Rounds[game.RoundIndex].Type));
        spawned.transform.SetParent(RoundScrollHolder);
        spawned.transform.localPosition = Vector3.zero;
        spawned.transform.localScale = Vector3.one;

        // Index 5 is the sixth and last round shown, so the card's right side is disabled.
        if ( game.RoundIndex == 5 )
        {
            spawned.GetComponent<RoundbonusDataHolder>().DisableRightSide();
        }

        SoundManager.Instance.Play("NextRound");
        Tweener.StartTransition("Enter", delegate
        {
            Animator.SetTrigger("Activate");
        });

        return doneDefrred.Promise();
    }

    public void StopAnimation()
    {
        Tweener.StartTransition("Exit", delegate
        {
            // The promise resolves when the exit transition ends, before the animator is
            // deactivated.
            doneDefrred.Resolve();
            Animator.SetTrigger("Deactivate");
        });
    }
}
