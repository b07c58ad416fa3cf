/*
 * Shows a text prompt with the tweener's "Enter" transition and hides it with "Exit". While the
 * prompt is shown, any left mouse release hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrompterManager : zfMonoBehaviourSingleton<PrompterManager> {
    [SerializeField]
    private zfUGUITweener tweener;
    [SerializeField]
    private Text text;

    private bool shown;

    public void Show(string content) {
        this.shown = true;
        this.tweener.StartTransition("Enter", null);
        this.text.text = content;
    }

    public void Hide() {
        this.shown = false;
        this.tweener.StartTransition("Exit", null);
    }

    private void Update() {
        if (this.shown) {
            // Button 0 is the left mouse button, and the hide fires on its release, not on the
            // press.
            if (Input.GetMouseButtonUp(0)) {
                this.Hide();
            }
        }
    }
}
