/*
 * Checks the game's use of outside services on a fresh backend: the free-credit timer with its
 * video or interstitial ad, Facebook login with a Parse sign-up or log-in, the leaderboard, the
 * banner of big recent wins, and the More Games list. Records are read back with Saved, waits
 * advance the scene's clock, and SignUp seeds other users directly before a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Parse;
using UnityEngine.Advertisements;
using Xunit;

public class ServiceTests : SceneTest
{
    static string ProfilePicture = new Uri(Path.Combine(AppContext.BaseDirectory, "Facebook", "profile.png")).AbsoluteUri;

    [Fact]
    public void FreeCreditsComeWhenTheTimerIsDue()
    {
        // The timer starts near five minutes, and pressing credits before it runs out is refused.
        Assert.Contains("CreditTimerLabel: Earn Credits / in / 04:5", Screen);
        Assert.StartsWith("Can't press", Do("credits"));

        Do("wait 300");
        int shows = Advertisement.ShowCount;
        Do("credits");
        Assert.Contains("shown: SponsorMessage: A word from our sponsor", Screen);
        Assert.Equal(shows + 1, Advertisement.ShowCount);
        // An ad with fill adds 100 credits, taking 25 to 125. It also restarts the timer near ten
        // minutes and records the new balance in a Video_Shown object.
        Assert.Contains("Balance: $125.00", Screen);
        Assert.Contains("CreditTimerLabel: Earn Credits / in / 09:5", Screen);
        Assert.Equal(125f, Saved("Video_Shown").Single().Get<float>("balance"));

        // Without fill the interstitial path runs. It still pays 100, saves an Interstitial_Shown
        // object and opens a link.
        Advertisement.HasFill = false;
        Do("wait 600");
        Do("credits");
        Assert.Contains("Balance: $225.00", Screen);
        Assert.Single(Saved("Interstitial_Shown"));
        Assert.Contains("opened: https://admin.appnext.com/ClickUrlm.html?ida=YOUR_APPNEXT_ID", Screen);
    }

    [Fact]
    public void LoginSignsUpOnceThenLogsIn()
    {
        Assert.Contains("LoginButton:", Screen);
        Do("login");
        Assert.DoesNotContain("LoginButton:", Screen);
        ParseUser user = Saved("_User").Cast<ParseUser>().Single();
        Assert.Equal("Alex", user["name"]);
        Assert.Equal(ProfilePicture, user["url"]);
        // The new account takes its first name and picture from Facebook, and its credits are the
        // current balance of 25.
        Assert.Equal(25f, user.Get<float>("credits"));

        ParseUser.LogOut();
        Restart();
        Assert.Contains("LoginButton:", Screen);
        Do("login");
        Assert.DoesNotContain("LoginButton:", Screen);
        // The second login finds the same user instead of signing up again.
        Assert.Same(user, Saved("_User").Single());
        Assert.Same(user, GameManager.MyInstance.User);

        Restart();
        // Without a log-out the session survives a restart, so the button is gone from the start.
        Assert.DoesNotContain("LoginButton:", Screen);
        Assert.Same(user, GameManager.MyInstance.User);

        // A sign-up that fails, here on a name already taken, leaves the button for another try.
        ParseUser.LogOut();
        SignUp("100002", 0, ProfilePicture);
        FB.ProfileId = "100002";
        Restart();
        Do("login");
        Assert.Contains("LoginButton:", Screen);
    }

    static void SignUp(string name, float credits, string url)
    {
        ParseUser user = new ParseUser();
        user.Username = name;
        user.Password = name;
        user["name"] = name;
        user["credits"] = credits;
        user["url"] = url;
        user.SignUpAsync();
        // Logs out so that the next start does not find this user's session.
        ParseUser.LogOut();
    }

    [Fact]
    public void LeaderboardListsUsersByCredits()
    {
        SignUp("Bea", 40, ProfilePicture);
        SignUp("Cal", 90, "file:///no/such/picture.png");
        SignUp("Dee", 60, ProfilePicture);
        Restart();
        Do("wait 1");
        string[] board = Screen.Split('\n').Where(l => l.StartsWith("Rank") || l.StartsWith("Name") || l.StartsWith("Score") || l.StartsWith("Pic")).ToArray();
        // Users come in order of credits, highest first. Only two pictures appear for three users,
        // since one address points at no file.
        Assert.Equal(new string[] {
            "Rank: #1", "Name: Cal", "Score: $90.00",
            "Pic: [profile.png]", "Rank: #2", "Name: Dee", "Score: $60.00",
            "Pic: [profile.png]", "Rank: #3", "Name: Bea", "Score: $40.00" }, board);
    }

    // The banner's entries, looked at each second.
    List<string> Banner(int seconds)
    {
        List<string> entries = new List<string>();
        for (int i = 0; i < seconds; i++)
        {
            string line = Do("wait 1").Split('\n').FirstOrDefault(l => l.StartsWith("BannerMessage: "));
            // An entry is added only when the banner text changes, so a message held for several
            // seconds counts once. Substring(15) cuts off the "BannerMessage: " prefix.
            if (line != null && (entries.Count == 0 || entries[entries.Count - 1] != line.Substring(15)))
            {
                entries.Add(line.Substring(15));
            }
        }
        return entries;
    }

    [Fact]
    public void BigHandsGoToTheScoreBanner()
    {
        Do("login");
        Do("deal");
        StackDraw(3, 0, 4, 1, 5, 2, 6, 3, 7, 0);
        Do("deal");
        ParseObject score = Saved("Recent_Score").Single();
        Assert.Equal("Alex", score["Name"]);
        // A straight at the bet of 1 pays $8.00, and the win is saved under the logged-in first
        // name.
        Assert.Equal("Straight", score["Hand"]);
        Assert.Equal("$8.00", score["Amount"]);
        Assert.Contains("Alex - Straight - $8.00", Banner(10));

        for (int i = 1; i <= 5; i++)
        {
            ParseObject newer = new ParseObject("Recent_Score");
            newer["Name"] = "P" + i;
            newer["Hand"] = "Flush";
            newer["Amount"] = "$10.00";
            newer.SaveAsync();
        }
        List<string> banner = Banner(40);
        int first = banner.IndexOf("P5 - Flush - $10.00");
        // After five newer scores the banner loops over those five, newest first, and the older
        // Alex entry no longer shows.
        Assert.Equal(new string[] { "P5", "P4", "P3", "P2", "P1", "P5" }, banner.Skip(first).Take(6).Select(l => l.Substring(0, 2)));
        Assert.DoesNotContain(banner.Skip(first), l => l.Contains("Alex"));
    }

    [Fact]
    public void MoreGamesShowsTheFeedCardAndCasinoFirst()
    {
        Do("more");
        string[] titles = Screen.Split('\n').Where(l => l.StartsWith("Title: ")).ToArray();
        // The first title comes from the feed card, ahead of the list of games.
        Assert.Equal(new string[] { "Title: Lucky Slots", "Title: Solitaire Classic", "Title: Word Garden", "Title: Brick Breaker", "Title: Quiz Night" }, titles);
        Assert.Contains("Desc: Spin the reels for free.", Screen);
        Assert.Contains("Pic: [lucky-slots.png]", Screen);

        Do("ad 2");
        Assert.Equal("Solitaire Classic", Saved("More_Games").Single()["game"]);
        // Picking the second game saves its title in a More_Games object and opens an address made
        // from the start of Scenes.Ads.Query and the game's path.
        Assert.Contains("opened: " + Scenes.Ads.Query.Substring(0, 23) + "app/solitaire-classic", Screen);
    }
}
