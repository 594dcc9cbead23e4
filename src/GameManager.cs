/*
 * Runs the money and social layer of a card game. Awake loads bet, balance and credit timer from
 * PlayerPrefs, and Update keeps them on screen and saves them whenever the balance changes. Start
 * waits for any cached Parse user to refresh, then starts two endless coroutines: one pushes the
 * balance to Parse and refills the leaderboard slots, the other cycles recent scores through the
 * banner. Facebook login chains through callbacks into a Parse log-in or, failing that, a sign-up.
 * A ten-minute timer, or a balance under 1, unlocks a button that grants 100 credits alongside an
 * ad.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using Parse;
using UnityEngine.Advertisements;

/// <summary>
/// One leaderboard row while UpdateParse builds it; Score is already formatted as currency.
/// </summary>
[System.Serializable]
public class Leader_Slot
{
    public Texture2D Pic;
    public string Name;
    public string Score;
}

[System.Serializable]
public class Card_Face
{
    public Sprite Small;
    public Sprite Large;
}

/// <summary>
/// Sprites for one suit; Value holds a Card_Face per card value.
/// </summary>
[System.Serializable]
public class Card_Suit
{
    public string Name;
    public Sprite Small;
    public Sprite Large;
    public List<Card_Face> Value;
}

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake; a static handle to this manager.
    /// </summary>
    public static GameManager MyInstance;
    public UnityEngine.EventSystems.EventSystem Event_System;
    /// <summary>
    /// Indexed by suit number in GetSuit.
    /// </summary>
    public Card_Suit[] Card_Textures;
    public Sprite Card_Background;
    public Sprite Card_Back_Background;

    public float Bet;
    /// <summary>
    /// Bet only grows while it is below this limit.
    /// </summary>
    public float MaxBet;
    public Text Betting_Label;

    public float Balance;
    /// <summary>
    /// Balance as last written to PlayerPrefs; Update compares against it to decide when to save.
    /// </summary>
    public float LastBalance;
    public Text Balance_Label;
    private bool IsIncreasingBet;

    public ParseUser User;
    public Texture2D Pic;
    public GameObject LoginButton;

    public VerticalLayoutGroup Leaderboard_Layout;
    /// <summary>
    /// Filled in Awake from the layout's children in hierarchy order; its length also limits the
    /// leaderboard query.
    /// </summary>
    public GameObject[] Leaderboard_Slots;

    /// <summary>
    /// Seconds since credits were last earned; at 600 or more the earn-credits button unlocks.
    /// </summary>
    public float CreditTimer;
    public GameObject Shine;
    public CanvasGroup MoreCreditsCanvas;
    public Text BannerMessage;
    public Text CreditTimerLabel;
    public GameObject CreditSparkles;

    public GameObject SponsorMessage;
    public GameObject Logo;

    void Awake()
    {
        // Built in Awake so the slots exist before Start calls ClearBoard and UpdateParse.
        Leaderboard_Slots = new GameObject[Leaderboard_Layout.transform.childCount];
        int Counter = 0;
        foreach (Transform child in Leaderboard_Layout.transform)
        {
            Leaderboard_Slots[Counter] = child.gameObject;
            Counter++;
        }

        // Saved values with first-run defaults: bet 1 and balance 25.
        Bet = PlayerPrefs.GetFloat("Bet", 1);
        Balance = PlayerPrefs.GetFloat("B", 25);
        LastBalance = Balance;
        MyInstance = this;

        // A low balance skips the saved timer; 600 makes the button available at once.
        if (Balance <= 10)
        {
            CreditTimer = 600;
        }
        else
        {
            CreditTimer = PlayerPrefs.GetFloat("CT",300);
        }
    }

    // Use this for initialization
    IEnumerator Start () {
        // Refreshes the cached session's user first; if that fails, User stays null and the login
        // button remains.
        if (ParseUser.CurrentUser != null)
        {
            var userFetchTask = ParseUser.CurrentUser.FetchAsync();
            while (!userFetchTask.IsCompleted)
            {
                yield return null;
            }

            if (userFetchTask.IsFaulted || userFetchTask.IsCanceled)
            {
                Debug.Log("Error getting user object.");
            }
            else
            {
                User = ParseUser.CurrentUser;
            }
        }

        // UpdateParse runs only up to its first yield here, and it writes a slot only after a
        // picture download, so ClearBoard leaves empty rows until the first query returns.
        StartCoroutine(UpdateParse());
        ClearBoard();
        StartCoroutine(UpdateBanner());

        Logo.SetActive(true);
        // Starts the logo's outro and turns it off once ScaleSprite's Scale_Speed_Out seconds have
        // passed.
        Logo.transform.FindChild("Logo").GetComponent<ScaleSprite>().Hide();
        yield return new WaitForSeconds(Logo.transform.FindChild("Logo").GetComponent<ScaleSprite>().Scale_Speed_Out);
        Logo.SetActive(false);
    }

    /// <summary>
    /// Each pass fetches the five newest Recent_Score rows and shows each one for the
    /// TranslateSprite's Speed plus half a second. A failed query waits ten extra seconds before
    /// the next try.
    /// </summary>
    IEnumerator UpdateBanner()
    {
        yield return new WaitForSeconds(5);
        while (true)
        {
            var QueryTask = ParseObject.GetQuery("Recent_Score").OrderByDescending("createdAt").Limit(5).FindAsync();
            while (!QueryTask.IsCompleted)
            {
                yield return 1;
            }

            if (QueryTask.IsFaulted || QueryTask.IsCanceled)
            {
                Debug.Log("Score Query Failed");
                yield return new WaitForSeconds(10);
            }
            else
            {
                IEnumerable<ParseObject> ScoreObjs = QueryTask.Result;

                foreach (var Obj in ScoreObjs)
                {
                    BannerMessage.text = Obj.Get<string>("Name") + " - " + Obj.Get<string>("Hand") + " - " + Obj.Get<string>("Amount");
                    BannerMessage.GetComponent<TranslateSprite>().Show();
                    yield return new WaitForSeconds(BannerMessage.GetComponent<TranslateSprite>().Speed);
                    yield return new WaitForSeconds(0.5f);
                    BannerMessage.text = string.Empty;
                }
            }

            // With zero results, the next query starts one frame later.
            yield return 1;
        }
    }

    IEnumerator UpdateParse()
    {
        // Starts at -1 so that the first pass with a valid user saves the balance, unless the
        // balance is itself -1.
        float LastParseBalance = -1;

        while (true)
        {
            if (User != null && User.IsAuthenticated)
            {
                // Writes only when the balance differs from the last successful save.
                if (LastParseBalance != Balance)
                {
                    User["credits"] = Balance;
                    var SaveTask = User.SaveAsync();
                    while (!SaveTask.IsCompleted)
                    {
                        yield return 1;
                    }

                    // A failed save leaves LastParseBalance as it was, so the next pass tries again.
                    if (SaveTask.IsFaulted || SaveTask.IsCanceled)
                    {
                        Debug.Log("Saving User Failed");
                    }
                    else
                    {
                        LastParseBalance = Balance;
                    }
                }
            }
            else
            {
                Debug.Log("User not valid yet.");
            }

            // The leaderboard refresh runs whether or not a user is logged in, asking for at most
            // one row per slot.
            var QueryTask = ParseUser.Query.OrderByDescending("credits").Limit(Leaderboard_Slots.Length).FindAsync();
            while (!QueryTask.IsCompleted)
            {
                yield return 1;
            }

            if (QueryTask.IsFaulted || QueryTask.IsCanceled)
            {
                Debug.Log("Leader Query Failed");
            }
            else
            {
                IEnumerable<ParseUser> leaders = QueryTask.Result;

                int Index = 0;

                foreach (var user in leaders)
                {
                    Leader_Slot slot = new Leader_Slot();
                    slot.Name = user["name"] as string;
                    float Score = user.Get<float>("credits");
                    // "C" uses the current culture's currency format; in US English, 125 becomes
                    // "$125.00".
                    slot.Score = Score.ToString("C");

                    // Each picture download is awaited in turn, so a slow image delays the rows
                    // after it.
                    WWW www = new WWW(user["url"] as string);
                    yield return www;

                    if (www.error == null)
                        slot.Pic = www.texture;
                    else
                        slot.Pic = null;

                    if (Index < Leaderboard_Slots.Length)
                    {
                        Leaderboard_Slots[Index].transform.FindChild("Pic").GetComponent<RawImage>().texture = slot.Pic;

                        if(slot.Pic != null)
                        {
                            Leaderboard_Slots[Index].transform.FindChild("Pic").gameObject.SetActive(true);
                        }
                        else
                        {
                            Leaderboard_Slots[Index].transform.FindChild("Pic").gameObject.SetActive(false);
                        }

                        // Rank is 1-based: Index 0 shows "#1".
                        Leaderboard_Slots[Index].transform.FindChild("Rank").GetComponent<Text>().text = "#" + (Index + 1);
                        Leaderboard_Slots[Index].transform.FindChild("Name").GetComponent<Text>().text = slot.Name;
                        Leaderboard_Slots[Index].transform.FindChild("Score").GetComponent<Text>().text = slot.Score;
                        Index++;
                    }

                    yield return 1;
                }
            }

            // The next save-and-refresh cycle starts five seconds after this one ends.
            yield return new WaitForSeconds(5);
        }
    }

    /// <summary>
    /// Persists bet, balance and timer locally, then starts a Parse save of the balance that is not
    /// awaited.
    /// </summary>
    void OnApplicationQuit()
    {
        PlayerPrefs.SetFloat("Bet", Bet);
        PlayerPrefs.SetFloat("B", Balance);
        PlayerPrefs.SetFloat("CT", CreditTimer);
        PlayerPrefs.Save();

        if (User != null && User.IsAuthenticated)
        {
            User["credits"] = Balance;
            User.SaveAsync();
        }
    }

    // Update is called once per frame
    void Update () {

        CreditTimer += Time.deltaTime;

        // Under 1 credit, 601 keeps the button unlocked every frame until credits are earned.
        if(Balance < 1)
        {
            CreditTimer = 601;
        }

        if(CreditTimer < 600)
        {
            MoreCreditsCanvas.blocksRaycasts = false;
            MoreCreditsCanvas.alpha = 0.25f;
            CreditTimerLabel.enabled = true;

            //Update Credit Timer Info
            int Mins = (int)((600 - CreditTimer) / 60);
            int Secs = (int)((600 - CreditTimer) - (Mins * 60));
            CreditTimerLabel.text = "Earn Credits\nin\n" + (Mins.ToString("D2") + ":" + Secs.ToString("D2"));
            CreditSparkles.SetActive(false);
            Shine.SetActive(false);
        }
        else
        {
            MoreCreditsCanvas.blocksRaycasts = true;
            MoreCreditsCanvas.alpha = 1;
            CreditTimerLabel.enabled = false;
            CreditSparkles.SetActive(true);
            Shine.SetActive(true);
        }

        if(User == null)
        {
            LoginButton.SetActive(true);
        }
        else
        {
            LoginButton.SetActive(false);
        }

        Betting_Label.text = "Betting: " + Bet.ToString("C");
        // "c" and "C" are the same currency format specifier.
        Balance_Label.text = Balance.ToString("c");

        // Saves only when the balance moves, so a change to bet or timer alone waits for the next
        // balance change or for quit.
        if(LastBalance != Balance)
        {
            PlayerPrefs.SetFloat("Bet", Bet);
            PlayerPrefs.SetFloat("B", Balance);
            PlayerPrefs.SetFloat("CT", CreditTimer);
            LastBalance = Balance;
            PlayerPrefs.Save();
        }
	}

    /// <summary>
    /// isFace true picks the front background; false picks the back.
    /// </summary>
    public Sprite GetBackground(bool isFace = true)
    {
        if(isFace == true)
        {
            return Card_Background;
        }
        else
        {
            return Card_Back_Background;
        }
    }

    /// <summary>
    /// suit must be between 0 and Card_Textures.Length - 1; other values throw
    /// IndexOutOfRangeException.
    /// </summary>
    public Card_Suit GetSuit(int suit)
    {
        return Card_Textures[suit];
    }

    /// <summary>
    /// Dims and disables PokerDealer's double-up panel, when one exists, before the reward
    /// sequence; both bet buttons do the same.
    /// </summary>
    public void EarnCredits()
    {
        if (PokerDealer.MyInstance != null)
        {
            PokerDealer.MyInstance.DoubleUp_Canvas.blocksRaycasts = false;
            PokerDealer.MyInstance.DoubleUp_Canvas.alpha = 0.15f;
            PokerDealer.MyInstance.DoubleUp_Canvas.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        }

        StartCoroutine(EarnCreditsAnimation());
    }

    /// <summary>
    /// The sponsor message shows for three seconds and gets one more second to animate out before
    /// it is disabled.
    /// </summary>
    IEnumerator EarnCreditsAnimation()
    {
        SponsorMessage.gameObject.SetActive(true);
        SponsorMessage.GetComponent<ToggleSprite>().Show();
        SponsorMessage.GetComponent<ScaleSprite>().Show();

        yield return new WaitForSeconds(3);

        SponsorMessage.GetComponent<ToggleSprite>().Hide();
        SponsorMessage.GetComponent<ScaleSprite>().Hide();

        yield return new WaitForSeconds(1);

        SponsorMessage.gameObject.SetActive(false);

        //Show ad and increase money
        if (Advertisement.isReady())
        {
            CreditTimer = 0;
            Balance += 100;

            // Records the grant with balance and name ("unknown" without a user); the save is not
            // awaited.
            ParseObject videoCompleted = new ParseObject("Video_Shown");

            videoCompleted["completed"] = true;
            videoCompleted["balance"] = Balance;

            if (User != null)
            {
                videoCompleted["name"] = User.Get<string>("name");
            }
            else
            {
                videoCompleted["name"] = "unknown";
            }

            videoCompleted.SaveAsync();

            // pause stops the game while the ad plays. Only a Failed result acts: it logs to
            // Interstitial_Shown and opens an external link.
            Advertisement.Show("rewardedVideoZone", new ShowOptions
            {
                pause = true,
                resultCallback = result =>
                {

                    Debug.Log(result.ToString());

                    if (result == ShowResult.Failed)
                    {
                        ParseObject videoShown = new ParseObject("Interstitial_Shown");

                        videoShown["completed"] = false;
                        videoShown["balance"] = Balance;

                        if (User != null)
                        {
                            videoShown["name"] = User.Get<string>("name");
                        }
                        else
                        {
                            videoShown["name"] = "unknown";
                        }

                        videoShown.SaveAsync();

                        Application.OpenURL("https://admin.appnext.com/ClickUrlm.html?ida=YOUR_APPNEXT_ID");
                    }
                }
            });
        }
        else
        {
            // With no ad ready, the credits are still granted, logged as Interstitial_Shown, and
            // the external link opens instead.
            CreditTimer = 0;
            Balance += 100;

            ParseObject videoCompleted = new ParseObject("Interstitial_Shown");

            videoCompleted["completed"] = true;
            videoCompleted["balance"] = Balance;

            if (User != null)
            {
                videoCompleted["name"] = User.Get<string>("name");
            }
            else
            {
                videoCompleted["name"] = "unknown";
            }

            videoCompleted.SaveAsync();

            Application.OpenURL("https://admin.appnext.com/ClickUrlm.html?ida=YOUR_APPNEXT_ID");
        }
    }
    /// <summary>
    /// Called with IsDown true on press and false on release. Starting the coroutine by name lets
    /// StopCoroutine by that name end it, and stopping first keeps a second press from running two
    /// repeaters.
    /// </summary>
    public void IncreaseBet(bool IsDown)
    {
        if (PokerDealer.MyInstance != null)
        {
            PokerDealer.MyInstance.DoubleUp_Canvas.blocksRaycasts = false;
            PokerDealer.MyInstance.DoubleUp_Canvas.alpha = 0.15f;
            PokerDealer.MyInstance.DoubleUp_Canvas.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        }

        if (IsDown == true)
        {
            StopCoroutine("IncreaseBetRepeat");
            StartCoroutine("IncreaseBetRepeat");
        }
        else
        {
            StopCoroutine("IncreaseBetRepeat");
        }
    }

    /// <summary>
    /// A press adds 0.25 at once. While the button is held, another 0.25 is added each time Counter
    /// passes Speed, and Speed shrinks by 0.025 per step down to 0.001, so steps come after about
    /// 0.3, 0.275 and 0.25 seconds.
    /// </summary>
    IEnumerator IncreaseBetRepeat()
    {
        float Counter = 0;
        float Speed = 0.3f;

        //Initial Press
        if (Bet < MaxBet)
        {
            Bet += 0.25f;
        }

        while (true)
        {
            Counter += Time.deltaTime;
            if (Counter > Speed)
            {
                if (Bet < MaxBet)
                {
                    Bet += 0.25f;
                }

                Counter = 0;
                Speed = Mathf.Clamp(Speed - 0.025f, 0.001f, 0.4f);
            }

            yield return 1;
        }
    }
    public void DecreaseBet(bool IsDown)
    {
        if (PokerDealer.MyInstance != null)
        {
            PokerDealer.MyInstance.DoubleUp_Canvas.blocksRaycasts = false;
            PokerDealer.MyInstance.DoubleUp_Canvas.alpha = 0.15f;
            PokerDealer.MyInstance.DoubleUp_Canvas.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        }

        if (IsDown == true)
        {
            StopCoroutine("DecreaseBetRepeat");
            StartCoroutine("DecreaseBetRepeat");
        }
        else
        {
            StopCoroutine("DecreaseBetRepeat");
        }
    }

    /// <summary>
    /// Mirrors IncreaseBetRepeat downward; a step happens only while Bet is above 0.25, so from a
    /// multiple of 0.25 the bet bottoms out at 0.25.
    /// </summary>
    IEnumerator DecreaseBetRepeat()
    {
        float Counter = 0;
        float Speed = 0.3f;

        //Initial Press
        if (Bet > 0.25f)
        {
            Bet -= 0.25f;
        }

        while (true)
        {
            Counter += Time.deltaTime;
            if (Counter > Speed)
            {
                if (Bet > 0.25f)
                {
                    Bet -= 0.25f;
                }

                Counter = 0;
                Speed = Mathf.Clamp(Speed - 0.025f, 0.001f, 0.4f);
            }

            yield return 1;
        }
    }

    /// <summary>
    /// Starts the login chain: _cbFBLogin, _FBToParse, CheckUserExist and UserLogIn, then, if the
    /// Parse login fails, GetFBProfilePicture, _FBProfilePictureCallback and ParseSignUp.
    /// </summary>
    public void Login()
    {
        FB.Login("friends_about_me, email", _cbFBLogin);
    }

    void _cbFBLogin(FBResult result)
    {
        Debug.Log("_fbLogin result.Text ... " + result.Text);
        Debug.Log("_fbLogin result.Error ... " + result.Error);

        // A cancelled or failed Facebook login stops here, and User is left unchanged.
        if (FB.IsLoggedIn)
        {
            FBLoginOKNowParseLogin();
        }
    }

    void FBLoginOKNowParseLogin()
    {
        StartCoroutine(_FBToParse());
    }

    IEnumerator _FBToParse()
    {
        //Authentication
        Debug.Log("FB user: FB.UserId " + FB.UserId);

        // The first-name request is asynchronous; CheckUserExist receives its result, and this
        // coroutine ends after one frame.
        FB.API("me?fields=first_name", HttpMethod.GET, CheckUserExist);

        yield return null;
    }

    public void CheckUserExist(FBResult result)
    {
        StartCoroutine(UserLogIn(result));
    }

    IEnumerator UserLogIn(FBResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("Facebook Error: " + result.Error);
            yield break;
        }

        var dict = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
        string firstName = dict["first_name"] as string;

        // Parse credentials come from Facebook ids: the username is the user id and the password
        // is the user id followed by the app id. GetFBProfilePicture builds the same pair for
        // sign-up.
        var parseLoginTask = ParseUser.LogInAsync(FB.UserId, FB.UserId + FB.AppId);
        while (!parseLoginTask.IsCompleted)
        {
            yield return 1;
        }

        //In this scenario, the user hasn't been logged in before so we need to sign up.
        if (parseLoginTask.IsFaulted || parseLoginTask.IsCanceled)
        {
            Debug.Log("User Doesn't Exist. Signing Up");
            GetFBProfilePicture(firstName);
        }
        else //We're good to go.
        {
            User = ParseUser.CurrentUser;
            Debug.Log("User Logged In Successfully");
        }

        yield return null;
    }

    public void GetFBProfilePicture(string name)
    {
        Debug.Log("1");

        // Setting User now hides the login button in Update while the sign-up is still under way.
        User = new ParseUser()
        {
            Username = FB.UserId,
            Password = FB.UserId + FB.AppId
        };

        Debug.Log("2");

        User["name"] = name;

        Debug.Log("3");

        // redirect=0 asks the Graph API for JSON describing the picture, read as data.url in the
        // callback, instead of the image itself.
        FB.API("me/picture?redirect=0&height=128&width=128&type=normal", HttpMethod.GET, _FBProfilePictureCallback);
    }

    public void _FBProfilePictureCallback(FBResult result)
    {
        // User was set for the sign-up; clearing it brings the login button back for another try.
        if (result.Error != null)
        {
            Debug.Log("Facebook Error: " + result.Error);
            User = null;
            return;
        }

        var dict = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
        Dictionary<string, object> data = dict["data"] as Dictionary<string, object>;
        string pictureUrl = data["url"] as string;
        User["url"] = pictureUrl;
        // The current local balance becomes the new account's starting credits.
        User["credits"] = Balance;
        StartCoroutine(ParseSignUp(pictureUrl));
    }

    /// <summary>
    /// The picture download finishes before sign-up starts; if sign-up fails, User is cleared so
    /// the login button returns.
    /// </summary>
    IEnumerator ParseSignUp(string url)
    {
        WWW www = new WWW(url);

        while (!www.isDone)
        {
            yield return 1;
        }

        Pic = www.texture;

        var signUpTask = User.SignUpAsync();
        while (!signUpTask.IsCompleted)
        {
            yield return 1;
        }

        if (signUpTask.IsFaulted || signUpTask.IsCanceled)
        {
            Debug.Log("Parse Error with Signup");
            User = null;
        }
        else
        {
            Debug.Log("Sign up successful.");
        }
    }
    
    /// <summary>
    /// Blanks the picture, name and score of every slot; the Rank texts are left as they were.
    /// </summary>
    public void ClearBoard()
    {
        for (int i = 0; i < Leaderboard_Slots.Length; i++)
        {
            Leaderboard_Slots[i].transform.FindChild("Pic").GetComponent<RawImage>().texture = null;
            Leaderboard_Slots[i].transform.FindChild("Pic").gameObject.SetActive(false);
            Leaderboard_Slots[i].transform.FindChild("Name").GetComponent<Text>().text = string.Empty;
            Leaderboard_Slots[i].transform.FindChild("Score").GetComponent<Text>().text = string.Empty;
        }
    }
}
