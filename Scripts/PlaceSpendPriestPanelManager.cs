using System;
using UnityEngine;

/// <summary>
/// Asks whether the priest takes a place on the cult track or is spent for its steps.
/// </summary>
public class PlaceSpendPriestPanelManager : zfMonoBehaviourSingleton<PlaceSpendPriestPanelManager>
{
    public GameObject Panel;

    private Action place;
    private Action spend;

    public void Init(Action place, Action spend)
    {
        this.place = place;
        this.spend = spend;
        Panel.SetActive(true);
    }

    public void PlaceClicked()
    {
        Panel.SetActive(false);
        place();
    }

    public void SpendClicked()
    {
        Panel.SetActive(false);
        spend();
    }
}
