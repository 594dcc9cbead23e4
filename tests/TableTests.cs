/*
 * Checks table behaviour shared by both games: the bet button's speed-up and limits, what a new
 * start restores from PlayerPrefs, the More Games window and the menu fade, switching tables, and
 * the credit sparkles. A command such as bet+ 2 holds the button for that many seconds, and wait
 * advances the clock.
 */
using System;
using UnityEngine;
using Xunit;

public class TableTests : SceneTest
{
    float Bet { get { return GameManager.MyInstance.Bet; } }

    [Fact]
    public void HoldingTheBetButtonStepsFasterUpToTheTablesMaximum()
    {
        Do("bet+ 0.1");
        // A short press steps the bet by one quarter, from 1 to 1.25.
        Assert.Equal(1.25f, Bet);
        Do("bet+ 1");
        float oneSecond = Bet - 1.25f;
        Do("bet+ 2");
        // A two-second hold adds more than twice what a one-second hold did, so the step grows
        // while the button is held. The bet stays a whole number of quarters.
        Assert.True(Bet - 1.25f - oneSecond > 2 * oneSecond);
        Assert.True(Bet * 4 == Math.Floor(Bet * 4));

        Do("bet+ 30");
        // Poker stops at 20 and blackjack at 100.
        Assert.Contains("Betting_Label: Betting: $20.00", Screen);
        Do("blackjack");
        Do("bet+ 40");
        Assert.Equal(100f, Bet);
        Do("quit");
        Restart();
        // The new start opens poker, and the bet comes back as 20, the poker maximum, not the 100
        // reached at blackjack.
        Assert.Equal(20f, Bet);
        Do("bet- 40");
        // Holding bet- long enough stops at the lowest bet, 0.25.
        Assert.Contains("Betting_Label: Betting: $0.25", Screen);
    }

    [Fact]
    public void ANewStartShowsTheSavedBalanceBetAndTimer()
    {
        Do("bet+ 0.1");
        Do("deal");
        Do("wait 20");
        Do("quit");
        float timer = PlayerPrefs.GetFloat("CT", 0);

        Restart();
        // A bet of 1.25 taken from 25 leaves 23.75, and both values come back after the quit.
        Assert.Contains("Balance: $23.75", Screen);
        Assert.Contains("Betting_Label: Betting: $1.25", Screen);
        // The timer resumes from the saved CT value, give or take two seconds.
        Assert.InRange(GameManager.MyInstance.CreditTimer, timer, timer + 2);
        Assert.InRange(timer, 320, 330);
    }

    [Fact]
    public void MoreGamesWindowAndMenuPanelShowAndHide()
    {
        Do("more");
        Assert.True(Scenes.Window.gameObject.activeSelf);
        Assert.Equal("MoreGames", Saved("Show_Window")[0]["WindowName"]);
        Do("close");
        Assert.False(Scenes.Window.gameObject.activeSelf);

        CanvasGroup panel = Scenes.Menu.GetComponent<CanvasGroup>();
        Do("menu");
        // Partway through the fade the panel is neither hidden nor fully shown. Half a second
        // later it is at 1, and a second press fades it back to 0.
        Assert.InRange(panel.alpha, 0.01f, 0.99f);
        Do("wait 0.5");
        Assert.Equal(1f, panel.alpha);
        Do("menu");
        Do("wait 0.6");
        Assert.Equal(0f, panel.alpha);
    }

    [Fact]
    public void SwitchingTablesKeepsTheBalanceAndTheGlobals()
    {
        Do("deal");
        Do("blackjack");
        // Only one dealer exists at a time, while the balance and the Globals object carry over.
        Assert.True(PokerDealer.MyInstance == null);
        Assert.True(BlackjackDealer.MyInstance != null);
        Assert.Contains("Balance: $24.00", Screen);
        Assert.NotNull(GameObject.Find("Globals"));

        Do("poker");
        Assert.True(BlackjackDealer.MyInstance == null);
        Assert.True(PokerDealer.MyInstance != null);
        Assert.Contains("Balance: $24.00", Screen);
        Assert.NotNull(GameObject.Find("Globals"));
    }

    [Fact]
    public void CreditSparklesBurstAtRandomTimes()
    {
        Do("wait 300");
        RandomDuration sparkles = GameManager.MyInstance.CreditSparkles.GetComponent<RandomDuration>();
        ParticleSystem particles = sparkles.GetComponent<ParticleSystem>();
        // Once the timer is due the sparkles emit one burst of EmitAmount particles, with no sound
        // yet.
        Assert.Equal(sparkles.EmitAmount, particles.particleCount);
        Assert.Equal(0, sparkles.Sound.playCount);

        Do("wait " + sparkles.Duration.y);
        // After the longest duration at least one more burst has come, with a sound at a pitch
        // from 0.75 to 1.25.
        Assert.True(particles.particleCount >= 2 * sparkles.EmitAmount);
        Assert.True(sparkles.Sound.playCount >= 1);
        Assert.InRange(sparkles.Sound.pitch, 0.75f, 1.25f);

        sparkles.PlaySound = false;
        int plays = sparkles.Sound.playCount;
        Do("wait " + sparkles.Duration.y);
        // With PlaySound off, no further sound plays.
        Assert.Equal(plays, sparkles.Sound.playCount);
    }
}
