using UnityEngine;
using UnityEngine.UI;

public class ToggleOutline : MonoBehaviour {

    // The outline drawn around a winning card
    public Graphic Outline;

    public void Show()
    {
        Outline.enabled = true;
    }

    public void Hide()
    {
        Outline.enabled = false;
    }
}
