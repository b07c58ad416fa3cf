using System.Collections.Generic;
using Promises;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MiracleDataHolder class
/// </summary>
public class MiracleDataHolder : MonoBehaviour
{
    [SerializeField]
    private Button actionButton;

    [SerializeField]
    private List<Image> OwnerImages;

    [SerializeField]
    private List<GameObject> BlockedGameObjects;

    private System.Action<int> onClickAction;

    private int iD;

    /// <summary>
    /// Shows the corresponding information
    /// </summary>
    /// <param name="id">The id</param>
    /// <param name="owners">The owners</param>
    /// <param name="action">The action</param>
    public void Init(int id, List<System.Guid> owners, System.Action<int> action)
    {
        // The click action is stored first, but it can be cleared again below once every owner
        // slot is taken.
        onClickAction = action;
        iD = id;
        var currentGame = GameHolder._.GetCurrentGameData().Data;
        // OwnerImages and BlockedGameObjects are indexed together, so BlockedGameObjects needs at
        // least as many entries as OwnerImages.
        for (int i = 0; i < OwnerImages.Count; i++)
        {
            // Only miracle 5 uses the blocked overlays. It starts hidden and is shown again below
            // for owners whose marker is exhausted.
            if (id == 5)
            {
                this.BlockedGameObjects[i].SetActive(false);
            }

            // Only the first child is despawned. This assumes the slot holds at most one spawned
            // animation from an earlier Init.
            if (this.OwnerImages[i].transform.childCount > 0)
            {
                TrashMan.despawn(this.OwnerImages[i].transform.GetChild(0).gameObject);
            }

            // Slots beyond the number of owners show the undefined-faction image instead.
            if (owners.Count > i)
            {
                var spawned = TrashMan.spawn(PrefabHolder._.GetFactionAnimationPrefab(currentGame.Players[owners[i]].Faction), Vector3.zero, Quaternion.identity);
                // Animation runs only when the quality setting allows it.
                spawned.GetComponent<Animator>().enabled = QualityManager.Instance.QualitySetting;
                spawned.transform.SetParent(this.OwnerImages[i].transform);
                spawned.transform.localPosition = Vector3.zero;
                spawned.transform.localScale = Vector3.one;
                // Zero offsets stretch the spawned animation to fill its slot.
                spawned.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                spawned.GetComponent<RectTransform>().offsetMin = Vector2.zero;

                if (id == 5)
                {
                    for (int j = 0; j < currentGame.Players[owners[i]].AdditionalActions.Count; j++)
                    {
                        if (currentGame.Players[owners[i]].AdditionalActions[j].Marker == garvoVo.Logic.TXM.Model.Actions.MarkerType.MiracleAction)
                        {
                            // If a player has several matching markers, the last one decides
                            // whether the slot is blocked.
                            this.BlockedGameObjects[i].SetActive(currentGame.Players[owners[i]].AdditionalActions[j].Exhausted);
                        }
                    }
                }
            }
            else
            {
                OwnerImages[i].sprite = PrefabHolder._.GetFactionImage(garvoVo.Logic.TXM.Model.FactionType.None);
            }
        }

        // When every slot is owned the miracle cannot be chosen, so clicks are ignored from then
        // on.
        if (this.OwnerImages.Count == owners.Count)
        {
            onClickAction = null;
        }

        this.GetComponent<Animator>().SetBool("Animating", false);
    }

    /// <summary>
    /// Method that is called when the miracle button is clicked
    /// </summary>
    public void OnClick()
    {
        if (this.onClickAction != null)
        {
            this.onClickAction(this.iD);
        }
    }

    /// <summary>
    /// Starts and stops the animations
    /// </summary>
    /// <param name="animate">should the animation be played</param>
    public void Animate(bool animate)
    {
        this.GetComponent<Animator>().SetBool("Animating", animate);
     }

    /// <summary>
    /// Highlights the button
    /// </summary>
    /// <returns>When the animation is complete</returns>
    public Promise Highlight()
    {
        // The returned promise resolves only after both scale pulses have finished.
        var def = new Deferred();

        // Scale up over half the movement duration
        var goScaleUp = new GoTween(this.actionButton.transform, ParameterHolder._.GUIMovementDuration / 2, new GoTweenConfig().scale(new Vector3(1.5f, 1.5f, 1.5f)));

        // Scale back down over half the movement duration
        var goScaleDown = new GoTween(this.actionButton.transform, ParameterHolder._.GUIMovementDuration / 2, new GoTweenConfig().scale(new Vector3(1f, 1f, 1f)));

        // Create a chain that will go from end to end
        var chain = new GoTweenChain();

        // the chain is removed once it is complete
        chain.autoRemoveOnComplete = true;

        // scale up and down twice
        chain.append(goScaleUp).append(goScaleDown).append(goScaleUp).append(goScaleDown);

        // set an onComplete handler that gets called when the chain completes
        chain.setOnCompleteHandler(tween =>
            {
                def.Resolve();
            });

        // play away!
        chain.play();
        return def.Promise();
    }
}
