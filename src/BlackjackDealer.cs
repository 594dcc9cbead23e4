/*
 * Runs one blackjack round against a dealer on a Unity UI table. It uses a Blackjack_Deck for the
 * cards and GameManager's singleton for the balance, the bet and the input system. BeginDeal takes
 * the stake from the balance, shuffles and calls DealHand, whose DealAnimation shows the first
 * four cards and enables Hit and Stay. A player Stay starts DealerPlay, which draws to 17 and then
 * hands off to DealerBust or CheckHands. Each outcome coroutine sets DidWin and WinAmount and then
 * starts EndHandAnimation, which credits the payout, runs a bonus round when IsBonus is set, and
 * turns the Deal and Bet controls back on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Parse;

public class BlackjackDealer : MonoBehaviour
{

	/// <summary>
	/// Set in Awake to the instance that woke last; other scripts reach the dealer through it.
	/// </summary>
	public static BlackjackDealer MyInstance;
	
	/// <summary>
	/// Fixed slots for the two opening cards of each hand. DealAnimation fills them by index, and
	/// Dealer_Cards[0] stays face down until DealerPlay turns it over.
	/// </summary>
	public Card[] Player_Cards;
	public Card[] Dealer_Cards;
	
	/// <summary>
	/// Holds the card objects created for hits so that BeginDeal can destroy them before the next
	/// round.
	/// </summary>
	List<GameObject> PlayerHoleCards = new List<GameObject>();
	List<GameObject> DealerHoleCards = new List<GameObject>();
	
	public GameObject Card_Prefab;
	public Vector3 PlayerHole;
	public Vector3 DealerHole;
	/// <summary>
	/// Horizontal offset between hit cards. HoleRotation is the largest random tilt either way, in
	/// degrees.
	/// </summary>
	public float HoleSpacing;
	public float HoleRotation;
	public Blackjack_Deck MyDeck;
	
	public float Deal_Speed;
	public Text PlayerStatus;
	public Text DealerStatus;
	
	public CanvasGroup Card_Canvas;
	public CanvasGroup Bet_Canvas;
	public CanvasGroup Deal_Canvas;
	public CanvasGroup Stay_Canvas;
	public CanvasGroup Hit_Canvas;
	public CanvasGroup MoreCredits_Canvas;
	
	public Text Result_Label;
	
	public bool DidWin;
	bool IsBonus;
	bool DidWinDouble;
	
	public string Result;
	public float WinAmount;
	
	public ParticleSystem MoneyDrop;
	public ParticleSystem Sparks;
	
	public string[] LoseMessage;
	
	public bool IsFirstDeal = true;
	
	void Awake()
	{
		MyInstance = this;
	}
	
	//Start
	void Start()
	{
		// The table caps bets at 100, so a larger bet carried in is lowered to the cap before the
		// first deal.
		GameManager.MyInstance.MaxBet = 100;
		if(GameManager.MyInstance.Bet > GameManager.MyInstance.MaxBet)
		{
			GameManager.MyInstance.Bet = GameManager.MyInstance.MaxBet;
		}
		InitDeck();
		PlayerStatus.gameObject.SetActive(false);
		DealerStatus.gameObject.SetActive(false);
		Bet_Canvas.blocksRaycasts = true;
		Deal_Canvas.blocksRaycasts = true;
		Card_Canvas.blocksRaycasts = false;
		
		MoreCredits_Canvas.blocksRaycasts = true;
		MoreCredits_Canvas.alpha = 1;
		
		Deal_Canvas.blocksRaycasts = true;
		Deal_Canvas.gameObject.SetActive(true);
		
		Stay_Canvas.blocksRaycasts = false;
		Stay_Canvas.gameObject.SetActive(false);
		
		Hit_Canvas.blocksRaycasts = false;
		Hit_Canvas.gameObject.SetActive(false);
		
		Result_Label.gameObject.SetActive(true);
		Result_Label.GetComponent<ToggleSprite>().Show();
		Result_Label.GetComponent<ScaleSprite>().Show();
		Result_Label.text = "Press Deal";
		Result_Label.GetComponent<ToggleSprite>().Show();
		Result_Label.GetComponent<ScaleSprite>().Show();
	}
	
	//Update
	void Update()
	{
	}
	
	public void BeginDeal()
	{
		foreach(GameObject go in PlayerHoleCards)
		{
			Destroy(go);
		}
		PlayerHoleCards.Clear();
		
		foreach(GameObject go in DealerHoleCards)
		{
			Destroy(go);
		}
		DealerHoleCards.Clear();
		
		Sparks.gameObject.SetActive(false);
		
		DidWin = false;
		IsBonus = false;
		WinAmount = 0;
		Result_Label.text = string.Empty;
		Result_Label.GetComponent<ToggleSprite>().Hide();
		Result_Label.GetComponent<ScaleSprite>().Hide();
		Deal_Canvas.blocksRaycasts = false;
		Deal_Canvas.gameObject.SetActive(false);
		Stay_Canvas.blocksRaycasts = false;
		Stay_Canvas.gameObject.SetActive(false);
		Hit_Canvas.blocksRaycasts = false;
		Hit_Canvas.gameObject.SetActive(false);
		PlayerStatus.gameObject.SetActive(false);
		DealerStatus.gameObject.SetActive(false);
		
		
		// The stake is taken up front, and payouts later add back the stake plus any winnings. If
		// the balance can't cover the bet, for example a balance of 5 with a bet of 10, only the
		// Deal button comes back and nothing is dealt.
		if(GameManager.MyInstance.Balance >= GameManager.MyInstance.Bet)
		{
			GameManager.MyInstance.Balance -= GameManager.MyInstance.Bet;
		}
		else
		{
			Result_Label.text = "Need Credits!";
			Result_Label.GetComponent<ToggleSprite>().Show();
			Result_Label.GetComponent<ScaleSprite>().Show();
			
			Deal_Canvas.blocksRaycasts = true;
			Deal_Canvas.gameObject.SetActive(true);
			return;
		}
		
		MoreCredits_Canvas.blocksRaycasts = false;
		MoreCredits_Canvas.alpha = 0.15f;
		
		Bet_Canvas.blocksRaycasts = false;
		
		// Input stays off until DealAnimation has finished laying out the opening cards.
		GameManager.MyInstance.Event_System.enabled = false;
		
		MyDeck.ShuffleDeck();
		DealHand();
	}
	
	public void InitDeck()
	{
		MyDeck = new Blackjack_Deck();
	}
	
	IEnumerator DealerPlay()
	{
		// Turns the hole card face up before the dealer draws.
		Dealer_Cards[0].SetCard(MyDeck.DealerHand[0].Suit, MyDeck.DealerHand[0].Value, true);
		MyDeck.DealerHand[0].Prefab = Dealer_Cards[0].gameObject;
		yield return new WaitForSeconds(Deal_Speed);
		
		DealerStatus.gameObject.SetActive(true);
		DealerStatus.text = GetHandTotal(false).ToString();
		
		float Total = GetHandTotal(false);
		// The dealer draws while under 17 and stands on any 17, including an ace counted as 11
		// such as A+6. HitAnimation deals its card before its first wait, so after the one-second
		// pause the recomputed total includes that card.
		while(Total < 17)
		{
			Hit(false);
			yield return new WaitForSeconds(1);
			Total = GetHandTotal(false);
			yield return 1;
		}
		
		// With false this only hides the Hit and Stay buttons.
		Stay(false);
		
		if(Total > 21)
		{
			StartCoroutine(DealerBust());
		}
		else
		{
			StartCoroutine(CheckHands());
		}
		
		yield break;
	}
	
	/// <summary>
	/// Only a player Stay starts the dealer's turn. The outcome coroutines call Stay(false) just to
	/// hide the buttons.
	/// </summary>
	public void Stay(bool isPlayer)
	{
		Stay_Canvas.gameObject.SetActive(false);
		Hit_Canvas.gameObject.SetActive(false);
		if(isPlayer)
		{
			StartCoroutine(DealerPlay());
		}
		else
		{
		}
	}
	
	public void Hit(bool isPlayer)
	{
		StartCoroutine(HitAnimation(isPlayer));
	}
	
	IEnumerator HitAnimation(bool isPlayer)
	{
		if(isPlayer)
		{
			// Input stays off during the one-second reveal, so Stay or Hit can't fire before the
			// new total is checked.
			GameManager.MyInstance.Event_System.enabled = false;
			MyDeck.DealCard(true);
			
			GameObject NewCardObject = Instantiate(Card_Prefab);
			PlayerHoleCards.Add(NewCardObject);
			NewCardObject.transform.parent = Card_Prefab.transform.parent;
			// Hit cards fan out to the right of PlayerHole. The third card sits one HoleSpacing
			// away and the fourth sits two. From the eighth card on, the offset is clamped at six
			// spacings, so later cards stack.
			NewCardObject.GetComponent<RectTransform>().localPosition = PlayerHole + (Vector3.right * (HoleSpacing * Mathf.Clamp(MyDeck.PlayerHand.Count - 2, 0, 6)));
			NewCardObject.GetComponent<RectTransform>().localScale = Card_Prefab.transform.localScale;
			NewCardObject.GetComponent<RectTransform>().localRotation = Quaternion.Euler(Card_Prefab.transform.localRotation.eulerAngles + (Vector3.forward * Random.Range(-HoleRotation, HoleRotation)));
			// The sibling index grows with hand size, so each later hit card comes after the
			// earlier ones in draw order.
			NewCardObject.GetComponent<RectTransform>().SetSiblingIndex(MyDeck.PlayerHand.Count - 2);
			NewCardObject.SetActive(true);
			Card NewCard = NewCardObject.GetComponent<Card>();
			
			NewCard.SetCard(MyDeck.PlayerHand[MyDeck.PlayerHand.Count - 1].Suit, MyDeck.PlayerHand[MyDeck.PlayerHand.Count - 1].Value, true);
			// Links the deck card to its on-screen object.
			MyDeck.PlayerHand[MyDeck.PlayerHand.Count - 1].Prefab = NewCard.gameObject;
			
			yield return new WaitForSeconds(1);
			PlayerStatus.gameObject.SetActive(true);
			PlayerStatus.text = GetHandTotal(true).ToString();
			
			if(GetHandTotal(true) > 21)
			{
				StartCoroutine(PlayerBust());
			}
			// A total of exactly 21 ends the player's turn without a button press.
			if(GetHandTotal(true) == 21)
			{
				Stay(true);
			}
			GameManager.MyInstance.Event_System.enabled = true;
		}
		else
		{
			MyDeck.DealCard(false);
			
			GameObject NewCardObject = Instantiate(Card_Prefab);
			DealerHoleCards.Add(NewCardObject);
			NewCardObject.transform.parent = Card_Prefab.transform.parent;
			// Dealer hit cards use the same fan-out rule as the player's, measured from
			// DealerHole.
			NewCardObject.GetComponent<RectTransform>().localPosition = DealerHole + (Vector3.right * (HoleSpacing * Mathf.Clamp(MyDeck.DealerHand.Count - 2, 0, 6)));
			NewCardObject.GetComponent<RectTransform>().localScale = Card_Prefab.transform.localScale;
			NewCardObject.GetComponent<RectTransform>().localRotation = Quaternion.Euler(Card_Prefab.transform.localRotation.eulerAngles + (Vector3.forward * Random.Range(-HoleRotation, HoleRotation)));
			NewCardObject.GetComponent<RectTransform>().SetSiblingIndex(MyDeck.DealerHand.Count - 2);
			NewCardObject.SetActive(true);
			Card NewCard = NewCardObject.GetComponent<Card>();
			
			NewCard.SetCard(MyDeck.DealerHand[MyDeck.DealerHand.Count - 1].Suit, MyDeck.DealerHand[MyDeck.DealerHand.Count - 1].Value, true);
			MyDeck.DealerHand[MyDeck.DealerHand.Count - 1].Prefab = NewCard.gameObject;
			
			yield return new WaitForSeconds(1);
			DealerStatus.gameObject.SetActive(true);
			DealerStatus.text = GetHandTotal(false).ToString();
			
			if(GetHandTotal(true) > 21)
			{
				StartCoroutine(DealerBust());
			}
		}
		
		yield break;
	}
	
	public void DealHand()
	{
		GameManager.MyInstance.Event_System.enabled = false;
		
		if(MyDeck == null)
		{
			InitDeck();
		}
		
		for(int i = 0; i < Player_Cards.Length; i++)
		{
			Player_Cards[i].ClearCard();
		}
		for(int i = 0; i < Dealer_Cards.Length; i++)
		{
			Dealer_Cards[i].ClearCard();
		}
		
		//Have the Logic deal starting 2 cards to each hand (1 Player, 1 Dealer face down)
		MyDeck.DealCard(true);
		MyDeck.DealCard(true);
		MyDeck.DealCard(false);
		MyDeck.DealCard(false);
			
		//Quick animation for dealing the player's cards and dealers 2 cards the first of which is face down
		StopCoroutine("DealAnimation");
		// The coroutine is started by name so that the StopCoroutine call above can cancel an
		// animation still running from an earlier DealHand.
		StartCoroutine("DealAnimation");
	}
	
	IEnumerator DealAnimation()
	{
		yield return new WaitForSeconds(0.5f);
		for(int i = 0; i < Player_Cards.Length; i++)
		{
			// Slots are filled by position from PlayerHand, so every Player_Cards slot needs a
			// dealt card at the same index.
			Player_Cards[i].SetCard(MyDeck.PlayerHand[i].Suit, MyDeck.PlayerHand[i].Value, true);
			MyDeck.PlayerHand[i].Prefab = Player_Cards[i].gameObject;
			yield return new WaitForSeconds(Deal_Speed);
		}
		// The false flag leaves the dealer's first card face down, so only DealerHand[1] is
		// visible.
		Dealer_Cards[0].SetCard(MyDeck.DealerHand[0].Suit, MyDeck.DealerHand[0].Value, false);
		MyDeck.DealerHand[0].Prefab = Dealer_Cards[0].gameObject;
		yield return new WaitForSeconds(Deal_Speed);
		Dealer_Cards[1].SetCard(MyDeck.DealerHand[1].Suit, MyDeck.DealerHand[1].Value, true);
		MyDeck.DealerHand[1].Prefab = Dealer_Cards[1].gameObject;
		yield return new WaitForSeconds(Deal_Speed);
		
		//Need to Update the player Status to show the amount
		PlayerStatus.gameObject.SetActive(true);
		PlayerStatus.text = GetHandTotal(true).ToString();
		
		//Update the dealer status to show initial total
		DealerStatus.gameObject.SetActive(true);
		// Only the up card counts toward the shown dealer total, so an ace here always adds 11.
		// Values map as in GetHandTotal: a Value of 5 shows 7, and Values 8 to 11 show 10.
		float DealerTotal = 0;
		if(MyDeck.DealerHand[1].Value == 12) //Ace
		{
			if(DealerTotal + 11 > 21)
			{
				DealerTotal += 1;
			}
			else
			{
				DealerTotal += 11;
			}
		}
		else if(MyDeck.DealerHand[1].Value >= 8) //Ten, Jack, Queen, King
		{
			DealerTotal += 10;
		}
		else //Two through Nine
		{
			DealerTotal += MyDeck.DealerHand[1].Value + 2;
		}
		DealerStatus.text = DealerTotal.ToString();
		
		GameManager.MyInstance.Event_System.enabled = true;
		
		Card_Canvas.blocksRaycasts = true;
		
		Stay_Canvas.blocksRaycasts = true;
		Stay_Canvas.gameObject.SetActive(true);
		Hit_Canvas.blocksRaycasts = true;
		Hit_Canvas.gameObject.SetActive(true);
		
		// Twenty-one on the opening two cards pays as blackjack at once, without the dealer
		// playing. PlayerBlackjack hides the Hit and Stay buttons that were just shown.
		if(GetHandTotal(true) == 21)
		{
			StartCoroutine(PlayerBlackjack());
		}
		yield break;
	}
	
	/// <summary>
	/// Credits the payout already set in DidWin and WinAmount, then restores the between-rounds
	/// controls. A loss skips straight to the restore.
	/// </summary>
	IEnumerator EndHandAnimation()
	{
		if(DidWin)
		{
			// A push only returns the stake, so it is not announced as a win.
			Result = (WinAmount > GameManager.MyInstance.Bet ? "You Win!\n" : "Push!\n") + WinAmount.ToString("C");
			
			Sparks.gameObject.SetActive(true);
			yield return new WaitForSeconds(1.5f);
			
			Result_Label.text = Result;
			Result_Label.GetComponent<ToggleSprite>().Show();
			Result_Label.GetComponent<ScaleSprite>().Show();
			
			yield return new WaitForSeconds(1);
			
			// The payout is added to the balance in 20 steps of WinAmount/20 when the win is above
			// 5, or in 0.25 steps otherwise. For example, a win of 200 adds 10 per tick across 20
			// ticks. The last tick credits only what is left, so the total credited is WinAmount.
			RectTransform Tran = MoreCredits_Canvas.transform.FindChild("Balance").gameObject.GetComponent<RectTransform>();
			float Amount = WinAmount;
			// A win of 5 or less uses 0.25 steps; a win of 3, for example, takes twelve ticks.
			float Split = 0.25f;
			if(WinAmount > 5)
			{
				Split = WinAmount / 20;
			}
				
			MoneyDrop.enableEmission = true;
			MoneyDrop.Play();
			MoreCredits_Canvas.alpha = 1;
			while(Amount > 0)
			{
				Amount -= Split;
				GameManager.MyInstance.Balance += Split + Mathf.Min(Amount, 0);
				MoneyDrop.GetComponent<AudioSource>().Play();
				Tran.localScale = new Vector3(0.48f, 0.75f, Tran.localScale.z);
				yield return new WaitForSeconds(0.05f);
				Tran.localScale = new Vector3(0.5f, 0.65f, Tran.localScale.z);
				yield return new WaitForSeconds(0.05f);
			}	
			MoneyDrop.enableEmission = false;
			MoneyDrop.Stop();
			Sparks.gameObject.SetActive(false);
			
			//Bonus minigame
			if(IsBonus)
			{
				// Input is turned back on so the player can play the bonus. The coroutine then
				// waits one frame at a time until the bonus round ends.
				BonusRoundController.MyInstance.BeginBonus();
				GameManager.MyInstance.Event_System.enabled = true;
				while(BonusRoundController.MyInstance.IsPlayingBonus)
				{
					yield return 1;
				}
				
				//Reinitiate win status and amounts
				Sparks.gameObject.SetActive(true);
				// The bonus total scales the current bet. A Total of 3 with a bet of 10 pays 30,
				// credited in steps of 1.5.
				float BonusTotal = BonusRoundController.MyInstance.Total * GameManager.MyInstance.Bet;
				yield return new WaitForSeconds(0.5f);
				Result_Label.text = "Good Job!\n" + BonusTotal.ToString("C");
				Result_Label.GetComponent<ToggleSprite>().Show();
				Result_Label.GetComponent<ScaleSprite>().Show();
				
				yield return new WaitForSeconds(1);
			
				Tran = MoreCredits_Canvas.transform.FindChild("Balance").gameObject.GetComponent<RectTransform>();
				WinAmount = BonusTotal;
				Amount = BonusTotal;
				Split = 0.25f;
				if(BonusTotal > 5)
				{
					Split = BonusTotal / 20;
				}
					
				MoneyDrop.enableEmission = true;
				MoneyDrop.Play();
				MoreCredits_Canvas.alpha = 1;
				while(Amount > 0)
				{
					Amount -= Split;
					GameManager.MyInstance.Balance += Split + Mathf.Min(Amount, 0);
					MoneyDrop.GetComponent<AudioSource>().Play();
					Tran.localScale = new Vector3(0.48f, 0.75f, Tran.localScale.z);
					yield return new WaitForSeconds(0.05f);
					Tran.localScale = new Vector3(0.5f, 0.65f, Tran.localScale.z);
					yield return new WaitForSeconds(0.05f);
				}	
				MoneyDrop.enableEmission = false;
				MoneyDrop.Stop();
				Sparks.gameObject.SetActive(false);
				
				if(GameManager.MyInstance.User != null)
				{
					// SaveAsync isn't awaited, so the round carries on whether or not the record
					// is stored.
					ParseObject NewScore = new ParseObject("Recent_Score");
					NewScore["Name"] = GameManager.MyInstance.User.Get<string>("name");
					NewScore["Hand"] = "Bonus!";
					NewScore["Amount"] = WinAmount.ToString("C");
					NewScore.SaveAsync();
				}
				
			}
		}
		
		// Puts back the between-rounds state that BeginDeal turned off: Deal, More Credits and Bet
		// become clickable and the card area stops taking clicks.
		Deal_Canvas.blocksRaycasts = true;
		Deal_Canvas.gameObject.SetActive(true);
		
		MoreCredits_Canvas.blocksRaycasts = true;
		MoreCredits_Canvas.alpha = 1;
		
		Card_Canvas.blocksRaycasts = false;
		
		Bet_Canvas.blocksRaycasts = true;
		
		//Enable the Event Sytem
		GameManager.MyInstance.Event_System.enabled = true;
		
		yield break;
	}
	
	/// <summary>
	/// Values are ranks 0..12 with 12 as the ace. Sorting ascending puts aces last, so each ace
	/// counts 11 only if the aces after it can still count 1 each without passing 21. For
	/// example, {9, A} is 9+11=20, {9, K, A} is 9+10+1=20, and {A, A, K} is 10+1+1=12.
	/// </summary>
	public int GetHandTotal(bool isPlayer)
	{
		int value = 0;
		
		// Works on a copy so that sorting doesn't reorder the deck's hands, which DealAnimation
		// and DealerPlay read by position.
		List<Deck_Card> TempHand = new List<Deck_Card>();
		if(isPlayer)
		{
			TempHand.AddRange(MyDeck.PlayerHand);
		}
		else
		{
			TempHand.AddRange(MyDeck.DealerHand);
		}
		TempHand.Sort(delegate(Deck_Card x, Deck_Card y)
		{
			return x.Value.CompareTo(y.Value);
		});
		
		foreach(Deck_Card card in TempHand)
		{
			if(card.Value == 12)
			{
				// Every card after this one in the sorted copy is also an ace, and each of them is
				// reserved 1 point.
				if(value + 11 + (TempHand.Count - 1 - TempHand.IndexOf(card)) > 21)
				{
					value += 1;
				}
				else
				{
					value += 11;
				}
			}
			else if(card.Value >= 8)
			{
				value += 10;
			}
				
			else
			{
				value += card.Value + 2;
			}
		}
		
		return value;
	}
	
	/// <summary>
	/// Scans DrawPile from index start, wrapping to 0 at the end, and returns the first card whose
	/// Value is at least value, without removing it. It returns only once such a card is found, and
	/// start must be a valid index.
	/// </summary>
	public Deck_Card GetHigherCard(int value, int start)
	{
		int Index = start;
		while(MyDeck.DrawPile[Index].Value < value)
		{
			Index++;
			if(Index >= MyDeck.DrawPile.Count)
			{
				Index = 0;
			}
		}
		return MyDeck.DrawPile[Index];
	}
	
	public Deck_Card GetLowerCard(int value, int start)
	{
		// Raising 0 to 1 makes the search look for a card of Value 0, the lowest rank, rather than
		// one below it.
		if(value == 0) //No card is lower than the lowest value
		{
			value += 1;
		}
		int Index = start;
		while(MyDeck.DrawPile[Index].Value >= value)
		{
			Index++;
			if(Index >= MyDeck.DrawPile.Count)
			{
				Index = 0;
			}
		}
		return MyDeck.DrawPile[Index];
	}
	
	/// <summary>
	/// Shows the bust message and ends the hand as a loss.
	/// </summary>
	IEnumerator PlayerBust()
	{
		Stay(false);
		
		Result_Label.text = "Player Busts!";
		Result_Label.GetComponent<ToggleSprite>().Show();
		Result_Label.GetComponent<ScaleSprite>().Show();
		yield return new WaitForSeconds(1.5f);
		Result_Label.GetComponent<ToggleSprite>().Hide();
		Result_Label.GetComponent<ScaleSprite>().Hide();
			
		// A bust loses the stake already taken, so nothing is credited.
		DidWin = false;
		WinAmount = 0;
		
		StartCoroutine(EndHandAnimation());
		yield break;
	}
	
	IEnumerator PlayerBlackjack()
	{
		Stay(false);
		
		Result_Label.text = "BLACKJACK!";
		Result_Label.GetComponent<ToggleSprite>().Show();
		Result_Label.GetComponent<ScaleSprite>().Show();
		yield return new WaitForSeconds(1.5f);
		Result_Label.GetComponent<ToggleSprite>().Hide();
		Result_Label.GetComponent<ScaleSprite>().Hide();
		
		DidWin = true;
		// Blackjack returns 2.5 times the stake. A bet of 10 pays 25, which is the stake plus 15.
		WinAmount = GameManager.MyInstance.Bet * 2.5f;
		
		if(GameManager.MyInstance.User != null)
		{
			// Each record holds the user's name, the hand type and the amount in currency format.
			ParseObject NewScore = new ParseObject("Recent_Score");
			NewScore["Name"] = GameManager.MyInstance.User.Get<string>("name");
			NewScore["Hand"] = "Blackjack!";
			NewScore["Amount"] = WinAmount.ToString("C");
			NewScore.SaveAsync();
		}
		
		StartCoroutine(EndHandAnimation());
		yield break;
	}
	
	IEnumerator DealerBust()
	{
		Stay(false);
		
		Result_Label.text = "Dealer Busts!";
		Result_Label.GetComponent<ToggleSprite>().Show();
		Result_Label.GetComponent<ScaleSprite>().Show();
		yield return new WaitForSeconds(1.5f);
		Result_Label.GetComponent<ToggleSprite>().Hide();
		Result_Label.GetComponent<ScaleSprite>().Hide();
			
		DidWin = true;
		// A dealer bust returns double the stake, for example 20 on a bet of 10.
		WinAmount = GameManager.MyInstance.Bet * 2;
		
		StartCoroutine(EndHandAnimation());
		yield break;
	}
	
	IEnumerator CheckHands()
	{
		float PlayerTotal = GetHandTotal(true);
		float DealerTotal = GetHandTotal(false);
		// The dealer's total is at most 21 here. A higher player total pays double; a tie returns
		// the stake and shows as Push in EndHandAnimation.
		if(PlayerTotal > DealerTotal)
		{
			Result_Label.text = "Player Wins!";
			DidWin = true;
			WinAmount = GameManager.MyInstance.Bet * 2;
		}
		else if(PlayerTotal < DealerTotal)
		{
			Result_Label.text = "Dealer Wins!";
			DidWin = false;
			WinAmount = 0;
		}
		else if(PlayerTotal == DealerTotal)
		{
			Result_Label.text = "Push!";
			DidWin = true;
			WinAmount = GameManager.MyInstance.Bet * 1;
		}
		Result_Label.GetComponent<ToggleSprite>().Show();
		Result_Label.GetComponent<ScaleSprite>().Show();
		
		yield return new WaitForSeconds(1.5f);
		Result_Label.GetComponent<ToggleSprite>().Hide();
		Result_Label.GetComponent<ScaleSprite>().Hide();
		StartCoroutine(EndHandAnimation());
	}
}
