using System;
using System.IO;
using System.Linq;
using UnityEngine;

// The stand-in's scene is static: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// A game started as the example starts it, against the replacement catalog written under a temporary persistentDataPath.
public sealed class Session : IDisposable
{
    /// <summary>
    /// Each session gets a fresh directory. Dispose deletes it, so no saved cards or decks reach
    /// the next test.
    /// </summary>
    public readonly string Data = Directory.CreateTempSubdirectory("program-tests").FullName;
    public string CatalogUrl;

    public Session()
    {
        // The game saves cards, images and decks under this path.
        Application.persistentDataPath = Data;
        WriteCatalog(new Uri(Path.Combine(AppContext.BaseDirectory, "cards-api") + "/").AbsoluteUri);
    }

    public void WriteCatalog(string imagesBase)
    {
        string catalog = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "cards-api", "v2", "cards"));
        // The catalog's image links are rebased onto imagesBase, so images load from local files.
        File.WriteAllText(Path.Combine(Data, "catalog.json"), catalog.Replace("http://127.0.0.1:8000/", imagesBase));
        // This always resets CatalogUrl to the written file. A test wanting another URL sets it
        // afterwards.
        CatalogUrl = new Uri(Path.Combine(Data, "catalog.json")).AbsoluteUri;
    }

    // Runs the commands (strings or arrays of them) and returns what the game printed.
    public string Run(params object[] commands)
    {
        var output = new StringWriter();
        var console = Console.Out;
        // Output is restored in finally so that a thrown exception does not leave the console
        // captured.
        Console.SetOut(output);
        try
        {
            // A command that is neither a string nor a string array throws on the cast.
            Scenes.Start(CatalogUrl, new StringReader(string.Join("\n", commands.SelectMany(c => c as string[] ?? new[] { (string)c }))));
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public void Dispose() => Directory.Delete(Data, true);

    /// <summary>
    /// GameObject.Find returns null for a missing path, so this throws instead of returning null.
    /// </summary>
    public static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();

    // The gallery sorted by rarity: Kadabra, Machoke, Gengar, Ditto, Charizard, Blastoise, Venusaur-EX, Snorlax on the
    // first page; Charmander, Squirtle, Pikachu, Bulbasaur on the second.
    public static string[] Drag(int card) => card <= 8
        ? new[] { $"down GameCanvas/Gallery/Grid#{card}", "enter GameCanvas/DraggedCard(Clone) CardsField", "up" }
        : Drag(card - 8).Prepend("click GameCanvas/Gallery/Next").Append("click GameCanvas/Gallery/Back").ToArray();

    /// <summary>
    /// Each call opens a new deck. With no cards it only names and saves it.
    /// </summary>
    public static string[] SaveDeck(string name, params int[] cards) =>
        new[] { "click Decks", "click AddDeck" }.Concat(cards.SelectMany(Drag)).Concat(new[] { "type DeckName " + name, "click Save" }).ToArray();

    // The deck listed N-th dragged into a slot of DeckCompareCanvas or BattleCanvas.
    public static string[] Choose(string canvas, int deck, int slot) =>
        new[] { $"down Decks#{deck}", $"enter {canvas}/DraggedDeck(Clone) {canvas}/DeckSlot{slot}", "up", "frame" };

    // A player's first card dragged to the chooser, then Ready.
    public static string[] Play(int player) =>
        new[] { $"down P{player}Deck/Grid#1", $"enter BattleCanvas/DraggedBattleCard(Clone) P{player}Chooser", "up", $"click P{player}Chooser/Ready" };
}
