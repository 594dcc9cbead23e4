using UnityEngine;
using UnityEngine.UI;

public class ToggleSprite : MonoBehaviour {

    public Graphic MySprite;
    public bool IsShowing;

	// Set in Awake, since other scripts' Start may Show or Hide this first
	void Awake () {
        if (MySprite == null)
        {
            MySprite = GetComponent<Graphic>();
        }
	}

    public void Toggle()
    {
        if (IsShowing == true)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    public void Show()
    {
        IsShowing = true;
        MySprite.enabled = true;
    }

    public void Hide()
    {
        IsShowing = false;
        MySprite.enabled = false;
    }
}
