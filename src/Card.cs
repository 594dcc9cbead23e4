/*
 * Shows one playing card in Unity UI and animates it into view face up or face down. SetCard looks
 * up sprites for a suit and value through GameManager.MyInstance, then starts one of two
 * coroutines after stopping both. Both coroutines pop the background in with a scale curve and end
 * by enabling the collider. The face-up one also fades the suit images and then grows the middle
 * value image. ClearCard hides every image and the collider so the card stays blank until SetCard
 * runs again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Card : MonoBehaviour {
    public Image Background;
    public BoxCollider2D MyCollider;
    //*******************************************
    //Card Faces
    //Top
    public Image Suit_Top;
    public Image Suit_Bottom;
    //Middle
    public Image Suit_Middle;
    public Image Value_Top;
    public Image Value_Bottom;
    public Image Value_Middle;
    //*******************************************
    //Colors
    public AnimationCurve Fade_Alpha;
    public float Fade_Speed;
    /// <summary>
    /// Elapsed-time counters for the three curves; each coroutine resets them to zero when it
    /// starts.
    /// </summary>
    float Fade_Time;
    //Scale Curve
    public AnimationCurve Scale_Curve;
    public float Scale_Speed;
    float Scale_Time;
    //*******************************************
    //Cover
    public AnimationCurve Background_Curve;
    public float Background_Speed;
    float Background_Time;
    //*******************************************
    //Data
    public int MySuit;
    public int MyValue;
    //*******************************************
    //Held
    bool held;
    //*******************************************
    //Sounds
    public AudioSource Sound01;
    public float SoundDelay01;
    public AudioSource Sound02;
    public float SoundDelay02;
    //*******************************************
    public bool Held { get { return held; } set { held = value; } }
    /// <summary>
    /// The setter ignores the assigned value and flips held: with held false, ToggleHeld = false
    /// sets it true.
    /// </summary>
    public bool ToggleHeld { get { return held; } set { held = !held; } }
    //*******************************************
    // Use this for initialization
    void Start () {
        Background.sprite = GameManager.MyInstance.GetBackground(true);
        // Replaces any collider set in the Inspector with the one on this GameObject; it is null
        // if none exists, which ClearCard and both coroutines check for.
        MyCollider = GetComponent<BoxCollider2D>();
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void ClearCard()
    {
        Suit_Top.enabled = false;
        Suit_Bottom.enabled = false;
        Suit_Middle.enabled = false;
        Value_Top.enabled = false;
        Value_Bottom.enabled = false;
        Value_Middle.enabled = false;
        // Color is a struct, so alpha is changed on a copy and written back; alpha 0 hides the
        // background.
        Color Background_Color = Background.color;
        Background_Color.a = 0f;
        Background.color = Background_Color;
        Held = false;
        if (MyCollider!=null)
        {
            MyCollider.enabled = false;
        }
        if (GetComponent<ToggleSprite>())
        {
            GetComponent<ToggleSprite>().Hide();
        }
    }

    public void SetCard(int suit, int value, bool isFace = true)
    {
        // isFace chooses the background sprite; the suit and value images are still set and
        // enabled either way, and AnimateCardBack hides them again.
        Background.sprite = GameManager.MyInstance.GetBackground(isFace);
        //*******************************************
        //Data
        MySuit = suit;
        MyValue = value;
        Card_Suit Deck_Suit = GameManager.MyInstance.GetSuit(MySuit);
        Suit_Top.sprite = Deck_Suit.Small;
        Suit_Bottom.sprite = Deck_Suit.Small;
        Suit_Middle.sprite = Deck_Suit.Large;
        // MyValue indexes the suit's Value collection directly, so it must be within that
        // collection's range.
        Value_Top.sprite = Deck_Suit.Value[MyValue].Small;
        Value_Bottom.sprite = Deck_Suit.Value[MyValue].Small;
        Value_Middle.sprite = Deck_Suit.Value[MyValue].Large;
        Suit_Top.enabled = true;
        Suit_Bottom.enabled = true;
        Suit_Middle.enabled = true;
        Value_Top.enabled = true;
        Value_Bottom.enabled = true;
        Value_Middle.enabled = true;
        //*******************************************
        if (isFace)
        {
            // Coroutines are started by name so StopCoroutine with the same name can stop a
            // running one; stopping both keeps the two animations from writing to the same images
            // at once.
            StopCoroutine("AnimateCardBack");
            StopCoroutine("AnimateCard");
            StartCoroutine("AnimateCard");
        }
        else
        {
            StopCoroutine("AnimateCard");
            StopCoroutine("AnimateCardBack");
            StartCoroutine("AnimateCardBack");
        }
    }
    IEnumerator AnimateCardBack()
    {
        if (Sound01 != null)
        {
            Sound01.PlayDelayed(SoundDelay01);
        }
        Fade_Time = 0;
        Scale_Time = 0;
        Background_Time = 0;
        //*******************************************
        Suit_Top.enabled = false;
        Suit_Bottom.enabled = false;
        Suit_Middle.enabled = false;
        Value_Top.enabled = false;
        Value_Bottom.enabled = false;
        Value_Middle.enabled = false;
        Color Background_Color = Background.color;
        Background_Color.a = 0f;
        Background.color = Background_Color;
        //*******************************************
        //Background Scale Animation
        while (Background_Time <= Background_Speed)
        {
            // Frame time is added until it passes Background_Speed. With Background_Speed 0.5 at
            // 0.1 s per frame, the curve is sampled at about 0.2, 0.4 up to 1.0, then once more
            // near 1.2. The curve's behaviour past 1 therefore sets the final scale.
            Background_Time += Time.deltaTime;
            //*******************************************
            Background.rectTransform.localScale = Vector3.one * Background_Curve.Evaluate(Background_Time/ Background_Speed);
            //*******************************************
            //Background
            Background_Color.a = 1f;
            Background.color = Background_Color;
            //*******************************************
            yield return 1;
        }
        yield return new WaitForSeconds(.1f);
        // The collider comes back on only after the scale animation and a 0.1 s pause.
        if (MyCollider!=null)
        {
            MyCollider.enabled = true;
        }
    }
    IEnumerator AnimateCard()
    {
        if (Sound01 != null)
        {
            Sound01.PlayDelayed(SoundDelay01);
        }
        Fade_Time = 0;
        Scale_Time = 0;
        Background_Time = 0;
        //*******************************************
        Value_Middle.enabled = false;
        Color color = Suit_Middle.color;
        color.a = Fade_Alpha.Evaluate(0f);
        Suit_Middle.color = color;
        Suit_Top.color = color;
        Color Background_Color = Background.color;
        Background_Color.a = 0f;
        Background.color = Background_Color;
        //*******************************************
        //Background Scale Animation
        while (Background_Time <= Background_Speed)
        {
            Background_Time += Time.deltaTime;
            //*******************************************
            Background.rectTransform.localScale = Vector3.one * Background_Curve.Evaluate(Background_Time / Background_Speed);
            //*******************************************
            //Background
            Background_Color.a = 1f;
            Background.color = Background_Color;
            //*******************************************
            yield return 1;
        }
        yield return new WaitForSeconds(.1f);
        //*******************************************
        //Face Cards Do Not Have Value
        if (MyValue < 13)
        {
            //Fade in Top color 
            while (Fade_Time <= Fade_Speed)
            {
                Fade_Time += Time.deltaTime;
                //*******************************************
                color.a = Fade_Alpha.Evaluate(Fade_Time / Fade_Speed);
                Suit_Middle.color = color;
                Suit_Top.color = color;
                //*******************************************
                yield return 1;
            }
            // Pins the end values because the last sample can overshoot 1: Suit_Middle takes the
            // curve's value at 1, while Suit_Top is forced fully opaque.
            color.a = Fade_Alpha.Evaluate(1f);
            Suit_Middle.color = color;
            color.a = 1f;
            Suit_Top.color = color;
            yield return new WaitForSeconds(.1f);
        }
        else
        {
            // With MyValue 13 or above, the fade is skipped and both suit images keep the curve's
            // starting alpha.
            color.a = Fade_Alpha.Evaluate(0f);
            Suit_Middle.color = color;
            Suit_Top.color = color;
        }
        //*******************************************
        if (Sound02 != null)
        {
            Sound02.PlayDelayed(SoundDelay02);
        }
        // The middle value image appears only now and grows along Scale_Curve; unlike the fade,
        // its last sample is not pinned to the curve's end.
        Value_Middle.enabled = true;
        //*******************************************
        Scale_Time = 0;
        //*******************************************
        while (Scale_Time <= Scale_Speed)
        {
            Scale_Time += Time.deltaTime;
            //*******************************************
            Value_Middle.rectTransform.localScale = Vector3.one * Scale_Curve.Evaluate(Scale_Time / Scale_Speed);
            //*******************************************
            yield return 1;
        }
        // The collider is enabled only once the whole face-up sequence has finished.
        if (MyCollider!=null)
        {
            MyCollider.enabled = true;
        }
    }
}
