/*
 * Shows one field color as a button: Init sets its sprite and clickability, and a click passes the
 * stored color to the terraform view manager.
 */
using garvoVo.Logic.TXM.Model.Map;
using garvoVo.Logic.TXM.Model.User;
using UnityEngine;
using UnityEngine.UI;

public class TerraformButton : MonoBehaviour
{
    [SerializeField]
    private Image colorImage;

    private FieldColor fieldColor;

    public void Init(FieldColor color, bool interactive, bool homecolor = false)
    {
        fieldColor = color;
        colorImage.sprite = zfMonoBehaviourSingleton<PrefabHolder>._.GetFieldColorButtonImage(color);
        colorImage.GetComponent<Button>().interactable = interactive;
        if (homecolor && interactive)
        {
            // An interactive home color selects itself after 0.1 seconds, as if clicked.
            Run.After(0.1f, Clicked);
        }
    }

    public void Clicked()
    {
        zfMonoBehaviourSingleton<TerraformViewManager>._.TerraformSelected(fieldColor);
    }

    /// <summary>
    /// Changes only the sprite, so a click still reports the color from the other Init.
    /// </summary>
    internal void Init(FieldColor color)
    {
        colorImage.sprite = zfMonoBehaviourSingleton<PrefabHolder>._.GetFieldColorButtonImage(color);
    }
}
