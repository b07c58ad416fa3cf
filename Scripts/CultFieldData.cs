/*
 * Holds up to MeepleSlots.Length player meeples for one cult level and fills them in order. Clear
 * resets the fill count and AddPlayer fills the next slot. GetPlayerMeeple hands out a loose copy
 * for a flight animation without taking a slot. AnimateLast pulses the most recently filled slot.
 */
using UnityEngine;
using UnityEngine.UI;
using garvoVo.Logic.TXM.Model;
using System.Collections.Generic;
using Promises;

public class CultFieldData : MonoBehaviour
{
    #region PROPERTIES

    [SerializeField]
    private GameObject[] MeepleSlots;
    /// <summary>
    /// Number of filled slots, which is also the index of the next free one. More AddPlayer calls
    /// than slots since Clear would run past the array.
    /// </summary>
    private int nextslot;

    #endregion
    #region METHODS

    [ContextMenu("SetComponents")]
    private void SetComponents()
    {
        List<GameObject> slots = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            slots.Add(transform.GetChild(i).gameObject);
        }
        MeepleSlots = slots.ToArray();
    }

    public void Clear()
    {
        nextslot = 0;
        foreach (var slot in MeepleSlots)
        {
            slot.SetActive(false);
        }
    }

    public void AddPlayer(Player player)
    {
        MeepleSlots[nextslot].SetActive(true);
        MeepleSlots[nextslot].GetComponentInChildren<Image>().sprite = PrefabHolder._.GetMeepleColor(player.Homefield);
        nextslot++;
    }

    public GameObject GetPlayerMeeple(Player player)
    {
        MeepleSlots[nextslot].SetActive(true);
        MeepleSlots[nextslot].GetComponentInChildren<Image>().sprite = PrefabHolder._.GetMeepleColor(player.Homefield);

        // The copy is parented to this field at its local origin with unit scale, so it starts
        // from the field's centre. The slot is hidden again after copying, and nextslot stays
        // unchanged.
        GameObject go = Instantiate(MeepleSlots[nextslot]);
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(0, 0, 0);
        go.transform.localScale = Vector3.one;

        MeepleSlots[nextslot].SetActive(false);

        return go;
    }

    public Promise AnimateLast()
    {
        Deferred deferred = new Deferred();
        // Targets slot nextslot - 1, so at least one AddPlayer must have run since Clear. Each
        // step scales to 1.5 or back to 1 over half of GUIMovementDuration.
        GoTween bigScale = new GoTween(MeepleSlots[nextslot - 1].transform, ParameterHolder._.GUIMovementDuration / 2, new GoTweenConfig().scale(new Vector3(1.5f, 1.5f, 1.5f)));
        GoTween normalScale = new GoTween(MeepleSlots[nextslot - 1].transform, ParameterHolder._.GUIMovementDuration / 2, new GoTweenConfig().scale(new Vector3(1, 1, 1)));
        GoTweenChain chain = new GoTweenChain();
        chain.autoRemoveOnComplete = true;
        chain.append(bigScale).append(normalScale).append(bigScale).append(normalScale)
            .setOnCompleteHandler((tween) => deferred.Resolve());
        chain.play();
        return deferred.Promise();
    }

    #endregion
}
