using UnityEngine;

public class TranslateSprite : MonoBehaviour {

    public float Speed;
    public Vector3 From;
    public Vector3 To;
    public bool IsPlaying;
    public Transform MyTransform;
    private float Counter;

	// Use this for initialization
	void Start () {
        if (MyTransform == null)
        {
            MyTransform = transform;
        }
	}

	// Update is called once per frame
	void Update () {

        if (IsPlaying)
        {
            Counter += Time.deltaTime;
            MyTransform.localPosition = Vector3.Lerp(From, To, Counter / Speed);

            if (Counter >= Speed)
            {
                IsPlaying = false;
            }
        }
	}

    // Moves across the strip from From to To over Speed seconds
    public void Show()
    {
        Counter = 0;
        IsPlaying = true;
    }
}
