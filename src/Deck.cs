using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Deck
{
	public List<Deck_Card> MyCards = new List<Deck_Card>();
	public List<Deck_Card> DrawPile = new List<Deck_Card>();
	public List<Deck_Card> DiscardPile = new List<Deck_Card>();
	public List<Deck_Card> Hand = new List<Deck_Card>();
	
	/// <summary>
	/// This builds one card per texture-set index and per entry of the first set, so every set is
	/// assumed to have as many entries as the first.
	/// </summary>
	public Deck()
	{
		for(int i=0; i<GameManager.MyInstance.Card_Textures.Length; i++)
		{
			for(int j=0; j < GameManager.MyInstance.Card_Textures[0].Value.Count; j++)
			{
				MyCards.Add(new Deck_Card(i, j));
			}
		}
		
		Shuffle(MyCards);
		DrawPile.Clear();
		DiscardPile.Clear();
		Hand.Clear();
		DrawPile.AddRange(MyCards);
	}
	
	public void ShuffleDeck()
	{
		Shuffle(MyCards);
		DrawPile.Clear();
		DiscardPile.Clear();
		Hand.Clear();
		DrawPile.AddRange(MyCards);
	}
	
	public void Shuffle(List<Deck_Card> list) 
	{
		// The swap index k comes from 0..n, so a card may stay in place, as a uniform
		// Fisher–Yates pass needs. The pass runs ten times, all from one Random, so no two
		// passes share a seed.
		System.Random rng = new System.Random();
		for(int j=0;j<10;j++)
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
	
	//Deal a set number of cards from the pile, moves cards into hand
	public void DealHand(int amount)
	{
		// Redealing moves the previous hand to the discard pile. If the draw pile runs out, the
		// hand ends up shorter than amount.
		DiscardPile.AddRange(Hand);
		Hand.Clear();
		for(var k = 0; k < amount; k++)
		{
			if(DrawPile.Count > 0)
			{
				Hand.Add(DrawPile[DrawPile.Count - 1]);
				DrawPile.RemoveAt(DrawPile.Count - 1);
			}
		}
	}
	
	//Clear a card slot in the hand
	public void DiscardAt(int pos)
	{
		DiscardPile.Add(Hand[pos]);
		Hand[pos] = null;
	}

	//Fill a hand slot with the top card of the draw pile
	public void DealAt(int pos)
	{
		// This throws if the draw pile is empty or pos is outside the hand.
		Hand[pos] = DrawPile[DrawPile.Count - 1];
		DrawPile.RemoveAt(DrawPile.Count - 1);
	}
}

//Deck Card
[System.Serializable]
public class Deck_Card
{
	public string Name;
	public int Suit;
	public int Value;
	public GameObject Prefab;
	
	public Deck_Card(int suit, int value)
	{
		Suit = suit;
		Value = value;
		Name = suit.ToString() + "-" + value.ToString();
	}
}
