/*
 * Plays the blackjack table through the console player and checks each result label and what it
 * does to the balance, which starts at 25 with a bet of 1. The constructor moves to the blackjack
 * scene. Deal presses deal, swaps the dealt hands for cards of chosen values through Rig, stacks
 * the next draws and lets the scene settle, and the test then hits or stays. Card values count
 * ranks from the two, so 8 is a ten, 11 a king, 12 an ace and 4 a six.
 */
using System.Collections.Generic;
using Xunit;

public class BlackjackTests : SceneTest
{
    const int Ten = 8, K = 11, A = 12;

    public BlackjackTests()
    {
        Do("blackjack");
    }

    // Puts the hand back under the draw pile and takes cards of these values from it, as a
    // stacked deck would; the pile then always holds a card of each value asked for.
    static void Rig(List<Deck_Card> hand, params int[] values)
    {
        Blackjack_Deck deck = BlackjackDealer.MyInstance.MyDeck;
        deck.DrawPile.InsertRange(0, hand);
        hand.Clear();
        foreach (int value in values)
        {
            // Find searches from index 0, so a card just put back is taken again before any other
            // card of its value; because each card is removed, a value asked for twice gives two
            // different cards.
            Deck_Card card = deck.DrawPile.Find(c => c.Value == value);
            deck.DrawPile.Remove(card);
            hand.Add(card);
        }
    }

    // Deals with these hands and the next hit cards on top of the pile.
    void Deal(int[] player, int[] dealer, params int[] next)
    {
        Assert.Null(Player.Press("deal"));
        Blackjack_Deck deck = BlackjackDealer.MyInstance.MyDeck;
        Rig(deck.PlayerHand, player);
        Rig(deck.DealerHand, dealer);
        // Going from the end moves next[0] last, so it lies on top and is the first card a hit or
        // the dealer draws.
        for (int i = next.Length - 1; i >= 0; i--)
        {
            Deck_Card top = deck.DrawPile.Find(c => c.Value == next[i]);
            deck.DrawPile.Remove(top);
            deck.DrawPile.Add(top);
        }
        Screen = Player.Settle();
    }

    [Fact]
    public void EachResultPaysItsShare()
    {
        // The player has 10 + 6 = 16 against the dealer's 10 + 9 = 19. The king hit makes 26, so
        // the bet of 1 is lost and 25 falls to 24.
        Deal(new int[] { Ten, 4 }, new int[] { Ten, 7 }, K);
        Assert.Contains("PlayerStatus: 16", Screen);
        Do("hit");
        Assert.Contains("shown: Result_Label: Player Busts!", Screen);
        Assert.Equal(24f, GameManager.MyInstance.Balance);

        // Ace and king make a blackjack, paid at 2.5 times the bet: 24 − 1 + 2.5 = 25.5.
        Deal(new int[] { A, K }, new int[] { Ten, 7 }, 0);
        Assert.Contains("shown: Result_Label: BLACKJACK!", Screen);
        Assert.Contains("Result_Label: You Win! / $2.50", Screen);
        Assert.Equal(25.5f, GameManager.MyInstance.Balance);

        // The dealer's 10 + 6 = 16 draws the king and busts. The win returns twice the bet, 25.5 −
        // 1 + 2 = 26.5, and the plain win below does the same.
        Deal(new int[] { Ten, Ten }, new int[] { Ten, 4 }, K);
        Do("stay");
        Assert.Contains("shown: Result_Label: Dealer Busts!", Screen);
        Assert.Equal(26.5f, GameManager.MyInstance.Balance);

        Deal(new int[] { Ten, Ten }, new int[] { Ten, 6 }, 0);
        Do("stay");
        Assert.Contains("shown: Result_Label: Player Wins!", Screen);
        Assert.Equal(27.5f, GameManager.MyInstance.Balance);

        Deal(new int[] { Ten, 5 }, new int[] { Ten, 7 }, 0);
        Do("stay");
        Assert.Contains("shown: Result_Label: Dealer Wins!", Screen);
        Assert.Equal(26.5f, GameManager.MyInstance.Balance);

        // 18 against 18 is a push, so the bet comes back and the balance stays at 26.5.
        Deal(new int[] { Ten, 6 }, new int[] { Ten, 6 }, 0);
        Do("stay");
        Assert.Contains("shown: Result_Label: Push!", Screen);
        Assert.Equal(26.5f, GameManager.MyInstance.Balance);

        // Stay during the reveal of a hit that makes 21 lets the dealer play and pay once.
        Deal(new int[] { Ten, 4 }, new int[] { Ten, 7 }, 3);
        // Press returns null when the press is taken. Stay goes in before Settle, while the hit of
        // a five (16 + 5 = 21) is still being revealed; the balance rises by one win, from 26.5 to
        // 27.5, not by two.
        Assert.Null(Player.Press("hit"));
        Player.Press("stay");
        Screen = Player.Settle();
        Assert.Contains("PlayerStatus: 21", Screen);
        Assert.Equal(27.5f, GameManager.MyInstance.Balance);

        // Holding bet+ for 60 seconds raises the bet past the balance of 27.5, so deal is refused
        // and nothing is charged.
        Do("bet+ 60");
        Do("deal");
        Assert.Contains("Result_Label: Need Credits!", Screen);
        Assert.Equal(27.5f, GameManager.MyInstance.Balance);
    }

    [Fact]
    public void TwoAcesLeaveRoomForEachOther()
    {
        // Two aces count 1 + 11 = 12. The king would make 22, so the second ace drops to 1 and the
        // hand stays at 12.
        Deal(new int[] { A, A }, new int[] { Ten, 7 }, K);
        Assert.Contains("PlayerStatus: 12", Screen);
        Do("hit");
        Assert.Contains("PlayerStatus: 12", Screen);
        Assert.DoesNotContain("Player Busts!", Screen);
        Do("stay");

        // The dealer's two aces make 12. The ten would make 22, so both aces count 1 for 12, and
        // the six after it gives 18, under the player's 20.
        Deal(new int[] { Ten, Ten }, new int[] { A, A }, Ten, 4);
        Do("stay");
        Assert.Contains("DealerStatus: 18", Screen);
        Assert.Contains("shown: Result_Label: Player Wins!", Screen);
    }

    [Fact]
    public void TheDripCreditsTheAmountShown()
    {
        Do("bet- 5");
        // At the lowest bet of 0.25 a blackjack pays 0.625. The balance ends at 25 − 0.25 + 0.625
        // = 25.375, while the label shows $0.62.
        Deal(new int[] { A, K }, new int[] { Ten, 7 });
        Assert.Contains("Result_Label: You Win! / $0.62", Screen);
        Assert.Equal(25.375f, GameManager.MyInstance.Balance);
    }
}
