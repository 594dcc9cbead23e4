using UnityEngine;

public class ScaleSprite : MonoBehaviour {

    public float Scale_Speed_In;
    public float Scale_Speed_Out;
    public bool IsShowing = true;
    public Transform MyTransform;
    private float Counter = 1;

	// Set in Awake, since other scripts' Start may Show or Hide this first
	void Awake () {
        if (MyTransform == null)
        {
            MyTransform = transform;
        }
	}

	// Update is called once per frame
	void Update () {

        // Counter runs from 0 (no size) to 1 (full size)
        float Target = IsShowing == true ? 1 : 0;
        if (Counter != Target)
        {
            float Speed = IsShowing == true ? Scale_Speed_In : Scale_Speed_Out;
            float Step = Speed > 0 ? Time.deltaTime / Speed : 1;
            Counter = Mathf.Clamp01(IsShowing == true ? Counter + Step : Counter - Step);
            MyTransform.localScale = Vector3.one * Counter;
        }
	}

    public void Show()
    {
        IsShowing = true;
    }

    public void Hide()
    {
        IsShowing = false;
    }
}
