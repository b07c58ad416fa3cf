/*
 * One exchange action button: Init covers it when the player cannot pay, and OnClick calls the
 * stored callback with the button's index.
 */
using UnityEngine;
using garvoVo.Logic.TXM.Model;
using UnityEngine.UI;
using garvoVo.Logic.TXM.Model.Actions;
using System;

public class ExchangeActionData : MonoBehaviour
{
    [SerializeField]
    private GameObject cover;
    [SerializeField]
    private Button actionButton;
    private Action<int> onClickAction;

    private int index;

    public void Init(TXMActionBase action, Player currentPlayer, Action<int> onClickAction, int index, bool animate)
    {
        this.index = index;

        bool canBuy = true;
        // Every payment entry must be covered. Owing 2 of one resource while holding 1 covers the
        // button, even when all other entries are met.
        foreach (var ressource in action.PaymentDict)
        {
            if (currentPlayer.Ressources[(int)ressource.Key] < ressource.Value)
            {
                canBuy = false;
            }
        }

        cover.SetActive(!canBuy);

        // A callback is stored only when one is given and a player exists; otherwise the button is
        // made non-interactable.
        if (onClickAction != null && currentPlayer != null)
        {
            this.onClickAction = onClickAction;
        }
        else
        {
            actionButton.interactable = false;
        }

        GetComponent<Animator>().SetBool("Animating", animate);
    }

    public void OnClick()
    {
        if (onClickAction == null)
        {
            return;
        }

        onClickAction(index);
    }

}
