/*
 * Exercises Blackjack_Deck on its own: a new or reshuffled deck holds 52 cards with distinct names
 * and two empty hands, a deal moves the last card of DrawPile into the player's hand for true or
 * the dealer's hand for false, and a deal from an empty pile adds nothing.
 */
using System.Linq;
using Xunit;

public class BlackjackDeckTests
{
    [Fact]
    public void NewAndReshuffledDecksHoldTheFiftyTwoDistinctCards()
    {
        Blackjack_Deck deck = new Blackjack_Deck();
        Assert.Equal(52, deck.DrawPile.Select(c => c.Name).Distinct().Count());

        deck.DealCard(true);
        deck.DealCard(false);
        deck.ShuffleDeck();
        Assert.Equal(52, deck.DrawPile.Select(c => c.Name).Distinct().Count());
        Assert.Empty(deck.PlayerHand);
        Assert.Empty(deck.DealerHand);
    }

    [Fact]
    public void DealCardMovesTheTopCardIntoTheNamedHand()
    {
        Blackjack_Deck deck = new Blackjack_Deck();
        // The last element is the top of the pile, the card the next deal takes.
        Deck_Card top = deck.DrawPile[deck.DrawPile.Count - 1];
        deck.DealCard(true);
        Assert.Same(top, deck.PlayerHand.Single());
        Assert.DoesNotContain(top, deck.DrawPile);

        top = deck.DrawPile[deck.DrawPile.Count - 1];
        deck.DealCard(false);
        Assert.Same(top, deck.DealerHand.Single());
        Assert.Equal(50, deck.DrawPile.Count);
    }

    [Fact]
    public void DealCardOnAnEmptyDrawPileChangesNothing()
    {
        Blackjack_Deck deck = new Blackjack_Deck();
        deck.DrawPile.Clear();
        deck.DealCard(true);
        deck.DealCard(false);
        Assert.Empty(deck.PlayerHand);
        Assert.Empty(deck.DealerHand);
    }
}
