using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the console player on empty PlayerPrefs and an empty Parse backend.
public abstract class SceneTest : IDisposable
{
    protected string Prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
    protected Player Player;
    protected string Screen;

    protected SceneTest()
    {
        PlayerPrefs.FilePath = Prefs;
        ParseClient.Initialize("test", "test");
        Advertisement.HasFill = true;
        FB.ProfileId = "100001";
        FB.ProfileFirstName = "Alex";
        Application.OpenedUrls.Clear();
        Restart();
    }

    protected void Restart()
    {
        Player = new Player();
        Screen = Player.Start();
    }

    protected string Do(string command)
    {
        return Screen = Player.Command(command);
    }

    protected static List<ParseObject> Saved(string className)
    {
        return ParseObject.GetQuery(className).FindAsync().Result.ToList();
    }

    // Puts the cards on top of the draw pile, so that the draw gives them to slots 1 to 5
    // in order. Cards are value, suit pairs.
    protected static void StackDraw(params int[] cards)
    {
        Deck deck = PokerDealer.MyInstance.MyDeck;
        for (int i = cards.Length - 2; i >= 0; i -= 2)
        {
            Deck_Card card = deck.MyCards.Find(c => c.Value == cards[i] && c.Suit == cards[i + 1]);
            deck.DrawPile.Remove(card);
            deck.DrawPile.Add(card);
        }
    }

    public void Dispose()
    {
        File.Delete(Prefs);
    }
}
