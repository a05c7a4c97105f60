/*
 * Runs a two-player card battle on a UI canvas. BattleStart builds each player's card grid from
 * the decks placed in the two deck slots. Dragging a grid card spawns a clone through CardBattle,
 * and Update moves that clone toward the mouse, then either leaves it in a CardBattleSlot or
 * destroys it. ChangeTurn passes the turn to player 2 and, on the next call, resolves both chosen
 * cards and applies overflow damage to deck health. Update ends the battle when a health value or
 * a card list runs out, and RestartBattle or SetupAfterHome tear the spawned objects down.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleCanvasScript : MonoBehaviour
{
    // Battle screens/decks and card preparations
    public GameObject DeckSelector, CardSelector, deckBuilderButton, CardPrefab, CardSelectWin, Finish, RestartButton, HomeButton;
    public Transform gridP1, gridP2;
    /// <summary>
    /// Cards spawned into each player's grid. A card leaves its list when it dies in ChangeTurn,
    /// and Update ends the battle once either list is empty.
    /// </summary>
    public List<GameObject> cardsP1, cardsP2;
    public CompareModeScript MainBattleObj;

    // Battle objects Animations
    public Animator BattleStartAnim;

    [Header("PlayersDeck")]
    public GameObject P1Deck;
    public GameObject P2Deck;
    public CardBattleSlot P1CardChooser;
    public CardBattleSlot P2CardChooser;
    public DeckSlot P1Health;
    public DeckSlot P2Health;
    /// <summary>
    /// SpawnedCloneDeck is the clone that follows the mouse. UsedDeck is the grid card it was made
    /// from, which stays hidden until the clone is dropped into a slot or discarded.
    /// </summary>
    [HideInInspector] public GameObject SpawnedCloneDeck, UsedDeck;
    /// <summary>
    /// Points at the active player's scroll view so drag code can disable it while a card is held;
    /// BattleStart and ChangeTurn swap it between p1Scroll and p2Scroll.
    /// </summary>
    [HideInInspector] public ScrollRect scrollrect;
    public ScrollRect p1Scroll, p2Scroll;
    /// <summary>
    /// Gates the end-of-battle check in Update; it is set at the end of BattleStart and cleared
    /// when a winner is found or on restart.
    /// </summary>
    public bool BattleStartStatus = false;

    // After Home Resetting to First Place
    public void SetupAfterHome()
    {
        // DeckSlot's trigger-exit handler only lets go of its CompareDeck when collidestatus is
        // not 1, so the status is cleared to 0 before the deck clone is destroyed.
        if (P1Health.CompareDeck)
        {
            P1Health.CompareDeck.GetComponent<DeckCompareClone>().collidestatus = 0;
            Destroy(P1Health.CompareDeck);
        }

        if (P2Health.CompareDeck)
        {
            P2Health.CompareDeck.GetComponent<DeckCompareClone>().collidestatus = 0;
            Destroy(P2Health.CompareDeck);
        }
    }

    // Restart Button
    public void RestartBattle()
    {
        // Clearing this first stops Update from reading the emptied card lists on the next frame
        // as a win and showing the finish screen.
        BattleStartStatus = false;
        playerTurn = 1;
        P1CardChooser.ReadyButton.SetActive(false);
        P2CardChooser.ReadyButton.SetActive(false);
        if (P1CardChooser.CompareCard)
        {
            Destroy(P1CardChooser.CompareCard);
        }

        if (P2CardChooser.CompareCard)
        {
            Destroy(P2CardChooser.CompareCard);
        }
        RestartButton.SetActive(false);
        HomeButton.SetActive(true);
        // Both decks' health goes back to the starting value held in each slot's health field.
        P1Health.currentHealth = P1Health.health;
        P2Health.currentHealth = P2Health.health;
        P1Health.CompareDeck.GetComponent<DeckCompareClone>().collidestatus = 0;
        P2Health.CompareDeck.GetComponent<DeckCompareClone>().collidestatus = 0;
        Destroy(P1Health.CompareDeck);
        Destroy(P2Health.CompareDeck);


        DeckSelector.SetActive(true);
        CardSelector.SetActive(false);
        // Clearing battle on both compare components of each slotted deck lets the decks be reset
        // out of their slots again; DeckCompareClone.ResetCard only acts while battle is false.
        MainBattleObj.deckS1.GetComponent<DeckSlot>().CompareDeck.GetComponent<DeckCompare>().battle = false;
        MainBattleObj.deckS2.GetComponent<DeckSlot>().CompareDeck.GetComponent<DeckCompare>().battle = false;
        MainBattleObj.deckS1.GetComponent<DeckSlot>().CompareDeck.GetComponent<DeckCompareClone>().battle = false;
        MainBattleObj.deckS2.GetComponent<DeckSlot>().CompareDeck.GetComponent<DeckCompareClone>().battle = false;
        Finish.SetActive(false);

        foreach(GameObject SpawnedCompareDeck in MainBattleObj.spawnedDecks)
        {
            Destroy(SpawnedCompareDeck);
        }

        foreach (GameObject GridCard in cardsP1)
        {
            Destroy(GridCard);
        }

        foreach (GameObject GridCard in cardsP2)
        {
            Destroy(GridCard);
        }

        cardsP1.Clear();
        cardsP2.Clear();
        MainBattleObj.spawnedDecks.Clear();
        // Re-enables the compare-mode script that BattleStart disabled, so deck selection runs
        // again.
        MainBattleObj.enabled = true;
    }

    // Changes Turns
    public int playerTurn = 1;
    /// <summary>
    /// The first call, after player 1 confirms, only hands the deck and scroll view to player 2.
    /// The second call resolves the two slotted cards and returns the turn to player 1.
    /// </summary>
    public void ChangeTurn()
    {
        if (playerTurn == 1)
        {
            playerTurn = 2;
            P1Deck.SetActive(false);
            P2Deck.SetActive(true);
            scrollrect = p2Scroll;
            CardSelectWin.SetActive(false);
        }
        else
        {
            P1CardChooser.ReadyButton.SetActive(false);
            P2CardChooser.ReadyButton.SetActive(false);
            CardSelectWin.SetActive(false);
            int p1Dmg = 0, p2Dmg = 0;

            int.TryParse(P1CardChooser.CompareCard.GetComponent<Card>()._damage, out p1Dmg);
            int.TryParse(P2CardChooser.CompareCard.GetComponent<Card>()._damage, out p2Dmg);

            // _hp و _damage اگر عدد نباشند صفر حساب می‌شوند
            int.TryParse(P1CardChooser.CompareCard.GetComponent<Card>()._hp, out int p1HP);
            int.TryParse(P2CardChooser.CompareCard.GetComponent<Card>()._hp, out int p2HP);
            // Each card's new hp is its hp minus the opposing card's damage. Example: a P1 card
            // with hp 50 and damage 30 against a P2 card with hp 20 and damage 10 gives p1NewHP 40
            // and p2NewHP -10.
            int p1NewHP = p1HP - p2Dmg;
            int p2NewHP = p2HP - p1Dmg;

            // A card at or below zero is removed from its player's list, and both the grid card
            // and the slot clone are destroyed. The break ends the foreach right after Remove
            // changes the list.
            if (p1NewHP <= 0)
            {
                foreach(GameObject card in cardsP1)
                {
                    if (card == P1CardChooser.CompareCard.GetComponent<CardCompareClone>().CompareCard)
                    {
                        cardsP1.Remove(card);
                        break;
                    }
                }
                Destroy(P1CardChooser.CompareCard.GetComponent<CardCompareClone>().CompareCard);
                Destroy(P1CardChooser.CompareCard);
            }
            else
            {
                // The enemy deck takes damage only when this player's card survives, and only by
                // how much its damage exceeds the enemy card's hp. With the numbers above, 30 - 20
                // = 10 comes off P2Health.
                if (p1Dmg - p2HP > 0)
                {
                    P2Health.currentHealth -= Mathf.Abs(p1Dmg - p2HP);
                }
                // The surviving grid card keeps its reduced hp, stored as a string, and is shown
                // again. Only the slot clone is destroyed.
                P1CardChooser.CompareCard.GetComponent<CardCompareClone>().CompareCard.GetComponent<Card>()._hp = p1NewHP.ToString();
                P1CardChooser.CompareCard.GetComponent<CardCompareClone>().CompareCard.SetActive(true);
                Destroy(P1CardChooser.CompareCard);
            }
            // Player 2 is resolved the same way, with the hp and damage values read before either
            // card was destroyed.
            if (p2NewHP <= 0)
            {
                foreach (GameObject card in cardsP2)
                {
                    if (card == P2CardChooser.CompareCard.GetComponent<CardCompareClone>().CompareCard)
                    {
                        cardsP2.Remove(card);
                        break;
                    }
                }
                Destroy(P2CardChooser.CompareCard.GetComponent<CardCompareClone>().CompareCard);
                Destroy(P2CardChooser.CompareCard);
            }
            else
            {
                if (p2Dmg - p1HP > 0)
                {
                    P1Health.currentHealth -= Mathf.Abs(p2Dmg - p1HP);
                }
                    P2CardChooser.CompareCard.GetComponent<CardCompareClone>().CompareCard.GetComponent<Card>()._hp = p2NewHP.ToString();
                P2CardChooser.CompareCard.GetComponent<CardCompareClone>().CompareCard.SetActive(true);
                Destroy(P2CardChooser.CompareCard);
            }

            // Play returns to player 1's deck and scroll view for the next round.
            playerTurn = 1;
            P1Deck.SetActive(true);
            P2Deck.SetActive(false);
            scrollrect = p1Scroll;
        }
    }

    private void Update()
    {
        if(BattleStartStatus == true)
        {
            // The battle ends when either deck's health is at or below zero or either player has
            // no cards left.
            if (P1Health.currentHealth <= 0 || P2Health.currentHealth <= 0 || cardsP1.Count <= 0 || cardsP2.Count <= 0)
            {
                Finish.SetActive(true);
                BattleStartStatus = false;
                // The winner is decided before the lists are cleared. If both sides run out in the
                // same frame, player 1's checks are true, so player 2 is named the winner.
                bool player2Wins = P1Health.currentHealth <= 0 || cardsP1.Count <= 0;
                foreach (GameObject GridCard in cardsP1)
                {
                    Destroy(GridCard);
                }

                foreach (GameObject GridCard in cardsP2)
                {
                    Destroy(GridCard);
                }

                cardsP1.Clear();
                cardsP2.Clear();

                if (player2Wins)
                {
                    Finish.GetComponent<Finish>().PlayerWinText.text = "Player 2 Wins.";
                }
                else
                {
                    Finish.GetComponent<Finish>().PlayerWinText.text = "Player 1 Wins.";
                }
            }
        }

        // Move spawned Card to mouse position
        if (SpawnedCloneDeck)
        {
            // Each frame the clone moves 10 × deltaTime of the way toward the mouse, so it trails
            // the cursor; at 60 fps that is about a sixth of the remaining distance.
            SpawnedCloneDeck.transform.position = Vector3.Slerp(SpawnedCloneDeck.transform.position, Input.mousePosition, 10f * Time.deltaTime);

            // Reset set spawned Card to it's position
            if (Input.GetMouseButtonUp(0))
            {
                // Re-Enable the Scroll View
                scrollrect.enabled = true;
                // If a card slot has taken this clone as its CompareCard, the clone stays where
                // the slot placed it and only the drag reference is dropped. Otherwise the clone
                // is destroyed and the hidden grid card reappears.
                if (P1CardChooser.CompareCard == SpawnedCloneDeck || P2CardChooser.CompareCard == SpawnedCloneDeck)
                {
                    SpawnedCloneDeck = null;
                    return;
                }
                Destroy(SpawnedCloneDeck);
                UsedDeck.SetActive(true);
            }
        }
    }

    // Initialize battle
    public void BattleStart()
    {
        RestartButton.SetActive(true);
        HomeButton.SetActive(false);
        // Disabling the compare-mode script stops its per-frame work during battle. The battle
        // flags keep the slotted decks from being reset out of their slots.
        MainBattleObj.enabled = false;
        MainBattleObj.deckS1.GetComponent<DeckSlot>().CompareDeck.GetComponent<DeckCompare>().battle = true;
        MainBattleObj.deckS2.GetComponent<DeckSlot>().CompareDeck.GetComponent<DeckCompare>().battle = true;
        MainBattleObj.deckS1.GetComponent<DeckSlot>().CompareDeck.GetComponent<DeckCompareClone>().battle = true;
        MainBattleObj.deckS2.GetComponent<DeckSlot>().CompareDeck.GetComponent<DeckCompareClone>().battle = true;
        deckBuilderButton.SetActive(false);
        DeckSelector.SetActive(false);
        CardSelector.SetActive(true);
        BattleStartAnim.Play("VSstop", 0);
        // Grids are filled from the deck names shown on the two slotted decks. BattleStartStatus
        // is set last, after the lists have cards, so the empty-list check in Update does not end
        // the battle at once.
        InitializeCardsDeck(MainBattleObj.deckS1.GetComponent<DeckSlot>().CompareDeck.GetComponent<DeckCompare>()._DeckName.text, cardsP1, gridP1);
        InitializeCardsDeck(MainBattleObj.deckS2.GetComponent<DeckSlot>().CompareDeck.GetComponent<DeckCompare>()._DeckName.text, cardsP2, gridP2);
        P1Deck.SetActive(true);
        P2Deck.SetActive(false);
        scrollrect = p1Scroll;
        BattleStartStatus = true;
    }

    // Initialize each decks and put them to their place
    public void InitializeCardsDeck(string DeckName, List<GameObject> SaveList, Transform parent)
    {
        // Every deck with a matching name is added, so two decks sharing a name would both fill
        // the grid.
        foreach (DecksInfo compareDecks in MainBattleObj.PlayerCompareDeck)
        {
            if (compareDecks.DeckName == DeckName)
            {
                foreach (DeckCardData deckCard in compareDecks.Cards)
                {
                    // Loop through i times to instance based on card count
                    for (int i = 0; i < deckCard._cardCount; i++)
                    {
                        // Each copy reads and decodes the image file again; LoadImage resizes the
                        // 2×2 placeholder texture to the image's size. The copy index is appended
                        // to the id, so id x with count 3 gives x0, x1 and x2.
                        byte[] bytes = System.IO.File.ReadAllBytes(deckCard._TexDir);
                        Texture2D newPhoto = new Texture2D(2, 2);
                        newPhoto.LoadImage(bytes);
                        GameObject newCard = Instantiate(CardPrefab, transform.position, Quaternion.identity);
                        newCard.transform.SetParent(parent);
                        newCard.transform.localScale = new Vector3(1f, 1f, 1f);
                        // Links the card back to this canvas so CardBattle can start drags and
                        // fill the detail window here.
                        newCard.GetComponent<CardBattle>().BattleMainObj = this;
                        newCard.GetComponent<Card>().id = deckCard.id + i.ToString();
                        newCard.GetComponent<Card>().TextDir = deckCard._TexDir;
                        newCard.GetComponent<Card>()._cardName = deckCard._name;
                        newCard.GetComponent<Card>()._hp = deckCard._hp;
                        newCard.GetComponent<Card>()._rarity = deckCard._rarity;
                        newCard.GetComponent<Card>()._type = deckCard._types;
                        newCard.GetComponent<Card>()._damage = deckCard._damage;
                        newCard.GetComponent<Card>()._Image.texture = newPhoto;
                        SaveList.Add(newCard);
                    }
                }
            }
        }
    }
}
