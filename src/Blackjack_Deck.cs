/*
 * Builds a 52-card deck, shuffles it and deals cards from the end of a draw pile into a player or
 * dealer hand. The constructor and ShuffleDeck do the same reset: shuffle MyCards in place, empty
 * every pile and hand, then refill DrawPile from it, so MyCards always keeps the full set.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Blackjack_Deck
{
    public List<Deck_Card> MyCards = new List<Deck_Card>();
    public List<Deck_Card> DrawPile = new List<Deck_Card>();
    public List<Deck_Card> DiscardPile = new List<Deck_Card>();
    public List<Deck_Card> PlayerHand = new List<Deck_Card>();
    public List<Deck_Card> DealerHand = new List<Deck_Card>();
  
    public Blackjack_Deck()
    {
        // 4 times 13 iterations give 52 Deck_Card objects, one per (i, p) pair.
        for (int i = 0; i < 4; ++i)
        {
            for (int p = 0; p < 13; ++p)
            {
                MyCards.Add(new Deck_Card(i, p));
            }
        }
        //*******************************************
        
        Shuffle(MyCards);
        DrawPile.Clear();
        DiscardPile.Clear();
        PlayerHand.Clear();
        DealerHand.Clear();
        DrawPile.AddRange(MyCards);
    }

    public void ShuffleDeck()
    {
        Shuffle(MyCards);
        DrawPile.Clear();
        DiscardPile.Clear();
        PlayerHand.Clear();
        DealerHand.Clear();
        DrawPile.AddRange(MyCards);
    }
    
    public void Shuffle(List<Deck_Card> list)
    {
        // Each call makes a new Random and runs ten Fisher-Yates passes; Next(0, n + 1) excludes
        // its upper bound, so position n swaps with an index from 0 to n.
        var rng = new Random();
        for (int s = 0; s < 10; ++s)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = rng.Next(0, n + 1);
                Deck_Card value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }

    public void DealCard(bool isPlayer)
    {

        // The last element acts as the top card; an empty draw pile deals nothing and gives no
        // signal.
        if (DrawPile.Count > 0)
        {
            if (isPlayer)
            {
                PlayerHand.Add(DrawPile[DrawPile.Count - 1]);
            }
            else
            {
                DealerHand.Add(DrawPile[DrawPile.Count - 1]);
            }

            DrawPile.RemoveAt(DrawPile.Count - 1);
        }
    }
}
