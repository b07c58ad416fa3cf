/*
 * Shows one faction's icon with a number beside it. SetComponents binds the first Image and Text
 * found on this object or its children, and Init fills them.
 */
using UnityEngine;
using UnityEngine.UI;
using garvoVo.Logic.TXM.Model;

public class CultScoreData : MonoBehaviour
{
    [SerializeField]
    private Image FactionImage;
    [SerializeField]
    private Text AmountText;

    [ContextMenu("Set Components")]
    public void SetComponents()
    {
        FactionImage = GetComponentInChildren<Image>();
        AmountText = GetComponentInChildren<Text>();
    }

    public void Init(FactionType faction, int amount)
    {
        FactionImage.sprite = PrefabHolder._.GetFactionImage(faction);
        AmountText.text = amount.ToString();
    }
}
