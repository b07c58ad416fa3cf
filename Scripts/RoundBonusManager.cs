using UnityEngine;

/// <summary>
/// The side panel with the round bonuses of the game.
/// </summary>
public class RoundBonusManager : zfMonoBehaviourSingleton<RoundBonusManager>
{
    public GameObject Panel;

    public void Hide()
    {
        Panel.SetActive(false);
    }
}
