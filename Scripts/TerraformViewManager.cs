using System;
using System.Linq;
using garvoVo.Logic.TXM.Model.Map;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The colour picker of the terraform, volcano, home-colour and extra-colour prompts: a TerraformButton
/// per colour; the chosen colour answers the prompt.
/// </summary>
public class TerraformViewManager : zfMonoBehaviourSingleton<TerraformViewManager>
{
    public GameObject Panel;

    public Text DescriptionText;

    public TerraformButton[] ColorButtons;

    private Guid playerId;

    private static readonly FieldColor[] Colors = { FieldColor.Wasteland, FieldColor.Forest, FieldColor.Desert, FieldColor.Fields, FieldColor.Lake, FieldColor.Swamp, FieldColor.Mountain };

    public void Init(Guid playerId, string text)
    {
        this.playerId = playerId;
        DescriptionText.text = text + ": " + string.Join(", ", Colors.Select(c => c.ToString()).ToArray());
        for (int i = 0; i < ColorButtons.Length && i < Colors.Length; i++)
            ColorButtons[i].Init(Colors[i], true);
        Panel.SetActive(true);
    }

    public void TerraformSelected(FieldColor color)
    {
        MessageManager._.RequestCompleteChooseColor(color, playerId);
    }

    public void Hide()
    {
        Panel.SetActive(false);
    }
}
