/*
 * Draws one cult track: level fields holding the meeples of the players at each level, plus the
 * track's priest slots. Init redraws both from the game model and arms a click callback. OnClick
 * passes the track's cult type to that callback and highlights the track. EarnRessource flies a
 * player's meeple from its old level to its new one.
 */
using UnityEngine;
using garvoVo.Logic.TXM.Model;
using System;
using Promises;
using System.Collections.Generic;
using UnityEngine.UI;

public class CultDataHolder : MonoBehaviour
{
    #region PROPERTIES
    [SerializeField]
    private Image[] PlacedPriests;
    /// <summary>
    /// Kept in level order: index n holds the players whose level in CultType is n.
    /// </summary>
    [SerializeField]
    private CultFieldData[] CultFields;
    [SerializeField]
    private RessourceType CultType;

    /// <summary>
    /// Click callback from the last Init; it is null when clicks must do nothing.
    /// </summary>
    private Action<RessourceType> action;

    #endregion

    #region METHODS

    /// <summary>
    /// Editor helper: child 2 holds the level fields and child 3 holds the priest slots, each with
    /// its Image on its first child. Child order becomes array order.
    /// </summary>
    [ContextMenu("SetComponents")]
    private void SetComponents()
    {
        List<CultFieldData> fields = new List<CultFieldData>();
        for (int i = 0; i < transform.GetChild(2).childCount; i++)
        {
            fields.Add(transform.GetChild(2).GetChild(i).GetComponent<CultFieldData>());
        }
        CultFields = fields.ToArray();

        List<Image> images = new List<Image>();
        for (int i = 0; i < transform.GetChild(3).childCount; i++)
        {
            images.Add(transform.GetChild(3).GetChild(i).GetChild(0).GetComponent<Image>());
        }
        PlacedPriests = images.ToArray();
    }

    public void Init(Game game, Action<RessourceType> onclickAction, Guid ignorePlayer, int minamount)
    {
        action = onclickAction;

        // Clicks are disarmed when the current player holds less of this cult than minamount. For
        // example, minamount 1 with a level of 0 leaves the track unclickable.
        if (game.Players[game.CurrentPlayer].Ressources[(int)CultType] < minamount)
        {
            action = null;
        }

        // PlacedPriests must not be longer than the cult's slot list, or slots[i] throws.
        for (int i = 0; i < PlacedPriests.Length; i++)
        {
            List<PriestSlot> slots = null;
            switch (CultType)
            {
                case RessourceType.CultFire:
                    slots = game.FirePriestSlots;
                    break;
                case RessourceType.CultWater:
                    slots = game.WaterPriestSlots;
                    break;
                case RessourceType.CultEarth:
                    slots = game.EarthPriestSlots;
                    break;
                case RessourceType.CultAir:
                    slots = game.AirPriestSlots;
                    break;
                default:
                    throw new Exception("Dont know the cult: " + CultType);
            }

            // An empty owner id marks a free slot, and its image is hidden.
            if (slots[i].Owner == Guid.Empty)
            {
                PlacedPriests[i].gameObject.SetActive(false);
            }
            else
            {
                PlacedPriests[i].gameObject.SetActive(true);
                PlacedPriests[i].sprite = PrefabHolder._.GetPriestColor(game.Players[slots[i].Owner].Homefield);
            }
        }

        // Fields are cleared first so the AddPlayer calls below start from slot 0. Each player's
        // level must be a valid CultFields index.
        foreach (CultFieldData field in CultFields)
        {
            field.Clear();
        }
        foreach (var pair in game.Players)
        {
            if (pair.Key == ignorePlayer)
            {
                continue;
            }
            CultFields[pair.Value.Ressources[(int)CultType]].AddPlayer(pair.Value);
        }
    }

    public void OnClick()
    {
        if (action == null)
        {
            return;
        }
        action(CultType);
        CultsManager._.EnableAnimation(CultType);
    }

    public Promise EarnRessource(Guid playerId, int earnedRessourcesValue)
    {
        var promise = new Deferred();
        var data = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;

        Player player = data.Players[playerId];

        int endvalue = player.Ressources[(int)CultType];
        // The model already holds the new level, so the old level is derived from it. An end level
        // of 5 with 2 earned gives a start of 3, so a meeple leaves field 3 for field 5.
        int startvalue = endvalue - earnedRessourcesValue;

        GameObject meeple = CultFields[startvalue].GetPlayerMeeple(player);

        // On arrival the flying copy is destroyed and a real slot is filled in the end field,
        // which is then pulsed. The promise resolves only after that pulse ends.
        Go.to(meeple.transform, ParameterHolder._.GUIMovementDuration, new GoTweenConfig().position(CultFields[endvalue].transform.position).onComplete((t) =>
            {
                Destroy(meeple);
                CultFields[endvalue].AddPlayer(player);
                CultFields[endvalue].AnimateLast().Done(() => promise.Resolve());
            }));

        return promise.Promise();
    }

    #endregion

}
