/*
 * Draws one map field: its terrain sprite, an optional pooled building and its bridges, whose
 * center pieces take a faction color. Clicks pass a tutorial filter and are then sent as the field
 * Id to whatever callback SetFocus last stored. Terraforming is split across calls: StartTerraform
 * stores the target color and a deferred and fires the Animator trigger. ChageColor, SpawnEffect
 * and AnimationEnd then read that stored state, and AnimationEnd resolves the deferred.
 */
using UnityEngine;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model.Map;

#pragma warning disable 0618
using Message = garvoVo.Logic.TXM.Model.Message;
using Promises;
using System;
using Assets.Scripts.DataSets;
using garvoVo.Logic.TXM.Model;
using UnityEngine.EventSystems;


/// <summary>
/// Bridge view whose center piece marks the owning faction once the bridge is shown.
/// </summary>
public class BridgeGO : MonoBehaviour
{
    [SerializeField]
    private GameObject CenterPiece;

    public void ShowCenterPiece(bool show, FactionType faction)
    {
        CenterPiece.SetActive(show);
        // The color is only set when showing, so a hidden piece keeps its last tint.
        if (show)
        {
            SpriteRenderer renderer = CenterPiece.GetComponent<SpriteRenderer>();
            renderer.color = PrefabHolder._.GetFactionColor(faction);
        }
    }
}

[ExecuteInEditMode]
public class MapFieldGO : MonoBehaviour, IPointerClickHandler
{
    public MapField Data;
    public Dictionary<int, BridgeGO> Bridges = new Dictionary<int, BridgeGO>();

    [SerializeField]
    private GameObject building;

    private Action<int> action;


    private FieldColor changeToColor;
    private Deferred<Exception> animationDeferred;

    [SerializeField]
    public SpriteRenderer image;


    public void AddBuilding(BuildingType buildingType, FactionType faction, Deferred<Exception> def)
    {
        // The old building goes back to the pool first, so this field tracks at most one spawned
        // building.
        if (building != null)
        {
            TrashMan.despawn(building);
        }

        // Building types not listed here are still spawned, just without an upgrade sound.
        switch (buildingType)
        {
            case BuildingType.House:
                MonoBehaviourSingleton<SoundManager>.Instance.Play("UpgradeDwelling");
                break;
            case BuildingType.Tradehouse:
                MonoBehaviourSingleton<SoundManager>.Instance.Play("UpgradeTradingPost");
                break;
            case BuildingType.Castle:
                MonoBehaviourSingleton<SoundManager>.Instance.Play("UpgradeFortress");
                break;
            case BuildingType.Temple:
                MonoBehaviourSingleton<SoundManager>.Instance.Play("UpgradeTemple");
                break;
            case BuildingType.Sanctuary:
                MonoBehaviourSingleton<SoundManager>.Instance.Play("UpgradeSanctuary");
                break;
        }

        var prefab = PrefabHolder._.GetBuilding(faction, buildingType);
        building = TrashMan.spawn(prefab);
        building.transform.SetParent(this.transform);
        building.transform.localPosition = Vector3.zero;
        // The building pops in two halves. With a duration of 1 it scales to 1.5 in 0.5, then back
        // to the prefab's own scale in 0.5. The deferred resolves when the second half starts, not
        // when it ends.
        Go.to(building.transform, ParameterHolder._.GUIMovementDuration / 2, new GoTweenConfig().scale(new Vector3(1.5f, 1.5f, 1.5f)).onComplete(x =>
        {
            Go.to(building.transform, ParameterHolder._.GUIMovementDuration / 2, new GoTweenConfig().scale(prefab.transform.localScale));
            if (def != null)
            {
                def.Resolve();
            }
        })
                );

    }

    public void SetFocus(bool active, Action<int> onclickAction)
    {
        if (!active)
        {
            if (building != null)
            {
                building.GetComponent<SpriteRenderer>().sortingOrder = 21;
            }
            // The building stays at 21 in both branches, so it always draws above the field image.
            // Focus only lifts the image from 0 to 20.
            image.sortingOrder = 0;
        }
        else
        {
            if (building != null)
            {
                building.GetComponent<SpriteRenderer>().sortingOrder = 21;
            }
            image.sortingOrder = 20;
        }
        // Each call replaces the click callback, and passing null turns clicks into no-ops apart
        // from the tutorial handling.
        action = onclickAction;
    }

	public void OnPointerClick (PointerEventData eventData)
    {
		// During the tutorial a click only counts for the listed step and coordinate pairs or the
		// accepted Id. Steps 116, 204 and 319 accept any field.
		if (MainGameScreenManager._.InTutorial) 
        {
			if (!((MainGameScreenManager._.TutorialStep == 112 && Data.XCoordinate == 5 && Data.YCoordinate == 5) || Data.Id == MainGameScreenManager._.TutorialAcceptedId ||
				(MainGameScreenManager._.TutorialStep == 116) ||
				(MainGameScreenManager._.TutorialStep == 137 && Data.XCoordinate == 6 && Data.YCoordinate == 4) ||
				(MainGameScreenManager._.TutorialStep == 204) ||
				(MainGameScreenManager._.TutorialStep == 212 && Data.XCoordinate == 0 && Data.YCoordinate == 3) ||
				(MainGameScreenManager._.TutorialStep == 319))) 
			{
				return;
			}
		}
		// These steps advance the tutorial on a click (116 on a field that takes the house); any other
		// accepted click hides the tutorial screen instead.
		if (MainGameScreenManager._.InTutorial && (MainGameScreenManager._.TutorialStep == 112 || MainGameScreenManager._.TutorialStep == 137 
            || MainGameScreenManager._.TutorialStep == 212 || MainGameScreenManager._.TutorialStep == 116 && action != null))
        {
			MainGameScreenManager._.AdvanceTutorial();
		}
		else 
		{
			TutorialScreenManager._.Hide();
		}
		// The callback gets the field Id only after the tutorial state has been updated.
		if (action != null)action(Data.Id);
	}


    public void StartTerraform(FieldColor newColor, Deferred<Exception> def)
    {
        // The color and deferred are kept in fields because the animation-driven methods below
        // read them later, not this call.
        changeToColor = newColor;
        this.GetComponent<Animator>().SetTrigger("Animate");

        animationDeferred = def;
        MonoBehaviourSingleton<SoundManager>.Instance.Play("Terraform");
    }

    public void ChageColor()
    {
        image.sprite = PrefabHolder._.GetFieldColorImage(changeToColor);
        
    }

    public void AnimationEnd()
    {
        if (animationDeferred != null)
        {
            animationDeferred.Resolve();
        }

        // Tutorial step 14 waits for a terraform to finish rather than for a click.
        if (MainGameScreenManager._.InTutorial && MainGameScreenManager._.TutorialStep == 14)
        {
            MainGameScreenManager._.AdvanceTutorial();
        }
    }

    /// <summary>
    /// Swaps the sprite at once, with no animation, sound, effect or deferred.
    /// </summary>
    public void ChageColorInOne(FieldColor newColor)
    {
        changeToColor = newColor;
        ChageColor();
    }

    public void SpawnEffect()
    {
        MonoBehaviourSingleton<SoundManager>.Instance.Stop("Terraform");
        // The sound name is built from the enum value's name, so each FieldColor needs a matching
        // "T"-prefixed clip.
        MonoBehaviourSingleton<SoundManager>.Instance.Play("T"+changeToColor);
        MonoBehaviourSingleton<SoundManager>.Instance.Play("TOompf");
        var prefab = PrefabHolder._.GetEffect(changeToColor);
        var newGameObject = TrashMan.spawn(prefab, new Vector3());
        // The effect is placed 2 units lower on z than the field, which is nearer a default camera
        // looking along +z, so it draws in front.
        newGameObject.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 2);
    }
}
