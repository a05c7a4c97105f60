/*
 * Runs each of the game's jobs end to end: every test opens a fresh Session, feeds it a script of
 * typed commands through Run, then checks the printed text or the scene objects left behind. Run
 * returns only what was printed during that call, so a test that runs twice checks each call's
 * output on its own, while decks saved by one run are still listed in the next. Session's Drag,
 * SaveDeck, Choose and Play expand into command lists, and Get reads a component off an object
 * found by path after the run.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Session;

// One test a job, each from the start as the example runs it.
public class JobTests
{
    /// <summary>
    /// The colour text printed after a label, used to tell which side of a comparison a stat was
    /// painted.
    /// </summary>
    const string White = "RGBA(1.000, 1.000, 1.000, 1.000)", Green = "RGBA(0.000, 1.000, 0.000, 1.000)", Red = "RGBA(1.000, 0.000, 0.000, 1.000)";

    /// <summary>
    /// Regex.Escape is needed because searched strings such as Card(Clone) hold parentheses that
    /// would otherwise form a regex group.
    /// </summary>
    static int Count(string output, string text) => Regex.Matches(output, Regex.Escape(text)).Count;

    [Fact]
    public void Loading_ShowsAndSavesEachCardThenHandsTheCardsToTheGallery()
    {
        using var game = new Session();
        // The Grid show prints one line per card on the gallery's current page.
        string output = game.Run("click DeckBuilder", "show GameCanvas/Gallery/Grid");

        var loading = GameObject.FindGameObjectWithTag("Loading").GetComponent<LoadingData>();
        // After loading ends, the tagged loading object still holds Snorlax with 120 hp, 100% and
        // a 245-pixel-wide image.
        Assert.Equal(("Snorlax", 120f, "100%", 245), (loading.CName.text, loading.HP.value, loading.LoadingPercentage.text, loading.Cimage.texture.width));
        // The LoadingScreen object is gone even though the Loading-tagged data object is still
        // found.
        Assert.Null(GameObject.Find("LoadingScreen"));
        // One saved data file for each of the twelve catalog cards.
        Assert.Equal(12, Directory.GetFiles(Path.Combine(game.Data, "CardsData")).Length);
        Assert.True(File.Exists(Path.Combine(game.Data, "PokeTextures", "base1-4.png")));
        Assert.Equal(12, Get<GallerySystem>("GameCanvas").AllCards.Count);
        // Eight card lines for twelve cards: only the first gallery page is shown.
        Assert.Equal(8, Count(output, "Card(Clone)  texture 245x342"));
    }

    [Fact]
    public void Home_SwitchesCanvasesOpensAboutAndExits()
    {
        using var game = new Session();
        // Switching to GameCanvas hides HomeCanvas, so its show prints "no object"; Close removes
        // AboutWindow the same way.
        string output = game.Run("click DeckBuilder", "show GameCanvas/Decks", "show HomeCanvas", "click GameCanvas/Home", "show HomeCanvas/Exit",
            "click DeckCompare", "show DeckCompareCanvas/Home", "click DeckCompareCanvas/Home", "click Battle", "show BattleCanvas/Home",
            "click BattleCanvas/Home", "click About", "show AboutWindow/Note", "click Close", "show AboutWindow", "click Exit", "show");

        // Splitting on the double space keeps only the name column; the last bare show, after
        // Exit, adds no line, so eight shows give seven names.
        Assert.Equal(new[] { "Decks", "no object HomeCanvas", "Exit", "Home", "Home", "Note", "no object AboutWindow" },
            output.Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Select(line => line.Split("  ")[0]));
    }

    [Fact]
    public void Gallery_PagesSortsAndShowsAPressedCard()
    {
        using var game = new Session();
        // Grid#1 and Grid#3 read Kadabra and Gengar; after Next, Grid#1 is Charmander and Back
        // restores Kadabra; both sorts put Squirtle first.
        string output = game.Run("click DeckBuilder", "inspect Grid#1", "inspect Grid#3", "click GameCanvas/Gallery/Next", "show Grid", "inspect Grid#1",
            "click GameCanvas/Gallery/Back", "inspect Grid#1", "pick Sort 1", "inspect Grid#1", "pick Sort 2", "inspect Grid#1", "click Grid#8", "show CardSelectWin");

        // Each inspect prints one _cardName line, so the six names follow the six inspects in
        // order.
        Assert.Equal(new[] { "Kadabra", "Gengar", "Charmander", "Kadabra", "Squirtle", "Squirtle" }, Regex.Matches(output, "_cardName: (.*)").Select(m => m.Groups[1].Value));
        // Only the second page's four cards are listed by show Grid.
        Assert.Equal(4, Count(output, "Card(Clone)  texture"));
        foreach (string shown in new[] { "Name  \"Charmander\"", "\"Hp:50\"", "\"Rarity:Common\"", "\"Type:Fire\"", "\"Damage:10\"" })
            Assert.Contains(shown, output);
    }

    [Fact]
    public void DeckBuilding_AddsCountsDeletesSavesAndCancels()
    {
        using var game = new Session();
        // Drag(9) twice adds Charmander twice and Drag(10) adds Squirtle; deleting row 2 drops
        // Squirtle before saving as Fire, then a Kadabra drag is cancelled.
        string output = game.Run("click DeckBuilder", "click Decks", "click AddDeck", Drag(9), Drag(9), Drag(10), "show AddedCards",
            "click AddedCards#2/Delete", "type DeckName Fire", "click Save",
            "click Decks", "click AddDeck", Drag(1), "click Cancel", "click Decks", "click AddDeck", "show AddedCards");

        // A repeated card shares one row with a count rather than taking two rows.
        Assert.Contains($"Name  \"Charmander\" {White}\n    Count  \"2\"", output);
        Assert.Contains($"Name  \"Squirtle\" {White}\n    Count  \"1\"", output);
        // The output ends on the bare header, so reopening after Cancel shows no card rows.
        Assert.EndsWith("AddedCards\n", output);
        var deck = Assert.Single(Get<GalleryView>("GameCanvas").PlayerDecks);
        // The saved deck keeps Charmander (base1-46) once with _cardCount 2.
        Assert.Equal(("Fire", "base1-46", 2), (deck.DeckName, Assert.Single(deck.Cards).id, deck.Cards[0]._cardCount));
    }

    [Fact]
    public void MyDecks_ListsDecksInPagesAndOpensADeckInPagesSorted()
    {
        using var game = new Session();
        // Seven one-card decks are saved, then All with nine cards; the first command goes in as
        // an array because Prepend needs the element type string[].
        game.Run(Enumerable.Range(1, 7).Select(i => SaveDeck("Deck" + i, i)).Prepend(new[] { "click DeckBuilder" }).Append(SaveDeck("All", 1, 2, 3, 4, 5, 6, 7, 8, 9)).ToArray());

        // Seven decks fill the first list page, so All appears after MyDeck/Next.
        Assert.Equal(7, Count(game.Run("click DeckBuilder", "click Decks", "show DecksGrid"), "Deck(Clone)"));
        string output = game.Run("click DeckBuilder", "click Decks", "click MyDeck/Next", "show DecksGrid", "click DecksGrid#1", "show ShowDeckWin",
            "click ShowDeckWin/Next", "show ShowDeckWin/Grid", "click ShowDeckWin/Back", "pick Sort 1", "inspect ShowDeckWin/Grid#1",
            "click ShowDeckWin/Next", "click Decks", "click MyDeck/Back", "click DecksGrid#1", "inspect ShowDeckWin/Grid#1");

        // All is the first deck on the second list page.
        Assert.Contains("DecksGrid\n  Deck(Clone)  \"All\"", output);
        Assert.Contains("DeckName  \"All\"", output);
        Assert.Contains("\"Cards Count:9\"", output);
        // Nine card lines: the deck window's first page, then the rest after Next.
        Assert.Equal(9, Count(output, "Card(Clone)  texture"));
        Assert.Contains("_cardName: Charmander", output);
        // The last inspect, after MyDeck/Back and opening the first listed deck, reads Kadabra.
        Assert.Equal("Kadabra", Regex.Matches(output, "_cardName: (.*)")[^1].Groups[1].Value);
    }

    [Fact]
    public void MyDecks_OpensADeckHoldingACardTwice()
    {
        using var game = new Session();
        // Fire holds Charmander twice and Squirtle once.
        game.Run("click DeckBuilder", SaveDeck("Fire", 9, 9, 10));
        string output = game.Run("click DeckBuilder", "click Decks", "click DecksGrid#1", "show ShowDeckWin");

        // Opening a deck with a repeated card must not throw.
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("\"Cards Count:3\"", output);
        // Three cards counted but two card lines, since the repeated card is shown once.
        Assert.Equal(2, Count(output, "Card(Clone)  texture 245x342"));
    }

    [Fact]
    public void DeckCompare_ColoursTheSlottedDecksStatsThenTakesOneBackAndLeaves()
    {
        using var game = new Session();
        // Big holds Charizard and Venusaur-EX; Small holds Charmander twice and Squirtle.
        game.Run("click DeckBuilder", SaveDeck("Big", 5, 7), SaveDeck("Small", 9, 9, 10));
        string output = game.Run("click DeckCompare", Choose("DeckCompareCanvas", 1, 1), Choose("DeckCompareCanvas", 2, 2), "show DeckCompareCanvas",
            "click DeckSlot1/SpawnPoint/DraggedDeck(Clone)", "show Decks", "click DeckCompareCanvas/Home");

        // Each stat is green on the better deck and red on the worse: Big loses on count but wins
        // both averages.
        foreach (string stat in new[] { $"\"Cards Count:2\" {Red}", $"\"Average Hp:150\" {Green}", $"\"Average Damage:80\" {Green}",
                                        $"\"Cards Count:3\" {Green}", $"\"Average Hp:45\" {Red}", $"\"Average Damage:15\" {Red}" })
            Assert.Contains(stat, output);
        // Clicking the deck in slot 1 puts it back into the Decks list.
        Assert.Contains("Decks\n  CompareDeck(Clone)  \"Big\"", output);
        var compare = Get<HomeButtons>("HomeCanvas").loading.DeckCompareCanvas.GetComponent<CompareModeScript>();
        // After Home the second slot no longer reports CompareDeck.
        Assert.False(compare.deckS2.CompareDeck);
    }

    [Fact]
    public void Battle_ResolvesDamageShowsTheWinnerRestartsAndGoesHome()
    {
        using var game = new Session();
        game.Run("click DeckBuilder", SaveDeck("Red", 5), SaveDeck("Blue", 9, 9));
        // Red is Charizard alone and Blue is Charmander twice, so each round pits Charizard
        // against one Charmander.
        string output = game.Run("click Battle", Choose("BattleCanvas", 1, 1), Choose("BattleCanvas", 2, 2), "click BattleCanvas/VS",
            Play(1), Play(2), "show DeckSlot2/Health", "inspect P1Deck/Grid#1", "inspect BattleCanvas",
            Play(1), Play(2), "show DeckSlot2/Health", "show Finish", "click Restart", "show DeckSelector", "click BattleCanvas/Home", "show HomeCanvas/Battle");

        Assert.Contains("Health  \"50/100\"", output);
        // The player 1 card is left with 110 hp after the first round.
        Assert.Contains("_hp: 110", output);
        // Player 2 still has one Charmander left after the first round.
        Assert.Contains("cardsP2: [BattleCard(Clone)]\n", output);
        Assert.Contains("Health  \"0/100\"", output);
        // The second round brings player 2 to 0 and player 1 wins.
        Assert.Contains("WinText  \"Player 1 Wins.\"", output);
        // Restart returns the selector with Red back in the Decks list.
        Assert.Contains("Decks\n    CompareDeck(Clone)  \"Red\"", output);
        Assert.Contains("Battle  \"Battle\"", output);

        // Restarting after only player 1 has played must clear the chooser so the next game starts
        // the same way.
        string restarted = game.Run("click Battle", Choose("BattleCanvas", 1, 1), Choose("BattleCanvas", 2, 2), "click BattleCanvas/VS", Play(1), "click Restart",
            Choose("BattleCanvas", 1, 1), Choose("BattleCanvas", 2, 2), "click BattleCanvas/VS", "show P1Chooser", Play(1), Play(2), "show DeckSlot2/Health");
        // The chooser holds only its SpawnPoint, and the first round again leaves player 2 at
        // 50/100.
        Assert.Contains("P1Chooser\n  SpawnPoint\nHealth  \"50/100\"", restarted);
    }

    [Fact]
    public void PressFeedback_DarkensWhilePressedAndFpsIsShown()
    {
        using var game = new Session();
        // A pressed text button and a pressed image button both turn grey until up restores white.
        string output = game.Run("down DeckBuilder", "show DeckBuilder", "up", "show DeckBuilder", "click About", "down Close", "show Close", "up", "show Close");

        const string grey = "RGBA(0.600, 0.600, 0.600, 1.000)";
        Assert.Equal($"DeckBuilder  \"Deck Builder\" {grey}\nDeckBuilder  \"Deck Builder\" {White}\nClose  color {grey}\nClose  color {White}\n", output);
        // The FPS label reads 119 or 120.
        Assert.InRange(int.Parse(Get<UnityEngine.UI.Text>("FPS").text), 119, 120);
    }
}
