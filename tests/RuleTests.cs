using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Session;

// The rules that the jobs rest on.
public class RuleTests
{
    static string[] Damages() => new[] { "Charizard", "Squirtle", "Pikachu", "Gengar", "Ditto" }
        .Select(name => Get<GallerySystem>("GameCanvas").AllCards.Single(card => card.name == name).attacks[0].damage).ToArray();

    [Fact]
    public void Loading_CleansTheFirstAttacksDamageOnTheFirstAndTheCachedStart()
    {
        using var game = new Session();
        game.Run("click DeckBuilder");
        Assert.Equal(new[] { "100", "20", "0", "40", "0" }, Damages());
        game.Run("click DeckBuilder");
        Assert.Equal(new[] { "100", "20", "0", "40", "0" }, Damages());
    }

    [Fact]
    public void Loading_ALaterStartReusesTheSavedCardsWithoutDownloadingImages()
    {
        using var game = new Session();
        game.Run();
        game.WriteCatalog(new System.Uri(Path.Combine(game.Data, "missing") + "/").AbsoluteUri);
        string output = game.Run("click DeckBuilder", "show Grid");

        Assert.DoesNotContain("Error", output);
        Assert.Contains("Card(Clone)  texture 245x342", output);
    }

    [Fact]
    public void Loading_AnUnreachableApiLogsTheErrorAndStaysOnTheLoadingScreen()
    {
        using var game = new Session();
        game.CatalogUrl = new System.Uri(Path.Combine(game.Data, "missing")).AbsoluteUri;

        Assert.StartsWith("Error : ", game.Run());
        Assert.NotNull(GameObject.Find("LoadingScreen/Spinner"));
        Assert.Null(GameObject.Find("HomeCanvas"));
    }

    [Fact]
    public void SaveDeck_RefusesAnEmptyNameNoCardsAndANameAlreadyListed()
    {
        using var game = new Session();
        string output = game.Run("click DeckBuilder", SaveDeck("", 1), SaveDeck("Empty"), SaveDeck("Fire", 9), SaveDeck("Fire", 10), "click Decks");

        Assert.Single(output.Split("Added!!!")[1..]);
        var deck = Assert.Single(Get<GalleryView>("GameCanvas").PlayerDecks);
        Assert.Equal("base1-46", Assert.Single(deck.Cards).id);
    }

    [Fact]
    public void DeckCompare_ColoursEvenStatsAlike()
    {
        using var game = new Session();
        game.Run("click DeckBuilder", SaveDeck("One", 1), SaveDeck("Other", 1));
        string output = game.Run("click DeckCompare", Choose("DeckCompareCanvas", 1, 1), Choose("DeckCompareCanvas", 2, 2), "show DeckCompareCanvas");

        Assert.Equal(6, Regex.Matches(output, "(TotalCount|AvHP|AvDmg)  \".*\" RGBA\\(1.000, 1.000, 1.000, 1.000\\)").Count);
        Assert.Equal(2, Regex.Matches(output, "\"Average Hp:60\"").Count);
    }

    [Fact]
    public void Battle_ADeadAttackerLosesItsExcessAndTheDefenderLosesAPlayerWithNoCards()
    {
        using var game = new Session();
        game.Run("click DeckBuilder", SaveDeck("Weak", 10), SaveDeck("Strong", 4));
        string output = game.Run("click Battle", Choose("BattleCanvas", 1, 1), Choose("BattleCanvas", 2, 2), "click BattleCanvas/VS",
            Play(1), Play(2), "show DeckSlot1/Health", "show DeckSlot2/Health", "show Finish");

        Assert.Contains("Health  \"40/100\"", output);
        Assert.Contains("Health  \"100/100\"", output);
        Assert.Contains("WinText  \"Player 2 Wins.\"", output);
    }
}
