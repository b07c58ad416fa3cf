/*
 * Fires the Animator's "Activate" trigger at random intervals of 5 to 15 seconds. A new interval
 * is drawn after each firing.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomAnimator : MonoBehaviour {
    private float timeWaited;
	private float minWaitTime = 5f;
	private float maxWaitTime = 15f;
    private float targetWaitTime;

    public Animator Animator;

    // Use this for initialization
    void Start () {
        this.targetWaitTime = Random.Range(this.minWaitTime, this.maxWaitTime);
        this.Animator = this.GetComponent<Animator>();
    }
	
	// Update is called once per frame
	void Update () {
        this.timeWaited += Time.deltaTime;

        if(this.timeWaited >= this.targetWaitTime) {
            // Resetting to zero drops any time past the target, so the next interval counts from
            // this frame.
            this.timeWaited = 0f;
            this.targetWaitTime = Random.Range(this.minWaitTime, this.maxWaitTime);
            this.Animator.SetTrigger("Activate");
        }
    }
}
