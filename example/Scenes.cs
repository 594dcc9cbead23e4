// The Loader, Poker and Blackjack scenes, built in code with the engine stand-in as the
// scripts expect them. Art is missing: every sprite is a blank placeholder with a name.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Builds each scene's object tree in code and wires its components into the game scripts' public
/// fields. Register maps scene names to builders. The Loader builder sets up globals and a
/// LoadScene pointed at Poker. The two table builders share BuildGameManager for the money,
/// leaderboard and banner parts and BuildShared for the window, menu and table switch. BuildShared
/// also fills the static fields that Player's commands reach, so each table build replaces them
/// with the new scene's objects.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Order matters: suit s gets Card_Textures[s], and Player prints SuitNames[MySuit], so suit 0
    /// shows as Hearts.
    /// </summary>
    public static readonly string[] SuitNames = { "Hearts", "Diamonds", "Clubs", "Spades" };
    /// <summary>
    /// Fourteen values, 2 at index 0 through A at 12 and Bonus at 13; each suit gets one face per
    /// entry, in this order.
    /// </summary>
    public static readonly string[] ValueNames = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A", "Bonus" };

    // The scene's objects that the buttons reach.
    public static DisableGameObject Window;
    /// <summary>
    /// Its Prefab's parent holds the tiles that Player's ad command counts.
    /// </summary>
    public static MoreGames Ads;
    public static FadeCanvas Menu;
    public static LoadScene Tables;

    public static void Register()
    {
        // These names must match the ones passed to Engine.LoadScene, such as Player.Start's
        // Loader and the LoadScene targets set below.
        Engine.RegisterScene("Loader", BuildLoader);
        Engine.RegisterScene("Poker", BuildPoker);
        Engine.RegisterScene("Blackjack", BuildBlackjack);
    }

    /// <summary>
    /// A null parent makes a root object, as for each scene's Canvas.
    /// </summary>
    static GameObject Make(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }

    static T Make<T>(string name, Transform parent) where T : Component, new()
    {
        // Returns the added component, not the object; callers reach the object through it.
        return Make(name, parent).AddComponent<T>();
    }

    static Text Label(string name, Transform parent, string text)
    {
        // A label made with an empty string stays out of Player's printout until the game writes
        // text to it.
        Text label = Make<Text>(name, parent);
        label.text = text;
        return label;
    }

    static AnimationCurve Linear()
    {
        // Identity from 0 to 1, so fades, scales and background changes move at an even rate.
        return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    }

    static void BuildLoader()
    {
        Make<InitGlobals>("Globals", null);
        LoadScene loader = Make<LoadScene>("Loader", null);
        // Points the Loader scene's LoadScene at the scene BuildPoker makes, with DoLoad set.
        loader.DoLoad = true;
        loader.Name = "Poker";
    }

    static GameManager BuildGameManager(Transform canvas)
    {
        GameManager gm = Make<GameManager>("GameManager", canvas);
        // A root object whose enabled flag Player's InputOn reads for the input check of every
        // command except wait and quit.
        gm.Event_System = Make<EventSystem>("EventSystem", null);
        // One entry per suit with a face per value: 4 × 14 = 56 faces, their sprites named like "Q
        // Small" and "Q".
        gm.Card_Textures = new Card_Suit[SuitNames.Length];
        for (int s = 0; s < SuitNames.Length; s++)
        {
            Card_Suit suit = new Card_Suit();
            suit.Name = SuitNames[s];
            suit.Small = new Sprite(SuitNames[s] + " Small");
            suit.Large = new Sprite(SuitNames[s]);
            suit.Value = new List<Card_Face>();
            foreach (string value in ValueNames)
            {
                Card_Face face = new Card_Face();
                face.Small = new Sprite(value + " Small");
                face.Large = new Sprite(value);
                suit.Value.Add(face);
            }
            gm.Card_Textures[s] = suit;
        }
        gm.Card_Background = new Sprite("Card Face");
        gm.Card_Back_Background = new Sprite("Card Back");
        gm.Betting_Label = Label("Betting_Label", canvas, "");

        // The credits command checks this group, and both dealers get the same group as
        // MoreCredits_Canvas.
        gm.MoreCreditsCanvas = Make<CanvasGroup>("MoreCreditsCanvas", canvas);
        Transform credits = gm.MoreCreditsCanvas.transform;
        gm.Balance_Label = Label("Balance", credits, "");
        gm.CreditTimerLabel = Label("CreditTimerLabel", credits, "");
        gm.Shine = Make("Shine", credits);
        gm.CreditSparkles = Make("CreditSparkles", credits);
        gm.CreditSparkles.AddComponent<ParticleSystem>();
        RandomDuration sparkle = gm.CreditSparkles.AddComponent<RandomDuration>();
        sparkle.Duration = new Vector2(2, 5);
        sparkle.EmitAmount = 12;
        sparkle.PlaySound = true;
        sparkle.Sound = gm.CreditSparkles.AddComponent<AudioSource>();

        // A label, so its caption prints, and the login command tests this object's active state.
        gm.LoginButton = Label("LoginButton", canvas, "Log in with Facebook").gameObject;
        gm.Leaderboard_Layout = Make<VerticalLayoutGroup>("Leaderboard", canvas);
        // Five leaderboard slots, each a picture and three empty labels that print only once
        // filled.
        for (int i = 1; i <= 5; i++)
        {
            Transform slot = Make("Slot" + i, gm.Leaderboard_Layout.transform).transform;
            Make<RawImage>("Pic", slot);
            Label("Rank", slot, "");
            Label("Name", slot, "");
            Label("Score", slot, "");
        }

        gm.Logo = Make("Logo", canvas);
        // With no Scale_Speed_In, ScaleSprite takes a full step at once: the logo appears in one
        // frame and shrinks over 1 second.
        Make<Image>("Logo", gm.Logo.transform).gameObject.AddComponent<ScaleSprite>().Scale_Speed_Out = 1;

        // Hidden twice, with the component disabled and the object inactive, so it prints only
        // once both are turned on.
        Text sponsor = Label("SponsorMessage", canvas, "A word from our sponsor");
        sponsor.enabled = false;
        sponsor.gameObject.AddComponent<ToggleSprite>();
        sponsor.gameObject.AddComponent<ScaleSprite>().Scale_Speed_Out = 0.5f;
        sponsor.gameObject.SetActive(false);

        gm.BannerMessage = Label("BannerMessage", canvas, "");
        TranslateSprite banner = gm.BannerMessage.gameObject.AddComponent<TranslateSprite>();
        // TranslateSprite interpolates by Counter / Speed, so Show slides the banner from x -600
        // to 600 over 3 seconds.
        banner.Speed = 3;
        banner.From = new Vector3(-600, 0, 0);
        banner.To = new Vector3(600, 0, 0);
        gm.SponsorMessage = sponsor.gameObject;
        return gm;
    }

    static Card BuildCard(string name, Transform parent, bool withMarkers)
    {
        GameObject go = Make(name, parent);
        Card card = go.AddComponent<Card>();
        go.AddComponent<BoxCollider2D>();
        card.Background = Make<Image>("Background", go.transform);
        // Alpha 0 keeps the card out of Player's printout until its background is made visible.
        card.Background.color = new Color(1, 1, 1, 0);
        // Player prints the card as its back whenever this Face child is inactive.
        Transform face = Make("Face", go.transform).transform;
        card.Suit_Top = Make<Image>("Suit_Top", face);
        card.Suit_Bottom = Make<Image>("Suit_Bottom", face);
        card.Suit_Middle = Make<Image>("Suit_Middle", face);
        card.Value_Top = Make<Image>("Value_Top", face);
        card.Value_Bottom = Make<Image>("Value_Bottom", face);
        card.Value_Middle = Make<Image>("Value_Middle", face);
        card.Fade_Alpha = Linear();
        card.Scale_Curve = Linear();
        card.Background_Curve = Linear();
        card.Fade_Speed = 0.15f;
        card.Scale_Speed = 0.15f;
        card.Background_Speed = 0.15f;
        card.Sound01 = go.AddComponent<AudioSource>();
        // Both sounds share the one AudioSource.
        card.Sound02 = card.Sound01;
        // Markers give a Held image driven by ToggleSprite and an Outline image driven by
        // ToggleOutline, both off at first; Player prints them as held and outlined.
        if (withMarkers)
        {
            Image held = Make<Image>("Held", go.transform);
            held.enabled = false;
            go.AddComponent<ToggleSprite>().MySprite = held;
            Image outline = Make<Image>("Outline", go.transform);
            outline.enabled = false;
            go.AddComponent<ToggleOutline>().Outline = outline;
        }
        return card;
    }

    static Text ResultLabel(Transform canvas)
    {
        Text label = Label("Result_Label", canvas, "");
        // No MySprite is set, so ToggleSprite's Awake falls back to the object's own Graphic.
        label.gameObject.AddComponent<ToggleSprite>();
        ScaleSprite scale = label.gameObject.AddComponent<ScaleSprite>();
        // ScaleSprite steps by deltaTime / 0.25, so growing or shrinking takes a quarter second.
        scale.Scale_Speed_In = 0.25f;
        scale.Scale_Speed_Out = 0.25f;
        return label;
    }

    static ParticleSystem MoneyDrop(Transform canvas)
    {
        ParticleSystem drop = Make<ParticleSystem>("MoneyDrop", canvas);
        drop.gameObject.AddComponent<AudioSource>();
        return drop;
    }

    // The More Games window, the menu panel and the table switch, alike on both tables.
    static void BuildShared(Transform canvas)
    {
        GameObject window = Make("MoreGames", canvas);
        Window = window.AddComponent<DisableGameObject>();
        Ads = window.AddComponent<MoreGames>();
        // The query goes to the local offer-wall server, which keeps only the first cnt banners of
        // its feed, here at most 10.
        Ads.Query = Appnext.OfferWall.Start().Url + "offerWallApi.aspx?id=YOUR_APPNEXT_ID&cnt=10&type=xml";
        GameObject tile = Make("MoreGamesPrefab", Make("Tiles", window.transform).transform);
        Label("Title", tile.transform, "");
        Label("Desc", tile.transform, "");
        Make<RawImage>("Pic", tile.transform);
        Ads.Prefab = tile;
        // Starts closed; ad and close are refused until more opens it.
        window.SetActive(false);

        CanvasGroup panel = Make<CanvasGroup>("Menu", canvas);
        // Starts fully transparent; the menu command toggles the FadeCanvas set on it.
        panel.alpha = 0;
        Menu = panel.gameObject.AddComponent<FadeCanvas>();
        Menu.Speed = 0.5f;
        Menu.MyCurve = Linear();
        // DoLoad is not set here, unlike the Loader's; Player calls its Load for the poker and
        // blackjack commands.
        Tables = Make<LoadScene>("Tables", canvas);
    }

    static void BuildPoker()
    {
        Transform canvas = Make("Canvas", null).transform;
        GameManager gm = BuildGameManager(canvas);
        PokerDealer dealer = Make<PokerDealer>("PokerDealer", canvas);
        dealer.Deal_Speed = 0.2f;
        dealer.Card_Canvas = Make<CanvasGroup>("Card_Canvas", canvas);
        dealer.Card_Prefabs = new Card[5];
        for (int i = 0; i < dealer.Card_Prefabs.Length; i++)
        {
            // Five cards with held and outline markers, reached as hold 1 to hold 5.
            dealer.Card_Prefabs[i] = BuildCard("Card" + (i + 1), dealer.Card_Canvas.transform, true);
        }
        dealer.Bet_Canvas = Make<CanvasGroup>("Bet_Canvas", canvas);
        dealer.Deal_Canvas = Make<CanvasGroup>("Deal_Canvas", canvas);
        dealer.DoubleUp_Canvas = Make<CanvasGroup>("DoubleUp_Canvas", canvas);
        Make("Glow", Make("DoubleUp_Button", dealer.DoubleUp_Canvas.transform).transform);
        dealer.MoreCredits_Canvas = gm.MoreCreditsCanvas;

        Transform doubleUp = Make<CanvasGroup>("DoubleUp_Group", canvas).transform;
        dealer.DoubleUp_Group = doubleUp.gameObject;
        dealer.DoubleUp_Betting_Label = Label("DoubleUp_Betting_Label", doubleUp, "");
        dealer.Double_Dealer = BuildCard("Double_Dealer", doubleUp, false);
        // Player's pick command checks this group before choosing Double_01 or Double_02.
        dealer.DoubleUp_Card_Group = Make<CanvasGroup>("DoubleUp_Card_Group", doubleUp);
        dealer.Double_01 = BuildCard("Double_01", dealer.DoubleUp_Card_Group.transform, false);
        dealer.Double_02 = BuildCard("Double_02", dealer.DoubleUp_Card_Group.transform, false);
        // These two were built without markers, so only an outline is added.
        dealer.Double_01.gameObject.AddComponent<ToggleOutline>().Outline = Make<Image>("Outline", dealer.Double_01.transform);
        dealer.Double_02.gameObject.AddComponent<ToggleOutline>().Outline = Make<Image>("Outline", dealer.Double_02.transform);
        dealer.DoubleUp_Result_Group = Make("DoubleUp_Result_Group", doubleUp);
        dealer.DoubleUp_Result = Label("DoubleUp_Result", dealer.DoubleUp_Result_Group.transform, "");
        dealer.DoubleUp_Win_Group = Make("DoubleUp_Win_Group", doubleUp);

        dealer.Payout_Group = Make("Payout_Group", canvas);
        Label("Payouts", dealer.Payout_Group.transform, "Bonus x3: bonus round\nRoyal Flush 2500\nFour Aces 160\nFour of a Kind 80\nStraight Flush 50\nFullhouse 12\nFlush 10\nStraight 8\nThree of a Kind 4.5\n2 Pair 2.5\nJacks or Better 1.5");
        // Hidden until the payouts command; close payouts checks this object's active state.
        dealer.Payout_Group.SetActive(false);
        dealer.Result_Label = ResultLabel(canvas);
        dealer.MoneyDrop = MoneyDrop(canvas);
        dealer.Sparks = Make<ParticleSystem>("Sparks", canvas);
        dealer.LoseMessage = new string[] { "So close!", "Better luck\nnext time!", "Try again!" };

        BonusRoundController bonus = Make<BonusRoundController>("BonusRound", canvas);
        // Six prizes, shuffled into hidden places by BeginBonus; PickPrize then reads the picked
        // place.
        bonus.Prizes = new float[] { 5, 10, 15, 20, 25, 50 };
        bonus.Bonus_Group = Make("Bonus_Group", bonus.transform);
        // The prompt's upper bound follows Prizes.Length, matching the range Player's bonus
        // command checks.
        Label("Bonus_Prompt", bonus.Bonus_Group.transform, "Pick a prize: 1 to " + bonus.Prizes.Length);
        // Inactive until BeginBonus turns it on; PickPrize turns it off again.
        bonus.Bonus_Group.SetActive(false);
        BuildShared(canvas);
    }

    static void BuildBlackjack()
    {
        Transform canvas = Make("Canvas", null).transform;
        GameManager gm = BuildGameManager(canvas);
        BlackjackDealer dealer = Make<BlackjackDealer>("BlackjackDealer", canvas);
        dealer.Deal_Speed = 0.2f;
        dealer.Card_Canvas = Make<CanvasGroup>("Card_Canvas", canvas);
        Transform table = Make("Table", dealer.Card_Canvas.transform).transform;
        dealer.Player_Cards = new Card[] { BuildCard("Player1", table, false), BuildCard("Player2", table, false) };
        dealer.Dealer_Cards = new Card[] { BuildCard("Dealer1", table, false), BuildCard("Dealer2", table, false) };
        dealer.Card_Prefab = BuildCard("Card_Prefab", table, false).gameObject;
        // Built like the other cards, then deactivated, so it neither prints nor counts as
        // visible.
        dealer.Card_Prefab.SetActive(false);
        dealer.PlayerHole = new Vector3(-60, -150, 0);
        dealer.DealerHole = new Vector3(-60, 150, 0);
        dealer.HoleSpacing = 40;
        dealer.HoleRotation = 5;
        dealer.PlayerStatus = Label("PlayerStatus", canvas, "");
        dealer.DealerStatus = Label("DealerStatus", canvas, "");
        dealer.Bet_Canvas = Make<CanvasGroup>("Bet_Canvas", canvas);
        dealer.Deal_Canvas = Make<CanvasGroup>("Deal_Canvas", canvas);
        // The Stay and Hit groups gate Player's stay and hit commands.
        dealer.Stay_Canvas = Make<CanvasGroup>("Stay_Canvas", canvas);
        dealer.Hit_Canvas = Make<CanvasGroup>("Hit_Canvas", canvas);
        dealer.MoreCredits_Canvas = gm.MoreCreditsCanvas;
        dealer.Result_Label = ResultLabel(canvas);
        dealer.MoneyDrop = MoneyDrop(canvas);
        dealer.Sparks = Make<ParticleSystem>("Sparks", canvas);
        // A single losing message, where the Poker scene has three.
        dealer.LoseMessage = new string[] { "So close!" };
        BuildShared(canvas);
    }
}
