/*
 * Drives the video poker table, the scene a new start opens, through the console player. The tests
 * deal, hold and draw, and they stack the draw with StackDraw to force given hands. They then
 * check the result label, card outlines and balance for each payout, the bonus round, Double Up
 * and the lowest bet. The balance starts at 25 and the bet at 1, and each deal charges the bet.
 * The last test checks that Deck.Shuffle can give every order of three cards.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class PokerTests : SceneTest
{
    /// <summary>
    /// Values count ranks from the two, so 9 is a jack and 5 a seven. 13 lies past the ace and
    /// picks a bonus card in StackDraw. Suits 0, 1 and 2 show as Hearts, Diamonds and Clubs.
    /// </summary>
    const int J = 9, K = 11, A = 12, Bonus = 13;

    [Fact]
    public void StartLoadsPokerWithTheDefaultsAndKeepsTheGlobals()
    {
        Assert.Contains("Result_Label: Press Deal", Screen);
        Assert.Contains("Balance: $25.00", Screen);
        Assert.Contains("Betting_Label: Betting: $1.00", Screen);
        Assert.NotNull(UnityEngine.GameObject.Find("Globals").GetComponent<InitGlobals>());
        Assert.True(UnityEngine.Advertisements.Advertisement.isInitialized);
        Assert.True(FB.IsInitialized);
    }

    [Fact]
    public void DealDrawAndScoreAHand()
    {
        Do("deal");
        Assert.Contains("Balance: $24.00", Screen);
        Assert.Contains("Result_Label: Select the cards / you want to keep.", Screen);
        // Five card lines that are not backs means the whole hand is dealt face up.
        Assert.Equal(5, Screen.Split('\n').Count(l => l.StartsWith("Card") && !l.Contains("back")));

        Deck_Card[] first = PokerDealer.MyInstance.MyDeck.Hand.ToArray();
        Do("hold 1");
        Do("hold 3");
        Assert.Contains("held", Screen.Split('\n').First(l => l.StartsWith("Card3:")));
        Do("deal");
        Deck_Card[] drawn = PokerDealer.MyInstance.MyDeck.Hand.ToArray();
        // Held slots keep the very same card objects, and the other slots get cards that were not
        // in the first hand.
        Assert.Same(first[0], drawn[0]);
        Assert.Same(first[2], drawn[2]);
        Assert.DoesNotContain(drawn[1], first);
        Assert.DoesNotContain(drawn[4], first);

        float balance = GameManager.MyInstance.Balance;
        Do("deal");
        // No card is held, so the draw replaces all five: jack of hearts, seven of diamonds, jack
        // of clubs and two more cards. This pair of jacks pays 1.5 times the bet of 1 and outlines
        // only the jacks.
        StackDraw(J, 0, 5, 1, J, 2, 0, 3, 3, 1);
        Do("deal");
        Assert.Contains("Result_Label: Jacks or Better! / $1.50", Screen);
        Assert.Contains("Card1: J Hearts outlined", Screen);
        Assert.Contains("Card3: J Clubs outlined", Screen);
        Assert.Contains("Card2: 7 Diamonds", Screen);
        Assert.DoesNotContain("Card2: 7 Diamonds outlined", Screen);
        Assert.Equal(balance - 1 + 1.5f, GameManager.MyInstance.Balance);

        Do("deal");
        StackDraw(0, 0, 3, 1, 7, 2, J, 3, K, 0);
        Do("deal");
        // Two, five, nine, jack and king make nothing. The label shows one of the LoseMessage
        // entries, and the second bet is lost, leaving the balance 0.5 under the value taken
        // before the jacks.
        Assert.Contains(PokerDealer.MyInstance.Result_Label.text, PokerDealer.MyInstance.LoseMessage);
        Assert.Equal(balance - 0.5f, GameManager.MyInstance.Balance);

        Do("bet+ 30");
        Do("deal");
        // With the bet at the poker maximum of 20 this hand loses too, and the next deal is
        // refused. The old hand, starting with the two of hearts, stays on the table.
        StackDraw(0, 0, 3, 1, 7, 2, J, 3, K, 0);
        Do("deal");
        balance = GameManager.MyInstance.Balance;
        Do("deal");
        Assert.Contains("Result_Label: Need Credits!", Screen);
        Assert.Equal(balance, GameManager.MyInstance.Balance);
        Assert.Contains("Card1: 2 Hearts", Screen);
    }

    [Fact]
    public void PayoutTableOpensAndCloses()
    {
        Assert.Contains("Payouts:", Do("payouts"));
        Assert.DoesNotContain("Payouts:", Do("close payouts"));
    }

    [Fact]
    public void BonusCardsStartTheBonusRoundAndThePickPays()
    {
        Do("deal");
        StackDraw(Bonus, 0, Bonus, 1, 0, 2, Bonus, 2, 5, 3);
        Do("deal");
        // Three bonus cards in the hand start the bonus round instead of a plain payout.
        Assert.Contains("Result_Label: Bonus! Bonus! / Bonus! Bonus!", Screen);
        Assert.True(BonusRoundController.MyInstance.IsPlayingBonus);

        Do("bonus 2");
        float prize = BonusRoundController.MyInstance.Total;
        Assert.Contains(prize, BonusRoundController.MyInstance.Prizes);
        Assert.Contains("Result_Label: Good Job! / " + prize.ToString("C"), Screen);
        // The bet of 1 was charged, so the picked prize is added to 24.
        Assert.Equal(24 + prize, GameManager.MyInstance.Balance);
    }

    // The Double Up dealer's card is DrawPile[0] once the double shuffle is done.
    void DoubleOnASeven()
    {
        Do("deal");
        StackDraw(A, 0, A, 1, 0, 2, 3, 3, 5, 1);
        Do("deal");
        Assert.Null(Player.Press("double"));
        Deck deck = PokerDealer.MyInstance.MyDeck;
        Deck_Card seven = deck.DrawPile.First(c => c.Value == 5);
        deck.DrawPile.Remove(seven);
        deck.DrawPile.Insert(0, seven);
        Screen = Player.Settle();
    }

    [Fact]
    public void DoubleUpPaysTwiceTheWinForTheHigherCard()
    {
        DoubleOnASeven();
        // The 1.5 won by the pair of aces is held back while the double is played, so the balance
        // is still 25 − 1.
        Assert.Equal(24f, GameManager.MyInstance.Balance);
        Assert.Contains("Double_Dealer: 7", Screen);
        Assert.Contains("Double_01: back", Screen);
        Assert.Contains("Double_02: back", Screen);

        // Card 1 is picked when it is a seven or higher, otherwise card 2.
        int higher = PokerDealer.MyInstance.Double_01.MyValue >= 5 ? 1 : 2;
        Do("pick " + higher);
        Assert.Contains("DoubleUp_Result: You Win! / $3.00", Screen);
        // A win doubles the 1.5 at stake: 24 + 3 = 27.
        Assert.Equal(27f, GameManager.MyInstance.Balance);

        DoubleOnASeven();
        Do("pick " + (PokerDealer.MyInstance.Double_01.MyValue >= 5 ? 2 : 1));
        Assert.Contains("shown: DoubleUp_Result: You Lose", Screen);
        // The wrong pick forfeits the stake, so only the new bet of 1 is gone: 27 − 1 = 26.
        Assert.Equal(26f, GameManager.MyInstance.Balance);
    }

    [Fact]
    public void TheDripCreditsTheAmountShown()
    {
        Do("bet- 5");
        Do("deal");
        StackDraw(J, 0, J, 1, 0, 2, 3, 3, 5, 1);
        Do("deal");
        Assert.Contains("Result_Label: Jacks or Better! / $0.38", Screen);
        // At the lowest bet of 0.25 a pair of jacks pays 0.375, shown as $0.38, and after the 0.25
        // bet the balance gains all of it.
        Assert.Equal(24.75f + 0.375f, GameManager.MyInstance.Balance);

        Do("bet+ 0.1");
        Do("bet+ 0.1");
        // Two taps from 0.25 make a bet of 0.75, which the next deal takes.
        float balance = GameManager.MyInstance.Balance - 0.75f;
        Do("deal");
        StackDraw(K, 0, K, 1, K, 2, 3, 3, 3, 1);
        Do("deal");
        // Three kings and two fives pay 12 times the 0.75 bet. The check allows three decimal
        // places of float error.
        Assert.Contains("Result_Label: Fullhouse! / $9.00", Screen);
        Assert.Equal(balance + 9f, GameManager.MyInstance.Balance, 3);
    }

    [Fact]
    public void ShuffleReachesEveryOrder()
    {
        Deck deck = PokerDealer.MyInstance.MyDeck;
        HashSet<string> orders = new HashSet<string>();
        for (int i = 0; i < 300; i++)
        {
            List<Deck_Card> three = deck.MyCards.GetRange(0, 3);
            deck.Shuffle(three);
            orders.Add(string.Join(",", three.Select(c => c.Name)));
        }
        // Three cards have 3 × 2 × 1 = 6 orders, and 300 shuffles of the same three are expected
        // to show every one.
        Assert.Equal(6, orders.Count);
    }
}
