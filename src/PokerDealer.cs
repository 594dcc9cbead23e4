using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Parse;

/// <summary>
/// Single scene-wide instance, assigned in Awake so other scripts can reach it through MyInstance
/// before any Start runs.
/// </summary>
public class PokerDealer : MonoBehaviour 
{
	// Get a reference to this instance
	public static PokerDealer MyInstance;

	// store the cards that will be displayed
	public Card[] Card_Prefabs;

	// Double Up display cards
	public Card Double_Dealer;
	public Card Double_01;
	public Card Double_02;

	// Hold the deck instance
	public Deck MyDeck;
	
	// The wait time between cards when dealing
	public float Deal_Speed;

	// UI elements
	public CanvasGroup Card_Canvas;
	public CanvasGroup Bet_Canvas;
	public CanvasGroup Deal_Canvas;
	public CanvasGroup DoubleUp_Canvas;
	public CanvasGroup MoreCredits_Canvas;

	// Win Groups
	public GameObject Payout_Group;
	public GameObject DoubleUp_Group;

	// Double up ui
	public CanvasGroup DoubleUp_Card_Group;
	public GameObject DoubleUp_Result_Group;
	public GameObject DoubleUp_Win_Group;
	public Text DoubleUp_Betting_Label;
	public Text DoubleUp_Result;
	public Text Result_Label;
	
	// Flags
	public bool IsFirstDeal = true;
	public bool DidWin = false;
	private bool IsBonus = false;
	private bool DidWinDouble = false;

	// Record keeping values
 	public string Result;
	public float WinAmount;

	// Particle fx
	public ParticleSystem MoneyDrop;
	public ParticleSystem Sparks;

	// Lose messages
	public string[] LoseMessage;

	/// <summary>
	/// Assigned in Awake rather than Start so MyInstance is set before other components' Start
	/// methods read it.
	/// </summary>
	void Awake()
	{
		MyInstance = this;
	}

	/// <summary>
	/// Bets are capped at 20 here. A carried-over Bet above that is clamped down before the first
	/// deal.
	/// </summary>
	void Start()
	{
		// Setup default bet
		GameManager.MyInstance.MaxBet = 20;
		if(GameManager.MyInstance.Bet > GameManager.MyInstance.MaxBet)
		{
			GameManager.MyInstance.Bet = GameManager.MyInstance.MaxBet;
		}

		// Initialize the deck
		InitDeck();
		
		// Disable Double Up ui
		DoubleUp_Group.SetActive(false);
		DoubleUp_Result_Group.SetActive(false);
		DoubleUp_Win_Group.SetActive(false);

		// Initialize ui visibility
		Bet_Canvas.blocksRaycasts = true;
		Deal_Canvas.blocksRaycasts = true;
		Card_Canvas.blocksRaycasts = false;
		DoubleUp_Canvas.blocksRaycasts = false;
		MoreCredits_Canvas.blocksRaycasts = true;
		MoreCredits_Canvas.alpha = 1;

		// Set result label prompt
		Result_Label.gameObject.SetActive(true);
		Result_Label.GetComponent<ToggleSprite>().Show();
		Result_Label.GetComponent<ScaleSprite>().Show();
		Result_Label.text = "Press Deal";
		Result_Label.GetComponent<ToggleSprite>().Show();
		Result_Label.GetComponent<ScaleSprite>().Show();
	}

	void Update()
	{

	}
	
	/// <summary>
	/// Called by the Deal button for both phases of a hand. While IsFirstDeal is true it charges
	/// the bet and deals five new cards. Otherwise it replaces the unheld cards, scores the hand
	/// and flips back to the first phase.
	/// </summary>
	public void BeginDeal()
	{
		// Reset Flags
		Sparks.gameObject.SetActive(false);
		DidWin = false;
		IsBonus = false;
		// WinAmount is reset here and only set again by a paying rank. A bonus hand therefore
		// enters EndHandAnimation with WinAmount 0, and its first credit drip does nothing.
		WinAmount = 0;

		// Clear result label
		Result_Label.text = string.Empty;
		Result_Label.GetComponent<ToggleSprite>().Hide();
		Result_Label.GetComponent<ScaleSprite>().Hide();

		// Disable the Double Up ui
		DoubleUp_Group.SetActive(false);
		DoubleUp_Result_Group.SetActive(false);

		// The bet is charged only on the first deal, so the draw costs nothing. A balance that
		// cannot cover the bet stops the deal before any UI or the IsFirstDeal flag changes.
		if(IsFirstDeal)
		{
			if(GameManager.MyInstance.Balance - GameManager.MyInstance.Bet >= 0)
			{
				GameManager.MyInstance.Balance -= GameManager.MyInstance.Bet;
			}
			else 
			{
				Result_Label.text = "Need Credits!";
				Result_Label.GetComponent<ToggleSprite>().Show();
				Result_Label.GetComponent<ScaleSprite>().Show();
				return;
			}
		}

		// Disable the Double Up ui
		DoubleUp_Canvas.blocksRaycasts = false;
		DoubleUp_Canvas.alpha = .15f;
		DoubleUp_Canvas.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
		
		// Disable card outlines
		for(int i = 0; i < Card_Prefabs.Length; i++)
		{
			Card_Prefabs[i].GetComponent<ToggleOutline>().Hide();
		}

		// Disable the credit ui
		MoreCredits_Canvas.blocksRaycasts = false;
		MoreCredits_Canvas.alpha = .15f;

		// Disable play buttons
		Bet_Canvas.blocksRaycasts = false;
		// Input is switched off for the whole animation. DealAnimation or EndHandAnimation turns
		// it back on when it finishes.
		GameManager.MyInstance.Event_System.enabled = false;

		// Deal a new hand if starting
		if(IsFirstDeal)
		{
			// Shuffle the deck and deal a hand
			MyDeck.ShuffleDeck();
			DealHand();
		}
		else 
		{
			// Use held cards to finish hand
			for(int i = 0; i < Card_Prefabs.Length; i++)
			{
				// Held cards keep their slot. Only the unheld positions draw a replacement through
				// DealAt, so Hand[i] always lines up with Card_Prefabs[i].
				if(!Card_Prefabs[i].Held)
				{
					// pull the new card and display it
					MyDeck.DealAt(i);
					Card_Prefabs[i].SetCard(MyDeck.Hand[i].Suit, MyDeck.Hand[i].Value, true);
					MyDeck.Hand[i].Prefab = Card_Prefabs[i].gameObject;
				}
				Card_Prefabs[i].GetComponent<ToggleSprite>().Hide();
			}

			// Evaluate the hand for a win
			DidWin = EvaluateHand();

			// Complete card animations
			StartCoroutine(EndHandAnimation());
		}

		// Toggled after the branch, so a rejected first deal (the early return) leaves the game
		// still waiting for a first deal.
		IsFirstDeal = !IsFirstDeal;
	}

	//======| DECK MANAGEMENT |=======//
	public void InitDeck()
	{
		// Create a new deck with all cards in it
		MyDeck = new Deck();
	}

	//======| DEALING AND HAND RESULTS |=======//
	public void DealHand()
	{
		// Disable play buttons
		GameManager.MyInstance.Event_System.enabled = false;

		// Check for deck
		if(MyDeck == null)
		{
			InitDeck();
		}

		// Clear previous cards
		for(int i = 0; i < Card_Prefabs.Length; i++)
		{
			Card_Prefabs[i].ClearCard();
		}

		// Fill the players hand
		MyDeck.DealHand(Card_Prefabs.Length);

		// Animate the dealing of cards
		StopCoroutine("DealAnimation");
		StartCoroutine("DealAnimation");
	}

	/// <summary>
	/// Shows the dealt cards one at a time, Deal_Speed seconds apart. It also links each Hand entry
	/// to its on-screen card, and the win checks need that link to outline the winning cards.
	/// </summary>
	IEnumerator DealAnimation()
	{
		yield return new WaitForSeconds(1);
		for(int i = 0; i < Card_Prefabs.Length; i++)
		{	
			// Display card
			Card_Prefabs[i].SetCard(MyDeck.Hand[i].Suit, MyDeck.Hand[i].Value, true);
			MyDeck.Hand[i].Prefab = Card_Prefabs[i].gameObject;
			
			yield return new WaitForSeconds(Deal_Speed);
		}

		// Update the ui once card animation is complete
		GameManager.MyInstance.Event_System.enabled = true;
		Card_Canvas.blocksRaycasts = true;

		Result_Label.gameObject.SetActive(true);
		Result_Label.GetComponent<ToggleSprite>().Show();
		Result_Label.GetComponent<ScaleSprite>().Show();
		Result_Label.text = "Select the cards\nyou want to keep.";
	}

	/// <summary>
	/// Pays out a winning hand, runs the bonus round if one was triggered, then offers Double Up. A
	/// losing hand gets a random lose message instead. Bet and deal controls are re-enabled either
	/// way.
	/// </summary>
	IEnumerator EndHandAnimation()
	{
		if(DidWin)
		{
			// Enable victory flair
			Sparks.gameObject.SetActive(true);
			yield return new WaitForSeconds(1.5f);
			Result_Label.text = Result;
			Result_Label.GetComponent<ToggleSprite>().Show();
			Result_Label.GetComponent<ScaleSprite>().Show();
			
			yield return new WaitForSeconds(1f);
			
			// Give user their credits
			RectTransform Tran = MoreCredits_Canvas.transform.FindChild("Balance").gameObject.GetComponent<RectTransform> ();
			// The win is paid in steps so the balance visibly counts up. Wins above 5 are split
			// into 20 steps of WinAmount / 20. Smaller wins step by 0.25. For example, a win of 30
			// pays 1.5 per step, and a win of 1.5 takes 6 steps of 0.25.
			float Amount = WinAmount;
			float Split = .25f;
			if (WinAmount > 5) {
				Split = WinAmount / 20;
			}
			MoneyDrop.enableEmission = true;
			MoneyDrop.Play ();
			MoreCredits_Canvas.alpha = 1;
			while (Amount >0) {
				Amount -= Split;
				GameManager.MyInstance.Balance += Split + Mathf.Min(Amount, 0);
				MoneyDrop.GetComponent<AudioSource> ().Play ();
				Tran.localScale = new Vector3 (.48f, .75f, Tran.localScale.z);
				yield return new WaitForSeconds (.05f);
				Tran.localScale = new Vector3 (.5f, .65f, Tran.localScale.z);
				yield return new WaitForSeconds (.05f);
			}
			MoneyDrop.enableEmission = false;
			MoneyDrop.Stop ();

			Sparks.gameObject.SetActive(false);

			if(IsBonus)
			{
				// Move to Bonus round
				BonusRoundController.MyInstance.BeginBonus();

				// Enable controls during bonus round
				GameManager.MyInstance.Event_System.enabled = true;

				// Stall until bonus round is done
				while(BonusRoundController.MyInstance.IsPlayingBonus)
				{
					// Yielding a value waits one frame, so this polls IsPlayingBonus each frame
					// until the bonus round ends.
					yield return 1;
				}

				// Enable victory flair
				Sparks.gameObject.SetActive(true);

				// Record total multi
				float BonusTotal = (BonusRoundController.MyInstance.Total * GameManager.MyInstance.Bet);
				
				// Move to end bonus
				yield return new WaitForSeconds(.5f);
				Result_Label.text = "Good Job!\n" + BonusTotal.ToString("C");
				Result_Label.GetComponent<ToggleSprite>().Show();
				Result_Label.GetComponent<ScaleSprite>().Show();
				
				yield return new WaitForSeconds(1f);
				
				// Give user their credits
				Tran = MoreCredits_Canvas.transform.FindChild("Balance").gameObject.GetComponent<RectTransform> ();
				// WinAmount takes the bonus total, so a following Double Up stakes the bonus
				// payout.
				WinAmount = BonusTotal;
				 Amount = BonusTotal;
				 Split = .25f;
				if (BonusTotal > 5) {
					Split = BonusTotal / 20;
				}
				MoneyDrop.enableEmission = true;
				MoneyDrop.Play ();
				MoreCredits_Canvas.alpha = 1;
				while (Amount >0) {
					Amount -= Split;
					GameManager.MyInstance.Balance += Split + Mathf.Min(Amount, 0);
					MoneyDrop.GetComponent<AudioSource> ().Play ();
					Tran.localScale = new Vector3 (.48f, .75f, Tran.localScale.z);
					yield return new WaitForSeconds (.05f);
					Tran.localScale = new Vector3 (.5f, .65f, Tran.localScale.z);
					yield return new WaitForSeconds (.05f);
				}
				MoneyDrop.enableEmission = false;
				MoneyDrop.Stop ();

				
				Sparks.gameObject.SetActive(false);
				
				// Enter score
				if(GameManager.MyInstance.User != null)
				{
					ParseObject NewScore = new ParseObject("Recent_Score");
					NewScore["Name"] = GameManager.MyInstance.User.Get<string>("name");
					NewScore["Hand"] = "Bonus!";
					NewScore["Amount"] = WinAmount.ToString("C");
					NewScore.SaveAsync();
				}
			}

			// Enable Double Up
			DoubleUp_Canvas.blocksRaycasts = true;
			DoubleUp_Canvas.alpha = 1;
			DoubleUp_Canvas.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
		}
		else 
		{
			// Display End Hand lose
			yield return new WaitForSeconds(1.5f);
			// Random.Range with int arguments excludes the upper bound, so any index of
			// LoseMessage can be chosen.
			Result_Label.text = LoseMessage[UnityEngine.Random.Range(0, LoseMessage.Length)];
			Result_Label.GetComponent<ToggleSprite>().Show();
			Result_Label.GetComponent<ScaleSprite>().Show();
		}

		// Allow more credits
		MoreCredits_Canvas.blocksRaycasts = true;
		MoreCredits_Canvas.alpha = 1;

		// Allow bet/deal
		Card_Canvas.blocksRaycasts = false;
		Bet_Canvas.blocksRaycasts = true;
		GameManager.MyInstance.Event_System.enabled = true;
	}

	//======| DOUBLE UP |=======//
	public void BeginDoubleUp()
	{
		// Clear card outlines
		Double_01.gameObject.GetComponent<ToggleOutline>().Hide();
		Double_02.gameObject.GetComponent<ToggleOutline>().Hide();
		
		// Disable the Double Up button
		DoubleUp_Canvas.blocksRaycasts = false;
		DoubleUp_Canvas.alpha = .15f;
		DoubleUp_Canvas.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
		
		// Disable card outlines
		for(int i = 0; i < Card_Prefabs.Length; i++)
		{
			Card_Prefabs[i].GetComponent<ToggleOutline>().Hide();
		}

		// Set Double Up bet display
		DoubleUp_Betting_Label.text = "Betting: " + WinAmount.ToString("C");

		// Remove credits from balance
		GameManager.MyInstance.Balance -= WinAmount;
		
		// Show Double Up
		DoubleUp_Win_Group.SetActive(false);
		DoubleUp_Group.SetActive(true);
		DoubleUp_Group.GetComponent<CanvasGroup>().blocksRaycasts = true;
		DoubleUp_Card_Group.blocksRaycasts = false;
		DoubleUp_Result_Group.SetActive(false);

		// Clear both card ui and flags
		Double_Dealer.ClearCard();
		Double_01.ClearCard();
		Double_02.ClearCard();
		DidWinDouble = false;

		// Shuffle the deck again
		MyDeck.ShuffleDeck();

		// Animate the Double Up cards
		StartCoroutine(DoubleDealAnimation());
	}
	
	// Animate the start of a double up round
	IEnumerator DoubleDealAnimation()
	{
		// Wait before showing the Dealers card
		yield return new WaitForSeconds(.4f);
		// The dealer's card is DrawPile[0]. The two choices are searched from index 1 and 2
		// onward.
		Double_Dealer.SetCard(MyDeck.DrawPile[0].Suit, MyDeck.DrawPile[0].Value, true);
		yield return new WaitForSeconds(1);

		// Decide which card is better and display them accordingly
		if(UnityEngine.Random.value >= .5f)
		{
			// Get higher card
			Deck_Card Card01 = GetHigherCard(MyDeck.DrawPile[0].Value, 1);
			Double_01.SetCard(Card01.Suit, Card01.Value, true);
			
			// Get lower card
			Deck_Card Card02 = GetLowerCard(MyDeck.DrawPile[0].Value, 2);
			Double_02.SetCard(Card02.Suit, Card02.Value, true);
		}
		else 
		{
			// Get higher card
			Deck_Card Card01 = GetHigherCard(MyDeck.DrawPile[0].Value, 1);
			Double_02.SetCard(Card01.Suit, Card01.Value, true);
			
			// Get lower card
			Deck_Card Card02 = GetLowerCard(MyDeck.DrawPile[0].Value, 2);
			Double_01.SetCard(Card02.Suit, Card02.Value, true);
		}

		// Clear card outlines
		Double_01.gameObject.GetComponent<ToggleOutline>().Hide();
		Double_02.gameObject.GetComponent<ToggleOutline>().Hide();

		// Flip cards over
		Double_01.transform.FindChild("Face").gameObject.SetActive(false);
		Double_02.transform.FindChild("Face").gameObject.SetActive(false);
		
		// Allow usr to make a choice
		DoubleUp_Card_Group.blocksRaycasts = true;
	}

	// Initial code for finding an iterative card relative to another
	public Deck_Card GetHigherCard(int value, int start)
	{
		int Pos = start;
		
		// Find next higher card
		while(MyDeck.DrawPile[Pos].Value < value)
		{
			Pos++;
			
			// Go back to start of pile
			if(Pos >= MyDeck.DrawPile.Count)
			{
				Pos = 0;
			}
		}
		
		return MyDeck.DrawPile[Pos];
	}
	
	public Deck_Card GetLowerCard(int value, int start)
	{
		// Nothing ranks below value 0. Raising the target to 1 lets a card of value 0 match
		// instead of having no card to find.
		if(value == 0)
		{
			value++;
		}
		
		int Pos = start;
		
		// Find next lower card
		while(MyDeck.DrawPile[Pos].Value >= value)
		{
			Pos++;
			
			// Go back to start of pile
			if(Pos >= MyDeck.DrawPile.Count)
			{
				Pos = 0;
			}
		}
		
		return MyDeck.DrawPile[Pos];
	}
	
	/// <summary>
	/// num 0 picks Double_01; any other value picks Double_02. Both faces are turned up either way.
	/// </summary>
	public void PickDoubleCard(int num)
	{
		// Disable card selection
		DoubleUp_Card_Group.blocksRaycasts = false;
	
		// Check to see if the user won
		if(num == 0)
		{
			// Show cards
			Double_01.transform.FindChild("Face").gameObject.SetActive(true);
			Double_02.transform.FindChild("Face").gameObject.SetActive(true);

			// Check win
			if(Double_01.MyValue >= Double_Dealer.MyValue)
			{
				DidWinDouble = true;
			}
		}
		else 
		{
			// Show cards
			Double_01.transform.FindChild("Face").gameObject.SetActive(true);
			Double_02.transform.FindChild("Face").gameObject.SetActive(true);
			
			// Check win
			if(Double_02.MyValue >= Double_Dealer.MyValue)
			{
				DidWinDouble = true;
			}
		}

		// Give payout if winner
		if(DidWinDouble)
		{
			// Double the pay out amount
			WinAmount *= 2;

			// Add credits into balance
			GameManager.MyInstance.Balance += WinAmount;
		}
		
		// Animate the end of double up
		StartCoroutine(DoubleResultAnimation());
	}

	IEnumerator DoubleResultAnimation()
	{
		// Flip over the losing card
		yield return new WaitForSeconds(1.25f);
		
		// Display Double Up results
		DoubleUp_Result_Group.SetActive(true);
		if(!DidWinDouble)
		{
			DoubleUp_Win_Group.SetActive(false);
			DoubleUp_Result.text = "You Lose";
			yield return new WaitForSeconds(1.5f);

			// Dissable Double Up ui
			DoubleUp_Group.SetActive(false);
			DoubleUp_Result_Group.SetActive(false);

			// Reset UI
			Bet_Canvas.blocksRaycasts = true;
			Deal_Canvas.blocksRaycasts = true;
			Card_Canvas.blocksRaycasts = false;
			DoubleUp_Canvas.blocksRaycasts = false;
			MoreCredits_Canvas.blocksRaycasts = true;
			MoreCredits_Canvas.alpha = 1;

			// Blank result label
			Result_Label.GetComponent<ToggleSprite>().Hide();
			Result_Label.GetComponent<ScaleSprite>().Hide();
		}
		else 
		{
			DoubleUp_Win_Group.SetActive(true);
			DoubleUp_Result.text = "You Win!\n" + WinAmount.ToString("C");
			yield return new WaitForSeconds(1.5f);
		}
	}
	
	/// <summary>
	/// Checks run from the highest rank down and the first match returns. Each check also outlines
	/// its cards, so the order decides both the payout and which cards are highlighted. Bonus is
	/// checked first and outranks every hand.
	/// </summary>
	public bool EvaluateHand()
	{ 
		if(Bonus())
		{
			Result = "Bonus! Bonus!\nBonus! Bonus!";
			IsBonus = true;
			return true;
		}
		if(RoyalFlush())
		{
			// Payouts are multiples of the bet. For example, Bet 5 pays 12500 here, and Jacks or
			// Better pays 7.5.
			WinAmount = GameManager.MyInstance.Bet * 2500;
			Result = "Royal Flush!\n" + WinAmount.ToString("C");
			
			// Enter score
			if(GameManager.MyInstance.User != null)
			{
				ParseObject NewScore = new ParseObject("Recent_Score");
				NewScore["Name"] = GameManager.MyInstance.User.Get<string>("name");
				NewScore["Hand"] = "Royal Flush";
				NewScore["Amount"] = WinAmount.ToString("C");
				NewScore.SaveAsync();
			}


			return true;
		}
		else if(FourAces())
		{
			WinAmount = GameManager.MyInstance.Bet * 160;
			Result = "Four Aces!\n" + WinAmount.ToString("C");

			// Enter score
			if(GameManager.MyInstance.User != null)
			{
				ParseObject NewScore = new ParseObject("Recent_Score");
				NewScore["Name"] = GameManager.MyInstance.User.Get<string>("name");
				NewScore["Hand"] = "Four Aces";
				NewScore["Amount"] = WinAmount.ToString("C");
				NewScore.SaveAsync();
			}


			return true;
		}
		else if(FourOfKind())
		{
			WinAmount = GameManager.MyInstance.Bet * 80;
			Result = "Four of a Kind!\n" + WinAmount.ToString("C");

			// Enter score
			if(GameManager.MyInstance.User != null)
			{
				ParseObject NewScore = new ParseObject("Recent_Score");
				NewScore["Name"] = GameManager.MyInstance.User.Get<string>("name");
				NewScore["Hand"] = "Four of a Kind";
				NewScore["Amount"] = WinAmount.ToString("C");
				NewScore.SaveAsync();
			}


			return true;
		}
		else if(StraightFlush())
		{
			WinAmount = GameManager.MyInstance.Bet * 50;
			Result = "Straight Flush!\n" + WinAmount.ToString("C");

			// Enter score
			if(GameManager.MyInstance.User != null)
			{
				ParseObject NewScore = new ParseObject("Recent_Score");
				NewScore["Name"] = GameManager.MyInstance.User.Get<string>("name");
				NewScore["Hand"] = "Straight Flush";
				NewScore["Amount"] = WinAmount.ToString("C");
				NewScore.SaveAsync();
			}


			return true;
		}
		else if(Fullhouse())
		{
			WinAmount = GameManager.MyInstance.Bet * 12;
			Result = "Fullhouse!\n" + WinAmount.ToString("C");

			// Enter score
			if(GameManager.MyInstance.User != null)
			{
				ParseObject NewScore = new ParseObject("Recent_Score");
				NewScore["Name"] = GameManager.MyInstance.User.Get<string>("name");
				NewScore["Hand"] = "Fullhouse";
				NewScore["Amount"] = WinAmount.ToString("C");
				NewScore.SaveAsync();
			}

			return true;
		}
		else if(Flush())
		{
			WinAmount = GameManager.MyInstance.Bet * 10;
			Result = "Flush!\n" + WinAmount.ToString("C");

			// Enter score
			if(GameManager.MyInstance.User != null)
			{
				ParseObject NewScore = new ParseObject("Recent_Score");
				NewScore["Name"] = GameManager.MyInstance.User.Get<string>("name");
				NewScore["Hand"] = "Flush";
				NewScore["Amount"] = WinAmount.ToString("C");
				NewScore.SaveAsync();
			}
			return true;
		}
		else if(Straight())
		{
			WinAmount = GameManager.MyInstance.Bet * 8;
			Result = "Straight!\n" + WinAmount.ToString("C");

			// Enter score
			if(GameManager.MyInstance.User != null)
			{
				ParseObject NewScore = new ParseObject("Recent_Score");
				NewScore["Name"] = GameManager.MyInstance.User.Get<string>("name");
				NewScore["Hand"] = "Straight";
				NewScore["Amount"] = WinAmount.ToString("C");
				NewScore.SaveAsync();
			}


			return true;
		}
		else if(ThreeOfKind())
		{
			// Ranks from Three of a Kind down are paid but never posted as scores.
			WinAmount = GameManager.MyInstance.Bet * 4.5f;
			Result = "Three of a Kind\n" + WinAmount.ToString("C");
			return true;
		}
		else if(TwoPair())
		{
			WinAmount = GameManager.MyInstance.Bet * 2.5f;
			Result = "2 Pair!\n" + WinAmount.ToString("C");
			return true;
		}
		else if(Jacks())
		{
			WinAmount = GameManager.MyInstance.Bet * 1.5f;
			Result = "Jacks or Better!\n" + WinAmount.ToString("C");
			return true;
		}
		
		return false;
	}
	
	//======| WIN CHECK METHODS |=======//
	public bool Bonus()
	{
		// The bonus cards in the hand
		List<Deck_Card> BonusCards = new List<Deck_Card>();
		
		// Find all bonus cards
		foreach(Deck_Card D in MyDeck.Hand)
		{
			if(D.Value == 13)
			{
				BonusCards.Add(D);
			}
		}

		// Check for 3 bonus cards
		if(BonusCards.Count >= 3)
		{
			foreach(Deck_Card D in BonusCards)
			{
				D.Prefab.GetComponent<ToggleOutline>().Show();
			}

			return true;
		}
		
		return false;
	}

	/// <summary>
	/// A Royal Flush here is the sorted values 8 through 12 in a single suit.
	/// </summary>
	public bool RoyalFlush()
	{
		// Copy hand prior to sorting
		List<Deck_Card> TempHand = new List<Deck_Card>();
		TempHand.AddRange(MyDeck.Hand);
		
		// Sort the list lowest to highest
		TempHand.Sort(delegate(Deck_Card s1, Deck_Card s2) 
		{
			return s1.Value.CompareTo(s2.Value); 
		});
		
		// Sorting a copy keeps MyDeck.Hand in slot order, which the outlines and held cards depend
		// on.
		if(TempHand[0].Value != 8)
		{
			return false;
		}
		if(TempHand[1].Value != 9)
		{
			return false;
		}
		if(TempHand[2].Value != 10)
		{
			return false;
		}
		if(TempHand[3].Value != 11)
		{
			return false;
		}
		if(TempHand[4].Value != 12)
		{
			return false;
		}
		
		// Check for suit
		int FirstSuit = MyDeck.Hand[0].Suit;
		foreach(Deck_Card C in MyDeck.Hand)
		{
			if(C.Suit != FirstSuit)
			{
				return false;
			}
		}

		// Show win cards
		foreach(Deck_Card C in MyDeck.Hand)
		{
			C.Prefab.GetComponent<ToggleOutline>().Show();
		}
		
		return true;
	}

	/// <summary>
	/// Counts cards of Value 12, the rank this method treats as aces. Four of them pay more than a
	/// plain Four of a Kind, and this check runs first.
	/// </summary>
	public bool FourAces()
	{
		int Aces = 0;
		
		// Count aces in hand
		foreach(Deck_Card C in MyDeck.Hand)
		{
			if(C.Value == 12)
			{
				Aces++;
			}
		}
		
		// Check for 4 matches
		if(Aces >= 4)
		{
			// Show win cards
			foreach(Deck_Card C in MyDeck.Hand)
			{
				if(C.Value == 12)
				{
					C.Prefab.GetComponent<ToggleOutline>().Show();
				}
			}

			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Four distinct cards of one value, not counting bonus cards.
	/// </summary>
	public bool FourOfKind()
	{
		// Loop through hand
		foreach(Deck_Card Card01 in MyDeck.Hand)
		{
			// Exclude bonus cards
			if(Card01.Value < 13)
			{
				// Check other cards
				foreach(Deck_Card Card02 in MyDeck.Hand)
				{
					foreach(Deck_Card Card03 in MyDeck.Hand)
					{	
						foreach(Deck_Card Card04 in MyDeck.Hand)
						{				
							// Compare all 4 cards
							if(Card01 != Card02 && Card01 != Card03 && Card01 != Card04 &&
							   Card02 != Card03 && Card02 != Card04 && 
							   Card03 != Card04 && 
							   Card01.Value == Card02.Value && Card01.Value == Card03.Value && Card01.Value == Card04.Value)
							{
								// Show win cards
								Card01.Prefab.GetComponent<ToggleOutline>().Show();
								Card02.Prefab.GetComponent<ToggleOutline>().Show();
								Card03.Prefab.GetComponent<ToggleOutline>().Show();
								Card04.Prefab.GetComponent<ToggleOutline>().Show();
								
								return true;
							}
						}
					}
				}
			}
		}
		
		return false;
	}
	
	public bool StraightFlush()
	{
		// Copy hand prior to sorting
		List<Deck_Card> TempHand = new List<Deck_Card>();
		TempHand.AddRange(MyDeck.Hand);
		
		// Sort the list lowest to highest
		TempHand.Sort(delegate(Deck_Card s1, Deck_Card s2) 
		{
			return s1.Value.CompareTo(s2.Value); 
		});
		
		// Make sure high card is not a bonus card
		if(TempHand[4].Value < 13)
		{
			// Check for straight
			if(TempHand[0].Value == TempHand[1].Value -1 &&
			   TempHand[1].Value == TempHand[2].Value -1 && 
			   TempHand[2].Value == TempHand[3].Value -1 &&
			   TempHand[3].Value == TempHand[4].Value -1) 
			{
				// Check for suit
				int FirstSuit = MyDeck.Hand[0].Suit;
				foreach(Deck_Card C in MyDeck.Hand)
				{
					if(C.Suit != FirstSuit)
					{
						return false;
					}
				}

				// Show win cards
				foreach(Deck_Card C in MyDeck.Hand)
				{
					C.Prefab.GetComponent<ToggleOutline>().Show();
				}
				
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Three distinct cards of one value plus the other two as a matching pair. The pair must not
	/// be bonus cards either, so bonus cards never help form a Full House.
	/// </summary>
	public bool Fullhouse()
	{
		List<Deck_Card> Available = new List<Deck_Card>();
		
		// Find available matches
		foreach(Deck_Card Card01 in MyDeck.Hand)
		{
			// Exclude bonus cards
			if(Card01.Value < 13)
			{
				// Check other cards
				foreach(Deck_Card Card02 in MyDeck.Hand)
				{
					foreach(Deck_Card Card03 in MyDeck.Hand)
					{
						// Compare both other cards
						if(Card01 != Card02 && Card01 != Card03 && 
						   Card02 != Card03 &&
						   Card01.Value == Card02.Value && Card01.Value == Card03.Value)
						{
							// Isolate other cards
							Deck_Card Card04 = null;
							Deck_Card Card05 = null;
							foreach(Deck_Card Card in MyDeck.Hand)
							{
								if(Card != Card01 && Card != Card02 && Card != Card03)
								{
									if(Card04 == null)
									{
										Card04 = Card;
									}
									else 
									{
										Card05 = Card;
									}
								}
							}
							
							// Check for fullhouse conditions
							if(Card04.Value == Card05.Value && Card04.Value < 13)
							{
								// Show win cards
								Card01.Prefab.GetComponent<ToggleOutline>().Show();
								Card02.Prefab.GetComponent<ToggleOutline>().Show();
								Card03.Prefab.GetComponent<ToggleOutline>().Show();
								Card04.Prefab.GetComponent<ToggleOutline>().Show();
								Card05.Prefab.GetComponent<ToggleOutline>().Show();

								return true;
							}
						}
					}
				}
			}
		}
		
		return false;
	}

	public bool Flush()
	{
		// Check for suit
		int FirstSuit = MyDeck.Hand[0].Suit;
		foreach(Deck_Card C in MyDeck.Hand)
		{
			// Any bonus card in the hand rules out a Flush.
			if(C.Suit != FirstSuit || C.Value >= 13)
			{
				return false;
			}
		}

		// Show win cards
		foreach(Deck_Card C in MyDeck.Hand)
		{
			C.Prefab.GetComponent<ToggleOutline>().Show();
		}
		
		return true;
	}
	
	public bool Straight()
	{
		// Copy hand prior to sorting
		List<Deck_Card> TempHand = new List<Deck_Card>();
		TempHand.AddRange(MyDeck.Hand);
		
		// Sort the list lowest to highest
		TempHand.Sort(delegate(Deck_Card s1, Deck_Card s2) 
		{
			return s1.Value.CompareTo(s2.Value); 
		});
		
		// Make sure high card is not a bonus card
		if(TempHand[4].Value < 13)
		{
			// Check for straight
			if(TempHand[0].Value == TempHand[1].Value -1 &&
			   TempHand[1].Value == TempHand[2].Value -1 && 
			   TempHand[2].Value == TempHand[3].Value -1 &&
			   TempHand[3].Value == TempHand[4].Value -1) 
			{
				// Show win cards
				foreach(Deck_Card C in MyDeck.Hand)
				{
					C.Prefab.GetComponent<ToggleOutline>().Show();
				}
				
				return true;
			}
		}
		
		return false;
	}

	public bool ThreeOfKind()
	{
		// Loop through hand
		foreach(Deck_Card Card01 in MyDeck.Hand)
		{
			// Exclude bonus cards
			if(Card01.Value < 13)
			{
				// Check other cards
				foreach(Deck_Card Card02 in MyDeck.Hand)
				{
					foreach(Deck_Card Card03 in MyDeck.Hand)
					{
						// Compare both other cards
						if(Card01 != Card02 && Card01 != Card03 && 
						   Card02 != Card03 &&
						   Card01.Value == Card02.Value && Card01.Value == Card03.Value)
						{
							// Show win cards
							Card01.Prefab.GetComponent<ToggleOutline>().Show();
							Card02.Prefab.GetComponent<ToggleOutline>().Show();
							Card03.Prefab.GetComponent<ToggleOutline>().Show();

							Debug.Log ("Three of a Kind");

							return true;
						}
					}
				}
			}
		}
		
		return false;
	}

	public bool TwoPair()
	{
		// Matches stops a card from being paired twice. Two separate pairs therefore give 4
		// entries, while a lone pair gives 2.
		List<Deck_Card> Matches = new List<Deck_Card>();
		
		// Loop through hand
		foreach(Deck_Card Card01 in MyDeck.Hand)
		{
			// Exclude bonus cards
			if(Card01.Value < 13)
			{
				// Check other cards
				foreach(Deck_Card Card02 in MyDeck.Hand)
				{
					// Compare both other cards
					if(Card01 != Card02 && 
					   Card01.Value == Card02.Value && 
					   !Matches.Contains(Card01) && !Matches.Contains(Card02)) 
					{
						Matches.Add(Card01);
						Matches.Add(Card02);
					}
				}
			}
		}
		
		// Win check
		if(Matches.Count >= 4)
		{
			// Show win cards
			foreach(Deck_Card C in Matches)
			{
				C.Prefab.GetComponent<ToggleOutline>().Show();
			}

			Debug.Log ("2 Pair");

			return true;
		}

		return false;
	}

	public bool Jacks()
	{
		
		// Check each card
		foreach(Deck_Card Card01 in MyDeck.Hand)
		{
			// Only Jacks, Queens, Kings, Aces
			if(Card01.Value >= 9 && Card01.Value < 13)
			{
				// Check each remaining card
				foreach(Deck_Card Card02 in MyDeck.Hand)
				{
					// Compare both cards
					if(Card01 != Card02 && Card01.Value == Card02.Value)
					{
						Debug.Log("Jacks+");

						// Show win cards
						Card01.Prefab.GetComponent<ToggleOutline>().Show();
						Card02.Prefab.GetComponent<ToggleOutline>().Show();

						return true;
					}
				}
			}
		}

		return false;
	}

	// UI Handling
	public void ShowPayouts()
	{
		Payout_Group.SetActive(true);	
	}

	public void HidePayouts()
	{
		Payout_Group.SetActive(false);
	}
}
