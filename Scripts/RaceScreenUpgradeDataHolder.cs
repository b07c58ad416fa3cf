using Promises;
using UnityEngine;

public class RaceScreenUpgradeDataHolder : MonoBehaviour {
    public GameObject[] Covers;
    public GameObject Blocked;

    public void Init(int currentLevel, bool blocked) {
        for (int i = 0; i < Covers.Length; i++) {
            // Cover i hides level i, so levels 0 through currentLevel show; a currentLevel of 2
            // shows three entries and a negative level covers all of them.
            bool isShown = currentLevel >= i;
            this.Covers[i].SetActive(!isShown);
        }

        if (this.Blocked != null) {
            this.Blocked.SetActive(blocked);
        }
    }

    /// <summary>
    /// Pulses the entry at newLevel under the holder's second child up to 1.5 scale and back,
    /// each half taking half of GUIMovementDuration; the promise resolves only after the shrink
    /// completes.
    /// </summary>
    public Promise Upgraded(int newLevel) {
        Deferred def = new Deferred();

        // The index counts from zero, so callers pass a level relative to the faction's minimum,
        // not an absolute value.
        Go.to(this.transform.GetChild(1).GetChild(newLevel), zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 2f, new GoTweenConfig().scale(new Vector3(1.5f, 1.5f, 1.5f)).onComplete(delegate(AbstractGoTween tween) {
            Go.to(this.transform.GetChild(1).GetChild(newLevel), zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration / 2f, new GoTweenConfig().scale(Vector3.one).onComplete(delegate(AbstractGoTween tween2) {
                def.Resolve();
            }));
        }));

        return def.Promise();
    }
}
