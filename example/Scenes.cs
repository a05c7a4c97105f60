// The game's two scenes, built in code as Unity would load them: every object, prefab, pointer event and animation
// event that they hold, and every field that a script reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Mid grey (0.6 on each channel, alpha 1) that MenuButton and IconButton use as ColorDown.
    /// ColorUp is white, so a pressed control darkens and returns to white on release.
    /// </summary>
    static readonly Color Pressed = new Color(0.6f, 0.6f, 0.6f);

    // Scene 0 loads the catalog from catalogUrl (the code's own address without one), then opens scene 1.
    public static void Start(string catalogUrl, TextReader input) => Player.Run(input, () => Loading(catalogUrl), Game);

    /// <summary>
    /// Builds scene 0. It creates a root named Loading that holds LoadingData and a LoadingScreen
    /// child with the card preview widgets, and it creates a separate FPS root.
    /// </summary>
    static void Loading(string catalogUrl)
    {
        var loading = Obj("Loading", null);
        // Tagged so that FindGameObjectWithTag("Loading") finds this object, which it does only
        // while the object is active in the hierarchy.
        loading.tag = "Loading";
        var data = loading.AddComponent<LoadingData>();
        // With a null URL, CardsApiUrl keeps the value LoadingData already gave it.
        if (catalogUrl != null) data.CardsApiUrl = catalogUrl;
        var screen = Obj("LoadingScreen", loading);
        // ToDisable is a non-public instance field, so it is set through reflection. If
        // LoadingData had no field of that name, GetField would give null and SetValue would throw
        // a NullReferenceException. The array holds only the LoadingScreen object.
        typeof(LoadingData).GetField("ToDisable", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(data, new[] { screen });
        data.Cimage = Obj("CardImage", screen).AddComponent<RawImage>();
        data.CName = Label("CardName", screen, "");
        data.HP = Obj("HP", screen).AddComponent<Slider>();
        data.Loading = Obj("Spinner", screen);
        data.LoadingPercentage = Label("Percentage", screen, "0%");
        var fps = Obj("FPS", null);
        // FpsSet writes to a Text on its own FPS object, a root outside the Loading hierarchy.
        fps.AddComponent<FpsSet>().FpsText = fps.AddComponent<Text>();
    }

    /// <summary>
    /// Builds scene 1. Only HomeCanvas starts active; the three other canvases and LoadingCanvas
    /// start inactive. Scripts on them start only once their object is active in the hierarchy.
    /// </summary>
    static void Game()
    {
        var home = Obj("HomeCanvas", null);
        var game = Obj("GameCanvas", null, false);
        var compareCanvas = Obj("DeckCompareCanvas", null, false);
        var battleCanvas = Obj("BattleCanvas", null, false);

        var loadingCanvas = Obj("LoadingCanvas", null, false);
        // The transition scripts sit on LoadingCanvas. LoadingCanvasAnimScript is handed all four
        // canvases, LoadingsScript is handed LoadingCanvas itself, and both share the Animator
        // added below.
        var anim = loadingCanvas.AddComponent<LoadingCanvasAnimScript>();
        (anim.HomeCanvas, anim.GameCanvas, anim.DeckCompareCanvas, anim.BattleCanvas) = (home, game, compareCanvas, battleCanvas);
        var loadings = loadingCanvas.AddComponent<LoadingsScript>();
        loadings.LoadingCanvas = loadingCanvas;
        var loadingAnimator = loadingCanvas.AddComponent<Animator>();
        // When this Animator plays the state LoadingNow, ReadyGame is sent at the end of that
        // frame to each component of LoadingCanvas that has such a method.
        loadingAnimator.Events["LoadingNow"] = "ReadyGame";

        // Home
        var buttons = home.AddComponent<HomeButtons>();
        // HomeButtons reaches the transition through the LoadingCanvasAnimScript.
        buttons.loading = anim;
        // Listeners are added in argument order: the HomeButtons handler first, then
        // LoadingStartAnim, then LoadingGameAnim. The same three-step pattern serves all three
        // modes.
        MenuButton("DeckBuilder", home, "Deck Builder", buttons.DeckBuilderBut, loadings.LoadingStartAnim, loadings.LoadingGameAnim);
        MenuButton("DeckCompare", home, "Deck Compare", buttons.DeckCompareButton, loadings.LoadingStartAnim, loadings.LoadingGameAnim);
        MenuButton("Battle", home, "Battle", buttons.BattleButton, loadings.LoadingStartAnim, loadings.LoadingGameAnim);
        // About and Exit call only their HomeButtons handler and skip the loading transition.
        MenuButton("About", home, "About", buttons.AboutClicked);
        MenuButton("Exit", home, "Exit", buttons.ExitGame);
        buttons.AboutNote = Obj("AboutWindow", home, false);
        // Playing the AboutExit state sends ExitAbout at the end of that frame to the About
        // window's components, such as AboutButton.
        buttons.AboutNote.AddComponent<Animator>().Events["AboutExit"] = "ExitAbout";
        buttons.AboutNote.AddComponent<AboutButton>();
        Label("Note", buttons.AboutNote, "Pokémon TCG deck builder, deck compare and battle.");
        IconButton("Close", buttons.AboutNote, buttons.AboutExitBut);

        // Deck builder
        var system = game.AddComponent<GallerySystem>();
        var view = game.AddComponent<GalleryView>();
        // Disabled, so the frame loop calls neither Start nor Update on GalleryView until
        // something sets enabled back to true.
        view.enabled = false;
        game.AddComponent<SetupCardsScript>().MainDeckObj = game;
        view.LoadingAnim = loadingAnimator;
        // Both lists already hold eight null entries, so their Count is 8 rather than 0 when
        // GalleryView first reads them.
        view.SpawnedCards = new List<GameObject>(new GameObject[8]);
        view.SpawnedCardsDeck = new List<GameObject>(new GameObject[8]);
        view.Gallery = Obj("Gallery", game);
        view.GridObject = Obj("Grid", view.Gallery);
        IconButton("Back", view.Gallery, view.BackPage);
        IconButton("Next", view.Gallery, view.NextPage);
        view.sortDrop = Obj("Sort", game).AddComponent<TMP_Dropdown>();
        // A pick command sets the dropdown's value and then raises onValueChanged, which calls
        // SortBy.
        view.sortDrop.onValueChanged.AddListener(view.SortBy);
        MenuButton("Gallery", game, "Gallery", view.GalleryButton);
        MenuButton("Decks", game, "Decks", view.DeckButton);
        // Leaving the deck builder ends with view.ToMenu after HomeButton and LoadingStartAnim, in
        // place of LoadingGameAnim.
        MenuButton("Home", game, "Home", buttons.HomeButton, loadings.LoadingStartAnim, view.ToMenu);

        view.MyDeck = Obj("MyDeck", game, false);
        view.DecksGrid = Obj("DecksGrid", view.MyDeck);
        // AddDeckObj is the "+" button's own GameObject, not a separate holder.
        view.AddDeckObj = MenuButton("AddDeck", view.MyDeck, "+", view.AddDeck);
        IconButton("Back", view.MyDeck, view.BackPageDeck);
        IconButton("Next", view.MyDeck, view.NextPageDeck);

        view.AddDeckWindow = Obj("AddDeckWindow", game, false);
        view.CardsFieldObject = Obj("CardsField", view.AddDeckWindow);
        view.CardsFieldObject.AddComponent<CardsField>();
        // The Collider2D lets the enter and exit commands pass this object's collider to the other
        // object's OnTriggerEnter2D and OnTriggerExit2D. Without it, they would pass null.
        view.CardsFieldObject.AddComponent<Collider2D>();
        view.AddedCardGrid = Obj("AddedCards", view.AddDeckWindow);
        view.DeckNameInput = Obj("DeckName", view.AddDeckWindow).AddComponent<TMP_InputField>();
        MenuButton("Save", view.AddDeckWindow, "Save", view.SaveDeck);
        MenuButton("Cancel", view.AddDeckWindow, "Cancel", view.CancelDeck);
        // GalleryView keeps the label's GameObject, not the text component.
        view.DragTextObj = Label("DragText", view.AddDeckWindow, "Drag cards here").gameObject;
        // The deck builder and the battle canvas each get their own card detail window from
        // CardWindow.
        view.CardSelectWin = CardWindow(game);

        view.ShowDeckWin = Obj("ShowDeckWin", game, false);
        var shown = view.ShowDeckWin.AddComponent<ShowDeckManager>();
        shown._DeckName = Label("DeckName", view.ShowDeckWin, "");
        shown._CardsCountText = Label("CardsCount", view.ShowDeckWin, "");
        view.GridDeckObject = Obj("Grid", view.ShowDeckWin);
        IconButton("Back", view.ShowDeckWin, view.BackMyDeckPage);
        IconButton("Next", view.ShowDeckWin, view.NextMyDeckPage);

        var card = CardPrefab("Card", "Untagged");
        // Pressing a gallery card calls CloneSelf on its Card. The card itself is untagged and so
        // has no collider.
        Press(card.gameObject, card.CloneSelf);
        // The dragged copy's prefab is tagged Card and therefore carries a Collider2D, which
        // CardsField can meet through enter and exit.
        card.CloneCard = CardPrefab("DraggedCard", "Card").gameObject;
        // view.Card is the untagged prefab, which Prefab keeps outside the scene.
        view.Card = card.gameObject;

        view.AddedCardPrefab = Prefab("AddedCard", "Untagged");
        var added = view.AddedCardPrefab.AddComponent<AddedCard>();
        added._pokeName = Label("Name", view.AddedCardPrefab, "");
        added._count = Label("Count", view.AddedCardPrefab, "");
        // Delete is wired to this prefab's own AddedCard.
        IconButton("Delete", view.AddedCardPrefab, added.DeleteAddedCard);

        view.DeckSpawnObj = Prefab("Deck", "Untagged");
        var deck = view.DeckSpawnObj.AddComponent<Deck>();
        deck._nameText = view.DeckSpawnObj.AddComponent<TextMeshProUGUI>();
        // The Deck prefab's name text and Button sit on the same object as Deck, and a click calls
        // DeckSelected.
        view.DeckSpawnObj.AddComponent<Button>().onClick.AddListener(deck.DeckSelected);

        // Deck compare
        var listDeck = Prefab("CompareDeck", "Untagged");
        var listed = listDeck.AddComponent<DeckCompare>();
        listed._DeckName = listDeck.AddComponent<TextMeshProUGUI>();
        // Pressing a listed deck calls DeckCompareDown. The untagged list prefab has no collider.
        Press(listDeck, listed.DeckCompareDown);
        // The dragged copy is tagged CompareDeck. It gets its own DeckCompare with a name text and
        // a Collider2D so that deck slots can meet it.
        listed.DeckCompareClonePrefab = Prefab("DraggedDeck", "CompareDeck");
        listed.DeckCompareClonePrefab.AddComponent<DeckCompare>()._DeckName = listed.DeckCompareClonePrefab.AddComponent<TextMeshProUGUI>();
        listed.DeckCompareClonePrefab.AddComponent<Collider2D>();
        // Pressing the dragged copy calls ResetCard on its DeckCompareClone.
        Press(listed.DeckCompareClonePrefab, listed.DeckCompareClonePrefab.AddComponent<DeckCompareClone>().ResetCard);

        // In compare mode the deck list hangs straight off the canvas, while the battle passes a
        // DeckSelector child instead. Both screens share the listDeck prefab and the one
        // GallerySystem.
        var compare = CompareScreen(compareCanvas, compareCanvas, listDeck, system);
        // LeaveCompareMode runs first, then HomeButton and the two loading animations.
        MenuButton("Home", compareCanvas, "Home", compare.LeaveCompareMode, buttons.HomeButton, loadings.LoadingStartAnim, loadings.LoadingGameAnim);

        // Battle
        var selector = Obj("DeckSelector", battleCanvas);
        var battleCompare = CompareScreen(battleCanvas, selector, listDeck, system);
        // The battle reuses CompareModeScript for choosing decks, with BattleCanvas set to true.
        battleCompare.BattleCanvas = true;
        var battle = battleCanvas.AddComponent<BattleCanvasScript>();
        battle.MainBattleObj = battleCompare;
        battle.DeckSelector = selector;
        (battle.P1Health, battle.P2Health) = (battleCompare.deckS1, battleCompare.deckS2);
        // The two health holders are the DeckSlots that CompareScreen made, so each slot also gets
        // a Health label.
        battle.P1Health.HealthText = Label("Health", battle.P1Health.gameObject, "");
        battle.P2Health.HealthText = Label("Health", battle.P2Health.gameObject, "");
        // CompareScreen leaves the VS object inactive, and the click command refuses inactive
        // objects until VS is activated. Once clicked, it calls BattleStart.
        battle.BattleStartAnim = battleCompare.AnimatedVs.GetComponent<Animator>();
        battleCompare.AnimatedVs.AddComponent<Button>().onClick.AddListener(battle.BattleStart);
        // CardSelector starts inactive and holds both players' scrollable grids and card choosers.
        battle.CardSelector = Obj("CardSelector", battleCanvas, false);
        battle.P1Deck = Obj("P1Deck", battle.CardSelector);
        battle.p1Scroll = battle.P1Deck.AddComponent<ScrollRect>();
        battle.gridP1 = Obj("Grid", battle.P1Deck).transform;
        battle.P2Deck = Obj("P2Deck", battle.CardSelector);
        battle.p2Scroll = battle.P2Deck.AddComponent<ScrollRect>();
        battle.gridP2 = Obj("Grid", battle.P2Deck).transform;
        // Chooser builds each slot under battle.CardSelector, so this call must come after
        // CardSelector is created.
        battle.P1CardChooser = Chooser("P1Chooser", battle);
        battle.P2CardChooser = Chooser("P2Chooser", battle);
        battle.CardSelectWin = CardWindow(battleCanvas);
        battle.Finish = Obj("Finish", battleCanvas, false);
        battle.Finish.AddComponent<Finish>().PlayerWinText = Label("WinText", battle.Finish, "");
        battle.RestartButton = MenuButton("Restart", battleCanvas, "Restart", battle.RestartBattle, buttons.BattleButton, loadings.LoadingStartAnim, loadings.LoadingGameAnim);
        // Restart starts hidden. When shown, a click runs RestartBattle and then the same three
        // calls as the home Battle button.
        battle.RestartButton.SetActive(false);
        // Only Home adds a BattleCanvasScript handler (SetupAfterHome). Deck Builder uses the home
        // screen's three calls unchanged.
        battle.HomeButton = MenuButton("Home", battleCanvas, "Home", battle.SetupAfterHome, buttons.HomeButton, loadings.LoadingStartAnim, loadings.LoadingGameAnim);
        battle.deckBuilderButton = MenuButton("DeckBuilder", battleCanvas, "Deck Builder", buttons.DeckBuilderBut, loadings.LoadingStartAnim, loadings.LoadingGameAnim);

        var battleCard = CardPrefab("BattleCard", "Untagged");
        // A battle card is a Card prefab with CardBattle added, and pressing it calls
        // DeckCompareDown.
        var cardBattle = battleCard.gameObject.AddComponent<CardBattle>();
        Press(battleCard.gameObject, cardBattle.DeckCompareDown);
        // Its dragged copy is tagged CompareCard, so CardPrefab gives it a Collider2D. It also
        // gets its own CardBattle and a CardCompareClone whose ResetCard runs on pointer down.
        cardBattle.CardCompareClonePrefab = CardPrefab("DraggedBattleCard", "CompareCard").gameObject;
        cardBattle.CardCompareClonePrefab.AddComponent<CardBattle>();
        Press(cardBattle.CardCompareClonePrefab, cardBattle.CardCompareClonePrefab.AddComponent<CardCompareClone>().ResetCard);
        battle.CardPrefab = battleCard.gameObject;
    }

    /// <summary>
    /// Adds CompareModeScript to canvas along with two DeckSlots, an inactive VS object with an
    /// Animator, and the result colours: green for Win, red for Lost, white for nothing. The
    /// scrollable Decks list goes under listParent, which is either the canvas itself or a child of
    /// it.
    /// </summary>
    static CompareModeScript CompareScreen(GameObject canvas, GameObject listParent, GameObject deckPrefab, GallerySystem system)
    {
        var compare = canvas.AddComponent<CompareModeScript>();
        compare.MainDeckObj = system;
        compare.DeckComparePrefab = deckPrefab;
        var decks = Obj("Decks", listParent);
        compare.scrollrect = decks.AddComponent<ScrollRect>();
        compare.GridCompareDeck = decks.transform;
        compare.deckS1 = Slot("DeckSlot1", canvas, compare);
        compare.deckS2 = Slot("DeckSlot2", canvas, compare);
        compare.AnimatedVs = Obj("VS", canvas, false);
        compare.AnimatedVs.AddComponent<Animator>();
        (compare.Win, compare.Lost, compare.nothing) = (new Color(0, 1, 0), new Color(1, 0, 0), Color.white);
        return compare;
    }

    /// <summary>
    /// A deck drop slot. Its Collider2D lets enter and exit reach it, SpawnPoint is a child
    /// transform, and the Stats child with its three labels starts hidden.
    /// </summary>
    static DeckSlot Slot(string name, GameObject canvas, CompareModeScript compare)
    {
        var slot = Obj(name, canvas).AddComponent<DeckSlot>();
        slot.gameObject.AddComponent<Collider2D>();
        slot.CompareMainScript = compare;
        slot.SpawnPoint = Obj("SpawnPoint", slot.gameObject).transform;
        slot.Stats = Obj("Stats", slot.gameObject, false);
        slot.TotalCount = Label("TotalCount", slot.Stats, "");
        slot.AvHP = Label("AvHP", slot.Stats, "");
        slot.AvDmg = Label("AvDmg", slot.Stats, "");
        return slot;
    }

    /// <summary>
    /// A card drop slot under battle.CardSelector. Its Ready button starts hidden and calls
    /// ChangeTurn.
    /// </summary>
    static CardBattleSlot Chooser(string name, BattleCanvasScript battle)
    {
        var slot = Obj(name, battle.CardSelector).AddComponent<CardBattleSlot>();
        slot.gameObject.AddComponent<Collider2D>();
        slot.SpawnPoint = Obj("SpawnPoint", slot.gameObject).transform;
        slot.ReadyButton = MenuButton("Ready", slot.gameObject, "Ready", battle.ChangeTurn);
        slot.ReadyButton.SetActive(false);
        return slot;
    }

    /// <summary>
    /// An inactive card detail window. _images holds the Image RawImage first and the Art RawImage
    /// second.
    /// </summary>
    static GameObject CardWindow(GameObject parent)
    {
        var window = Obj("CardSelectWin", parent, false);
        var details = window.AddComponent<CardSelectWin>();
        details._images = new[] { Obj("Image", window).AddComponent<RawImage>(), Obj("Art", window).AddComponent<RawImage>() };
        details._pokeName = Label("Name", window, "");
        details._hp = Label("HP", window, "");
        details._rarity = Label("Rarity", window, "");
        details._type = Label("Type", window, "");
        details._Damage = Label("Damage", window, "");
        return window;
    }

    // A card prefab: its image, and the collider that a dragged copy (tagged) overlaps with.
    static Card CardPrefab(string name, string tag)
    {
        // Prefab takes the object out of the scene before the Card is added.
        var card = Prefab(name, tag).AddComponent<Card>();
        card._Image = card.gameObject.AddComponent<RawImage>();
        // Only prefabs tagged other than Untagged get a Collider2D, so only the dragged copies can
        // be handed over as a collider by enter and exit.
        if (tag != "Untagged") card.gameObject.AddComponent<Collider2D>();
        return card;
    }

    /// <summary>
    /// The GameObject constructor puts the new root into the scene, and Player.Prefab takes it out
    /// again. Frames and Find then skip it, while Instantiate can still copy it, tag included.
    /// </summary>
    static GameObject Prefab(string name, string tag)
    {
        var prefab = Obj(name, null);
        prefab.tag = tag;
        Player.Prefab(prefab);
        return prefab;
    }

    static GameObject Obj(string name, GameObject parent, bool active = true)
    {
        var g = new GameObject(name);
        // The active argument sets only this object's own flag. A child built active under an
        // inactive parent stays inactive in the hierarchy until the parent is activated, and so do
        // its scripts.
        if (parent != null) g.transform.SetParent(parent.transform);
        g.SetActive(active);
        return g;
    }

    static TextMeshProUGUI Label(string name, GameObject parent, string text)
    {
        var label = Obj(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Here Button names this method, but AddComponent&lt;Button&gt; takes the UI type. Listeners
    /// are added in the order of calls, and an empty array leaves the button with none.
    /// </summary>
    static GameObject Button(string name, GameObject parent, Action[] calls)
    {
        var button = Obj(name, parent);
        var onClick = button.AddComponent<Button>().onClick;
        foreach (var call in calls) onClick.AddListener(call);
        return button;
    }

    static void Press(GameObject g, Action down, Action up = null)
    {
        // An existing EventTrigger is reused, so listeners from several Press calls end up on one
        // trigger.
        var trigger = g.GetComponent<EventTrigger>() ?? g.AddComponent<EventTrigger>();
        trigger.pointerDown.AddListener(down);
        if (up != null) trigger.pointerUp.AddListener(up);
    }

    // A text button whose label darkens while it is pressed.
    static GameObject MenuButton(string name, GameObject parent, string text, params Action[] calls)
    {
        var button = Button(name, parent, calls);
        var feedback = button.AddComponent<MenuButtons>();
        // The label is on the button object itself, not on a child.
        feedback.TextComponnent = button.AddComponent<TextMeshProUGUI>();
        feedback.TextComponnent.text = text;
        (feedback.ColorUp, feedback.ColorDown) = (Color.white, Pressed);
        // The click command raises pointer down and pointer up before onClick, so FingerDown and
        // FingerUp both run ahead of the button's handlers.
        Press(button, feedback.FingerDown, feedback.FingerUp);
        return button;
    }

    // An icon button whose image darkens while it is pressed.
    static GameObject IconButton(string name, GameObject parent, params Action[] calls)
    {
        var button = Button(name, parent, calls);
        var feedback = button.AddComponent<UiIconButtons>();
        // The image that darkens is on the button object itself.
        feedback.ImageComponnent = button.AddComponent<Image>();
        (feedback.ColorUp, feedback.ColorDown) = (Color.white, Pressed);
        Press(button, feedback.FingerDown, feedback.FingerUp);
        return button;
    }
}
