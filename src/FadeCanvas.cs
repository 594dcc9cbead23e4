/*
 * Fades a CanvasGroup's alpha in or out over Speed seconds, shaped by MyCurve. Show, Hide and
 * Toggle only set the direction and start playback; Update advances Counter each frame and stops
 * it at 0 or Speed.
 */
using UnityEngine;

public class FadeCanvas : MonoBehaviour {

    public float Speed;
    public AnimationCurve MyCurve;
    public bool IsForward;
    public bool IsPlaying;
    public CanvasGroup MyCanvas;
    /// <summary>
    /// Elapsed fade time, held at 0 or Speed once a fade ends; reversing mid-fade continues from
    /// its current value.
    /// </summary>
    private float Counter;

	// Use this for initialization
	void Start () {
        if (MyCanvas == null)
        {
            MyCanvas = GetComponent<CanvasGroup>();
        }
	}
	
	// Update is called once per frame
	void Update () {

        if(IsPlaying)
        {
            Counter += IsForward == true ? Time.deltaTime : -Time.deltaTime;
            // Counter / Speed gives the curve input from 0 to 1: with Speed 2 and Counter 0.5, the
            // curve is read at 0.25.
            MyCanvas.alpha = Mathf.Lerp(0, 1,MyCurve.Evaluate(Counter / Speed));

            if (IsForward == true)
            {
                if(Counter >= Speed)
                {
                    IsPlaying = false;
                    Counter = Speed;
                }
            }
            else
            {
                if (Counter <= 0)
                {
                    IsPlaying = false;
                    Counter = 0;
                }
            }
        }
	}

    public void Toggle()
    {
        IsForward = !IsForward;

        if(IsForward == true)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    public void Show()
    {
        IsForward = true;
        IsPlaying = true;
    }

    public void Hide()
    {
        IsForward = false;
        IsPlaying = true;
    }
}
