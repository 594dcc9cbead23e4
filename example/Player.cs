// A console stand-in of the Unity player: loads the Loader scene, turns each typed command
// into the scene's button press, runs the frames in simulated time until the game waits for
// input again, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the game from typed commands and prints what would be on screen. Main passes each input
/// line to Command. Command calls Press, which maps the words to a dealer, GameManager or Scenes
/// call once the matching control is active, blocks raycasts and the event system is on. Settle
/// then steps Engine frames until Waiting holds, and Screen lists every visible label, card and
/// picture. Watch and Frame share firstSeen, lastSeen and shown to catch texts that appear and
/// vanish between two printouts, so Watch runs before each command's frames.
/// </summary>
public class Player
{
    /// <summary>
    /// Set only by the quit command; Main stops reading once it is true, and Command answers Bye.
    /// instead of running frames.
    /// </summary>
    public bool HasQuit;
    /// <summary>
    /// Texts visible when the current command began, keyed by component with their printed value;
    /// an entry leaves once it vanishes unchanged, so a later reappearance counts as new.
    /// </summary>
    Dictionary<Text, string> firstSeen;
    Dictionary<Text, string> lastSeen;
    /// <summary>
    /// Lines for texts that came and went during frames; Screen prints and empties it.
    /// </summary>
    List<string> shown = new List<string>();

    public static void Main(string[] args)
    {
        Player player = new Player();
        Console.WriteLine(player.Start());
        string line;
        // Stops at quit or at end of input, when ReadLine returns null; each command is echoed
        // after a prompt sign so a piped transcript reads like a session.
        while (!player.HasQuit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.WriteLine(player.Command(line));
        }
        // Input ran out without quit, so quit still runs and Engine.Quit is called before exit.
        if (!player.HasQuit)
        {
            player.Command("quit");
        }
    }

    // A new start of the player: no objects of an earlier run, the device's locale en-US.
    public Player()
    {
        // Setting both the default for new threads and the current thread keeps number formatting
        // alike on any thread that formats labels.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("en-US");
        CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture;
        Engine.Reset();
        Scenes.Register();
    }

    public string Start()
    {
        // The baseline is taken before the scene loads, so texts that appear and vanish while
        // loading are reported as shown.
        Watch();
        Engine.LoadScene("Loader");
        return Settle();
    }

    static bool InputOn()
    {
        // False while GameManager.MyInstance is null, so only wait and quit can act then.
        return GameManager.MyInstance != null && GameManager.MyInstance.Event_System.enabled;
    }

    static bool CanPress(CanvasGroup group)
    {
        // A control counts as clickable when its object is active with all parents, its group
        // blocks raycasts and input is on; a null group refuses the press.
        return group != null && group.gameObject.activeInHierarchy && group.blocksRaycasts && InputOn();
    }

    // Presses the command's button, runs until the game waits and returns the screen.
    public string Command(string line)
    {
        // Press returns null when it acted; a refusal is returned at once without running frames
        // or reprinting the screen.
        string refused = Press(line);
        return refused ?? (HasQuit ? "Bye." : Settle());
    }

    // Presses the command's button; says why when it can't.
    public string Press(string line)
    {
        // Runs of spaces give no empty words, so "  hold   2 " gives hold and 2; words after the
        // second are ignored.
        string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "Type a command.";
        }
        // The screen as it is now becomes the baseline, so this command's shown lines leave out
        // what the last printout already listed.
        Watch();
        string word = words[0].ToLowerInvariant();
        string argument = words.Length > 1 ? words[1] : null;
        float number;
        // Parsed with invariant rules whatever the culture; a missing or non-numeric argument
        // becomes -1, which the wait and bet checks refuse.
        if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            number = -1;
        }
        // Commands count from 1 and arrays from 0, and the cast truncates: hold 3 gives 2, hold
        // 2.9 gives 1, and no argument gives -2, outside every range check below.
        int index = (int)number - 1;
        PokerDealer poker = PokerDealer.MyInstance;
        BlackjackDealer blackjack = BlackjackDealer.MyInstance;
        GameManager gm = GameManager.MyInstance;
        BonusRoundController bonus = BonusRoundController.MyInstance;
        bool onPoker = poker != null;
        bool onBlackjack = blackjack != null;
        // close takes its argument into the case key, so close payouts has its own case while
        // close alone shuts the More Games window; close with any other argument reaches the
        // default.
        switch (word + (words.Length > 1 && word == "close" ? " " + argument : ""))
        {
            case "deal":
                if (onPoker && CanPress(poker.Deal_Canvas))
                {
                    poker.BeginDeal();
                    return null;
                }
                if (onBlackjack && CanPress(blackjack.Deal_Canvas))
                {
                    blackjack.BeginDeal();
                    return null;
                }
                break;
            case "hold":
                if (onPoker && CanPress(poker.Card_Canvas) && index >= 0 && index < poker.Card_Prefabs.Length)
                {
                    // Each press flips the card's held marker, so a second hold on the same card
                    // clears it.
                    poker.Card_Prefabs[index].ToggleHeld = true;
                    poker.Card_Prefabs[index].GetComponent<ToggleSprite>().Toggle();
                    return null;
                }
                break;
            case "double":
                if (onPoker && CanPress(poker.DoubleUp_Canvas))
                {
                    poker.BeginDoubleUp();
                    return null;
                }
                break;
            case "pick":
                // Only pick 1 and pick 2 pass, one for each double-up choice card.
                if (onPoker && CanPress(poker.DoubleUp_Card_Group) && (index == 0 || index == 1))
                {
                    poker.PickDoubleCard(index);
                    return null;
                }
                break;
            case "bonus":
                // The bonus round has no canvas group, so its group's active state is checked
                // instead; six prizes in the Poker scene allow bonus 1 to bonus 6.
                if (bonus != null && bonus.Bonus_Group.activeInHierarchy && InputOn() && index >= 0 && index < bonus.Prizes.Length)
                {
                    bonus.PickPrize(index);
                    return null;
                }
                break;
            case "payouts":
                if (onPoker && InputOn())
                {
                    poker.ShowPayouts();
                    return null;
                }
                break;
            case "close payouts":
                if (onPoker && poker.Payout_Group.activeInHierarchy && InputOn())
                {
                    poker.HidePayouts();
                    return null;
                }
                break;
            case "hit":
            case "stay":
                if (onBlackjack && CanPress(word == "hit" ? blackjack.Hit_Canvas : blackjack.Stay_Canvas))
                {
                    if (word == "hit")
                    {
                        blackjack.Hit(true);
                    }
                    else
                    {
                        blackjack.Stay(true);
                    }
                    return null;
                }
                break;
            case "bet+":
            case "bet-":
                // The argument is how long the button is held, in seconds, and must be given;
                // since CanPress needs a GameManager, gm is never null past this check.
                if (number >= 0 && CanPress(onPoker ? poker.Bet_Canvas : onBlackjack ? blackjack.Bet_Canvas : null))
                {
                    // Press and release bracket Run, so the game sees the button held for that
                    // many seconds of frames; bet+ 0 releases with no frame between.
                    Action<bool> button = word == "bet+" ? (Action<bool>)gm.IncreaseBet : gm.DecreaseBet;
                    button(true);
                    Run(number);
                    button(false);
                    return null;
                }
                break;
            case "credits":
                if (gm != null && CanPress(gm.MoreCreditsCanvas))
                {
                    gm.EarnCredits();
                    return null;
                }
                break;
            case "login":
                if (gm != null && gm.LoginButton.activeInHierarchy && InputOn())
                {
                    gm.Login();
                    return null;
                }
                break;
            case "more":
                if (Scenes.Window != null && InputOn())
                {
                    Scenes.Window.Show();
                    return null;
                }
                break;
            case "close":
                if (Scenes.Window != null && Scenes.Window.gameObject.activeInHierarchy && InputOn())
                {
                    Scenes.Window.Hide();
                    return null;
                }
                break;
            case "ad":
                // ad 1 is the first active tile; Tile returns null while the window is closed.
                Transform tile = Tile(index);
                if (tile != null && InputOn())
                {
                    Scenes.Ads.ShowAd(tile.FindChild("Title").GetComponent<Text>());
                    return null;
                }
                break;
            case "menu":
                if (Scenes.Menu != null && InputOn())
                {
                    Scenes.Menu.Toggle();
                    return null;
                }
                break;
            case "poker":
            case "blackjack":
                if (Scenes.Tables != null && InputOn())
                {
                    Scenes.Tables.Load(word == "poker" ? "Poker" : "Blackjack");
                    return null;
                }
                break;
            case "wait":
                if (number >= 0)
                {
                    Run(number);
                    return null;
                }
                break;
            case "quit":
                // Command answers Bye. after this and Main stops reading.
                Engine.Quit();
                HasQuit = true;
                return null;
            default:
                return "Unknown command: " + line.Trim();
        }
        // Reached by every known command whose checks failed: recognised, but not pressable now.
        return "Can't press " + line.Trim() + " now.";
    }

    // Tile N of the More Games window, counted from 0.
    static Transform Tile(int index)
    {
        if (Scenes.Window == null || !Scenes.Window.gameObject.activeInHierarchy || index < 0)
        {
            return null;
        }
        // Inactive children are skipped without using up the count, since the decrement only runs
        // for active ones: index 1 passes the first active child, becoming 0, and returns the
        // second.
        foreach (Transform child in Scenes.Ads.Prefab.transform.parent)
        {
            if (child.gameObject.activeSelf && index-- == 0)
            {
                return child;
            }
        }
        return null;
    }

    // The game waits for input when input is on and only the endless score loops run, or
    // while the bonus round waits for a pick.
    static bool Waiting()
    {
        if (!InputOn())
        {
            return false;
        }
        // A bonus round waiting for a pick counts as waiting even while other coroutines run.
        if (BonusRoundController.MyInstance != null && BonusRoundController.MyInstance.IsPlayingBonus)
        {
            return true;
        }
        // Any other coroutine means the game is still busy; with none running, the loop never
        // fails and the game counts as waiting.
        foreach (string name in Engine.RunningCoroutines())
        {
            if (name != "UpdateBanner" && name != "UpdateParse")
            {
                return false;
            }
        }
        return true;
    }

    // Runs until the game waits (two minutes at most), then one frame more for the labels.
    public string Settle()
    {
        // Seconds of simulated time, cut by FrameTime each frame, so a game that never settles
        // returns after about 120 seconds' worth of frames.
        float limit = 120;
        // do-while steps at least one frame, so a press made while the game already waits takes
        // effect before the check.
        do
        {
            Frame();
            limit -= Engine.FrameTime;
        }
        while (!Waiting() && limit > 0);
        Frame();
        return Screen();
    }

    void Run(float seconds)
    {
        // Comparing with half a frame rounds to the nearest whole frame despite float drift: with
        // FrameTime 0.25, 1 second runs 4 frames and 0.3 runs 1.
        for (float left = seconds; left > Engine.FrameTime / 2; left -= Engine.FrameTime)
        {
            Frame();
        }
    }

    void Watch()
    {
        firstSeen = VisibleTexts();
        lastSeen = firstSeen;
    }

    // One frame, noting each text that came up and went again.
    void Frame()
    {
        Engine.Frame();
        Dictionary<Text, string> now = VisibleTexts();
        // Only texts visible last frame and gone now are checked; one still visible is neither
        // reported nor dropped.
        foreach (KeyValuePair<Text, string> seen in lastSeen)
        {
            string value;
            string before;
            if (now.TryGetValue(seen.Key, out value))
            {
                continue;
            }
            // Unchanged since the command began means the last Screen already printed it, so it is
            // forgotten quietly and a later reappearance reports like a new text; a changed or
            // newly appeared one is logged with its last value.
            if (firstSeen.TryGetValue(seen.Key, out before) && before == seen.Value)
            {
                firstSeen.Remove(seen.Key);
            }
            else
            {
                shown.Add("shown: " + seen.Key.name + ": " + seen.Value);
            }
        }
        lastSeen = now;
    }

    static Dictionary<Text, string> VisibleTexts()
    {
        Dictionary<Text, string> texts = new Dictionary<Text, string>();
        foreach (GameObject go in Engine.AllObjects())
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && go.activeInHierarchy && !string.IsNullOrEmpty(text.text))
            {
                // Line breaks become " / " so each label prints on one line.
                texts[text] = text.text.Replace("\n", " / ");
            }
        }
        return texts;
    }

    // Every visible text, card and picture by its object's name, the addresses opened and
    // the texts shown and gone since the last print.
    public string Screen()
    {
        StringBuilder screen = new StringBuilder();
        // Collected once so the text test below follows the same visibility rules as Frame.
        Dictionary<Text, string> texts = VisibleTexts();
        foreach (GameObject go in Engine.AllObjects())
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            Text text = go.GetComponent<Text>();
            Card card = go.GetComponent<Card>();
            RawImage picture = go.GetComponent<RawImage>();
            if (text != null && texts.ContainsKey(text))
            {
                screen.AppendLine(go.name + ": " + texts[text]);
            }
            else if (card != null && card.Background.color.a > 0)
            {
                // A card with a transparent background is skipped. It prints as its back when the
                // background uses the card-back sprite or its Face child is inactive; otherwise
                // MyValue and MySuit index the name tables, so value 12 of suit 3 prints A Spades.
                bool back = card.Background.sprite == GameManager.MyInstance.Card_Back_Background || !card.transform.FindChild("Face").gameObject.activeSelf;
                ToggleSprite held = card.GetComponent<ToggleSprite>();
                ToggleOutline outline = card.GetComponent<ToggleOutline>();
                screen.AppendLine(go.name + ": " + (back ? "back" : Scenes.ValueNames[card.MyValue] + " " + Scenes.SuitNames[card.MySuit])
                    + (held != null && held.IsShowing ? " held" : "") + (outline != null && outline.Outline.enabled ? " outlined" : ""));
            }
            else if (picture != null && picture.enabled && picture.texture != null)
            {
                screen.AppendLine(go.name + ": [" + picture.texture.name + "]");
            }
        }
        // Opened addresses and shown lines are cleared after printing, so each appears in one
        // printout only.
        foreach (string url in Application.OpenedUrls)
        {
            screen.AppendLine("opened: " + url);
        }
        Application.OpenedUrls.Clear();
        foreach (string line in shown)
        {
            screen.AppendLine(line);
        }
        shown.Clear();
        // TrimEnd drops the last line break, so an empty screen prints as an empty string.
        return screen.ToString().TrimEnd();
    }
}
