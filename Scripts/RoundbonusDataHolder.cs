using UnityEngine;

/// <summary>
/// A round bonus card; its right side shows the reward at the end of the round.
/// </summary>
public class RoundbonusDataHolder : MonoBehaviour
{
    public GameObject RightSide;

    /// <summary>
    /// The last round has no end-of-round reward.
    /// </summary>
    public void DisableRightSide()
    {
        RightSide.SetActive(false);
    }
}
