/*
 * Checks the rules the jobs rest on: loaded damage values, reuse of saved cards, image file
 * naming, a card lacking hp and types, deck name checks, tie colours, stable sorting and battle
 * edge cases. Several tests rewrite catalog.json in the Session's data folder before the first
 * Run, so the game loads the altered cards instead.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Session;

// The rules that the jobs rest on.
public class RuleTests
{
    /// <summary>
    /// Single makes the test fail if a name is missing or appears twice in the gallery.
    /// </summary>
    static string[] Damages() => new[] { "Charizard", "Squirtle", "Pikachu", "Gengar", "Ditto" }
        .Select(name => Get<GallerySystem>("GameCanvas").AllCards.Single(card => card.name == name).attacks[0].damage).ToArray();

    [Fact]
    public void Loading_CleansTheFirstAttacksDamageOnTheFirstAndTheCachedStart()
    {
        using var game = new Session();
        game.Run("click DeckBuilder");
        // The same five damages are read after the first start and after a second start that loads
        // the saved cards.
        Assert.Equal(new[] { "100", "20", "0", "40", "0" }, Damages());
        game.Run("click DeckBuilder");
        Assert.Equal(new[] { "100", "20", "0", "40", "0" }, Damages());
    }

    [Fact]
    public void Loading_ALaterStartReusesTheSavedCardsWithoutDownloadingImages()
    {
        using var game = new Session();
        // A run with no commands only loads and saves the cards.
        game.Run();
        // Image URLs now point at a folder that does not exist.
        game.WriteCatalog(new System.Uri(Path.Combine(game.Data, "missing") + "/").AbsoluteUri);
        string output = game.Run("click DeckBuilder", "show Grid");

        // No error appears and textures still load, so images come from the saved files.
        Assert.DoesNotContain("Error", output);
        Assert.Contains("Card(Clone)  texture 245x342", output);
    }

    [Fact]
    public void Loading_SavesEachCardsImageApartWhateverItsName()
    {
        using var game = new Session();
        string catalog = Path.Combine(game.Data, "catalog.json");
        // Squirtle is renamed Charizard, so two cards share a name, and Pikachu gets a name
        // holding a slash.
        File.WriteAllText(catalog, File.ReadAllText(catalog).Replace("\"Squirtle\"", "\"Charizard\"").Replace("\"Pikachu\"", "\"Pikachu/Raichu\""));
        game.Run("click DeckBuilder");

        var images = Get<GallerySystem>("GameCanvas").AllCards.Select(card => card.TextDir).Distinct().ToArray();
        // Twelve distinct image paths, each directly inside PokeTextures, so neither the shared
        // name nor the slash merges or nests a file.
        Assert.Equal(12, images.Length);
        Assert.All(images, image => Assert.True(File.Exists(image) && Path.GetDirectoryName(image) == Path.Combine(game.Data, "PokeTextures")));
    }

    [Fact]
    public void Loading_ATrainerWithoutHpOrTypesIsSortedComparedAndPlayedWithNoHp()
    {
        using var game = new Session();
        string catalog = Path.Combine(game.Data, "catalog.json");
        // Bulbasaur becomes a trainer named Bill with no hp key and an empty types list.
        File.WriteAllText(catalog, File.ReadAllText(catalog).Replace("\"Bulbasaur\", \"hp\": \"40\", \"rarity\": \"Common\", \"types\": [\"Grass\"]", "\"Bill\", \"rarity\": \"Common\", \"types\": []"));
        string output = game.Run("click DeckBuilder", "pick Sort 1", "inspect Grid#1", "pick Sort 2", "inspect Grid#1", SaveDeck("Trainer", 1, 2), SaveDeck("Bill", 1),
            "click Decks", "click DecksGrid#1", "pick Sort 1", "show ShowDeckWin/Grid");
        output += game.Run("click DeckCompare", Choose("DeckCompareCanvas", 1, 1), Choose("DeckCompareCanvas", 2, 2), "show DeckSlot1/Stats");
        output += game.Run("click Battle", Choose("BattleCanvas", 1, 1), Choose("BattleCanvas", 2, 2), "click BattleCanvas/VS", Play(1), Play(2));

        // Both sorts must put Bill first in the gallery.
        Assert.Equal(new[] { "Bill", "Bill" }, Regex.Matches(output, "_cardName: (.*)").Select(m => m.Groups[1].Value));
        Assert.Equal(2, Regex.Matches(output, "Card\\(Clone\\)  texture 245x342").Count);
        // The compare screen still prints an average hp for a deck holding the card without hp.
        Assert.Contains("\"Average Hp:20\"", output);
        // Sorting, comparing and battling with that card must not throw.
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void Loading_AnUnreachableApiLogsTheErrorAndStaysOnTheLoadingScreen()
    {
        using var game = new Session();
        // The catalog URL names a file that does not exist, so the download fails.
        game.CatalogUrl = new System.Uri(Path.Combine(game.Data, "missing")).AbsoluteUri;

        // The error is the first thing printed.
        Assert.StartsWith("Error : ", game.Run());
        // The spinner stays up and the home canvas never appears.
        Assert.NotNull(GameObject.Find("LoadingScreen/Spinner"));
        Assert.Null(GameObject.Find("HomeCanvas"));
    }

    [Fact]
    public void SaveDeck_RefusesAnEmptyNameNoCardsAndANameAlreadyListed()
    {
        using var game = new Session();
        // An empty name, a deck with no cards and a second Fire are refused, so only the first
        // Fire is saved.
        string output = game.Run("click DeckBuilder", SaveDeck("", 1), SaveDeck("Empty"), SaveDeck("Fire", 9), SaveDeck("Fire", 10), "click Decks");

        // Exactly one Added!!! message is printed.
        Assert.Single(output.Split("Added!!!")[1..]);
        var deck = Assert.Single(Get<GalleryView>("GameCanvas").PlayerDecks);
        // The saved deck holds Charmander from the first Fire, not the Squirtle from the refused
        // one.
        Assert.Equal("base1-46", Assert.Single(deck.Cards).id);
    }

    [Fact]
    public void DeckCompare_ColoursEvenStatsAlike()
    {
        using var game = new Session();
        // Both decks hold the same single card, so every stat ties.
        game.Run("click DeckBuilder", SaveDeck("One", 1), SaveDeck("Other", 1));
        string output = game.Run("click DeckCompare", Choose("DeckCompareCanvas", 1, 1), Choose("DeckCompareCanvas", 2, 2), "show DeckCompareCanvas");

        // All six stat labels stay white when the values are equal.
        Assert.Equal(6, Regex.Matches(output, "(TotalCount|AvHP|AvDmg)  \".*\" RGBA\\(1.000, 1.000, 1.000, 1.000\\)").Count);
        Assert.Equal(2, Regex.Matches(output, "\"Average Hp:60\"").Count);
    }

    [Fact]
    public void MyDecks_SortingAgainKeepsCardsOfEqualTypeOrRarityInTheirPlace()
    {
        using var game = new Session();
        // Fire holds Charizard and Charmander; Common holds Charmander and Squirtle.
        game.Run("click DeckBuilder", SaveDeck("Fire", 5, 9), SaveDeck("Common", 9, 10));
        string output = game.Run("click DeckBuilder", "click Decks", "click DecksGrid#1", "pick Sort 2", "inspect ShowDeckWin/Grid#1", "pick Sort 2",
            "inspect ShowDeckWin/Grid#1", "click Decks", "click DecksGrid#2", "inspect ShowDeckWin/Grid#1", "pick Sort 0", "inspect ShowDeckWin/Grid#1");

        // Sorting Fire twice keeps Charizard first, and Common keeps Squirtle first before and
        // after Sort 0, so equal keys keep their order.
        Assert.Equal(new[] { "Charizard", "Charizard", "Squirtle", "Squirtle" }, Regex.Matches(output, "_cardName: (.*)").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void Battle_ADeadAttackerLosesItsExcessAndTheDefenderLosesAPlayerWithNoCards()
    {
        using var game = new Session();
        // Weak is Squirtle alone and Strong is Charizard alone.
        game.Run("click DeckBuilder", SaveDeck("Weak", 10), SaveDeck("Strong", 5));
        string output = game.Run("click Battle", Choose("BattleCanvas", 1, 1), Choose("BattleCanvas", 2, 2), "click BattleCanvas/VS",
            Play(1), Play(2), "show DeckSlot1/Health", "show DeckSlot2/Health", "show Finish");

        // Player 1 drops to 40/100, player 2 stays at 100/100, and player 2 wins since player 1
        // has no cards left.
        Assert.Contains("Health  \"40/100\"", output);
        Assert.Contains("Health  \"100/100\"", output);
        Assert.Contains("WinText  \"Player 2 Wins.\"", output);
    }
}
