using garvoVo.Logic.TXM.Model;
using Promises;
using UnityEngine;

/// <summary>
/// Faction Button class
/// </summary>
[System.Serializable]
public class FactionButton
{
    /// <summary>
    /// Gets or sets the Faction Type
    /// </summary>
    public FactionType FactionType;

    /// <summary>
    /// Gets or sets the Game Object
    /// </summary>
    public GameObject Object;
}
