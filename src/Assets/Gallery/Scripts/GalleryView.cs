/*
 * Runs the card gallery and deck-building screens. It pages through the card list taken from
 * GallerySystem, spawning up to ShowMax card objects per page, and lets the player drop dragged
 * cards into a temporary deck (TempCardData). SaveDeck writes that deck to disk with
 * BinaryFormatter as a numbered file, alongside a deck.count counter. LoadDecks reads those files
 * back into PlayerDecks, and InitializeDeck lays out one page of deck tiles. Choosing a deck by
 * name and calling InitializeShowDeck shows its cards in a second paged grid, while the panel
 * buttons switch panels and the sort dropdown picks one of three comparers.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;

public class GalleryView : MonoBehaviour {
    public GameObject GridObject;
    public GameObject GridDeckObject;
    public GameObject Card;
    public GameObject MyDeck;
    public GameObject Gallery;
    public GameObject AddDeckWindow;
    public GameObject SpawnedCloneCard;
    public GameObject CardsFieldObject;
    public GameObject DecksGrid;
    public GameObject DeckSpawnObj;
    public GameObject AddDeckObj;
    public GameObject AddedCardPrefab;
    public GameObject AddedCardGrid;
    public GameObject DragTextObj;
    public GameObject CardSelectWin;
    public GameObject ShowDeckWin; 
    public TMP_InputField DeckNameInput;
    public Animator LoadingAnim;

    /// <summary>
    /// SpawnedCards and SpawnedCardsDeck are used as fixed slot arrays indexed 0 to ShowMax-1, so
    /// they must already hold at least ShowMax entries before any page is drawn. SpawnedDecks and
    /// SpawnedAddedCards instead grow and shrink through Add, Remove and Clear.
    /// </summary>
    public List<GameObject> SpawnedCards;
    public List<GameObject> SpawnedCardsDeck;
    public List<GameObject> SpawnedDecks;
    public List<GameObject> SpawnedAddedCards;

    /// <summary>
    /// Cards per page: page p covers indices (p-1)*ShowMax up to p*ShowMax-1, so with 8 page 2
    /// holds indices 8 to 15. Deck-tile paging mixes this value with a literal 8.
    /// </summary>
    public int ShowMax = 8;
    /// <summary>
    /// Applied as the local scale of every spawned card and deck tile after it is parented to its
    /// grid.
    /// </summary>
    float ResizeValue = 1f;
    [HideInInspector]
    public string DeckNameSelected;
    [HideInInspector]
    public DecksInfo SelectedDeck;

    List<CardInfo> AllCardsView;
    public List<DecksInfo> PlayerDecks;
    public TMP_Dropdown sortDrop;

    public int CurrentPage = 1;
    /// <summary>
    /// Set to CardsCount / ShowMax with integer division; page navigation allows pages up to
    /// fullPages + 1.
    /// </summary>
    public int fullPages = 0;

    public int DeckCurrentPage = 1;
    public int DeckFullPages = 0;

    public int CurrentShowDeckPage = 1;
    public int fullShowDecsPages = 0;

    /// <summary>
    /// True only from AddDeck until the deck is saved, cancelled or another panel is opened. While
    /// it is false, a dragged clone is destroyed as soon as Update sees it.
    /// </summary>
    public bool DeckBuild;
    private int CardsCount;
    private int DeckCount;
    [SerializeField]
    private List<DeckCardData> TempCardData;
    /// <summary>
    /// AllCardsView refers to the GallerySystem list itself, so the sort reorders that list too.
    /// Example: with 20 cards and ShowMax 8, fullPages is 2, giving pages 1 to 3, and the last page
    /// shows 4 cards.
    /// </summary>
    void Start() {
        AllCardsView = GetComponent<GallerySystem>().AllCards;
        CardsCount = AllCardsView.Count;
        fullPages = CardsCount / ShowMax;
        AllCardsView.Sort(SortRarity);
        InitializeGallery();
    }
    void Update() {
        // The "drag here" hint is visible only while the temporary deck is empty.
        if(TempCardData.Count > 0)
        {
            DragTextObj.SetActive(false);
        }
        else
        {
            DragTextObj.SetActive(true);
        }
        // While building, the dragged clone eases toward the mouse each frame and is resolved on
        // left-button release.
        if (SpawnedCloneCard) {
            if (DeckBuild) {
                SpawnedCloneCard.transform.position = Vector3.Slerp(SpawnedCloneCard.transform.position, Input.mousePosition, 10 * Time.deltaTime);
                if (Input.GetMouseButtonUp(0)) {
                    // CardToAdd on the CardsField is the drop target; if it is unset, the clone is
                    // simply discarded below.
                    if (CardsFieldObject.GetComponent<CardsField>().CardToAdd) {
                        bool HasAlready = false;
                        Card CurrentCard = CardsFieldObject.GetComponent<CardsField>().CardToAdd.GetComponent<Card>();
                        string cardID = CurrentCard.id;
                        // A card already in the deck only gains a copy in both the data entry and
                        // its matching row. Both loops stop at the first match, and entries are
                        // added only when no match exists, so each id appears at most once.
                        foreach (DeckCardData ddata in TempCardData) {
                            if (ddata.id == cardID) {
                                HasAlready = true;
                                ddata._cardCount += 1;
                                foreach (GameObject SpCard in SpawnedAddedCards) {
                                    if (SpCard.GetComponent<AddedCard>()._pokeId == cardID) {
                                        SpCard.GetComponent<AddedCard>()._countPoke += 1;
                                        SpCard.GetComponent<AddedCard>().RefreshCount();
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                        // A new id gets a data entry with count 1 and a row object under
                        // AddedCardGrid, which is given a reference back to this view.
                        if (!HasAlready) {
                            string name = CurrentCard._cardName;
                            string rarity = CurrentCard._rarity;
                            string TexDir = CurrentCard.TextDir;
                            string hp = CurrentCard._hp;
                            string dmg = CurrentCard._damage;
                            List<string> types = CurrentCard._type;
                            TempCardData.Add(new DeckCardData(cardID, 1, name, TexDir, rarity, types, hp, dmg));
                            GameObject Spawned = Instantiate(AddedCardPrefab, AddedCardGrid.transform.position, Quaternion.identity);
                            Spawned.transform.SetParent(AddedCardGrid.transform);
                            Spawned.transform.localScale = new Vector3(1f, 1f, 1f);
                            Spawned.GetComponent<AddedCard>()._pokeId = cardID;
                            Spawned.GetComponent<AddedCard>()._pokeName.text = name;
                            Spawned.GetComponent<AddedCard>()._countPoke = 1;
                            Spawned.GetComponent<AddedCard>().MainDeckView = this;
                            Spawned.GetComponent<AddedCard>().enabled = true;
                            SpawnedAddedCards.Add(Spawned);
                        }
                    }
                    // The clone is destroyed on release whether or not a card was added.
                    Destroy(SpawnedCloneCard);
                    return;
                }
            }
            else {
                // Outside deck building, a clone is removed in the first frame it is seen.
                Destroy(SpawnedCloneCard);
            }
        }
    }
    /// <summary>
    /// Draws the page CurrentPage of AllCardsView. The first branch handles a full page and the
    /// second handles a partial last page. Callers destroy the previous page first, because the
    /// slots in SpawnedCards are overwritten rather than released.
    /// </summary>
    public void InitializeGallery() {
        if ((CurrentPage - 1) * ShowMax + ShowMax <= CardsCount) {
            for (int i = (CurrentPage - 1) * ShowMax; i < (CurrentPage - 1) * ShowMax + ShowMax; i++) {
                GameObject SpawnedCard = Instantiate(Card, GridObject.transform.position, Quaternion.identity);
                // The image file is read from the card's stored path, so a missing file throws
                // here. LoadImage replaces the 2x2 placeholder texture with the decoded image at
                // its real size.
                byte[] bytes = File.ReadAllBytes(AllCardsView[i].TextDir);
                var texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
                SpawnedCard.GetComponent<Card>()._Image.texture = texture;
                SpawnedCard.GetComponent<Card>().id = AllCardsView[i].id;
                SpawnedCard.GetComponent<Card>()._cardName = AllCardsView[i].name;
                SpawnedCard.GetComponent<Card>()._hp = AllCardsView[i].hp;
                SpawnedCard.GetComponent<Card>()._type = AllCardsView[i].types;
                SpawnedCard.GetComponent<Card>()._rarity = AllCardsView[i].rarity;
                // Only the first attack's damage is copied, so a card with an empty attacks list
                // throws here.
                SpawnedCard.GetComponent<Card>()._damage = AllCardsView[i].attacks[0].damage;
                SpawnedCard.GetComponent<Card>().TextDir = AllCardsView[i].TextDir;
                SpawnedCard.GetComponent<Card>().DeckGalleryViewObj = this.gameObject;
                SpawnedCard.transform.SetParent(GridObject.transform);
                SpawnedCard.transform.localScale = new Vector3(ResizeValue, ResizeValue, ResizeValue);
                // The slot index is relative to the page: on page 2 with ShowMax 8, card index 10
                // goes to slot 2.
                SpawnedCards[i-((CurrentPage - 1) * ShowMax)] = SpawnedCard;
            }
            return;
        }
        // The partial page stops at CardsCount, and slots after the last card keep their earlier
        // values. If CardsCount is an exact multiple of ShowMax, page fullPages+1 starts at
        // CardsCount and spawns nothing.
        for (int i = (CurrentPage - 1) * ShowMax; i < CardsCount; i++) {
            GameObject SpawnedCard = Instantiate(Card, GridObject.transform.position, Quaternion.identity);
                byte[] bytes = File.ReadAllBytes(AllCardsView[i].TextDir);
                var texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
                SpawnedCard.GetComponent<Card>()._Image.texture = texture;
                SpawnedCard.GetComponent<Card>().id = AllCardsView[i].id;
                SpawnedCard.GetComponent<Card>()._cardName = AllCardsView[i].name;
                SpawnedCard.GetComponent<Card>()._hp = AllCardsView[i].hp;
                SpawnedCard.GetComponent<Card>()._type = AllCardsView[i].types;
                SpawnedCard.GetComponent<Card>()._rarity = AllCardsView[i].rarity;
                SpawnedCard.GetComponent<Card>()._damage = AllCardsView[i].attacks[0].damage;
                SpawnedCard.GetComponent<Card>().TextDir = AllCardsView[i].TextDir;
                SpawnedCard.GetComponent<Card>().DeckGalleryViewObj = this.gameObject;
                SpawnedCard.transform.SetParent(GridObject.transform);
                SpawnedCard.transform.localScale = new Vector3(ResizeValue, ResizeValue, ResizeValue);
                SpawnedCards[i-((CurrentPage - 1) * ShowMax)] = SpawnedCard;
        }
    }

    /// <summary>
    /// Discards any deck in progress and shows the deck-viewer panel. If the name is empty or not
    /// found, nothing is drawn and SelectedDeck keeps its previous value.
    /// </summary>
    public void InitializeShowDeck() {
        ClearDeckCreation();
        Gallery.SetActive(false);
        ShowDeckWin.SetActive(true);
        MyDeck.SetActive(false);
        AddDeckWindow.SetActive(false);
        DeckBuild = false;
        ShowDeckWin.GetComponent<ShowDeckManager>()._DeckName.text = DeckNameSelected;
        if (DeckNameSelected != "") {
            foreach (DecksInfo di in PlayerDecks) {
                if (di.DeckName == DeckNameSelected) {
                    SelectedDeck = di;
                    // DeckCount totals copies, while paging counts distinct entries. For entries
                    // with counts 2, 1 and 4, the text reads "Cards Count:7" and fullShowDecsPages
                    // is 3/8 = 0, so there is one page.
                    DeckCount = 0;
                    foreach (DeckCardData dcd in di.Cards) {
                        DeckCount += dcd._cardCount;
                    }
                    fullShowDecsPages = SelectedDeck.Cards.Count / ShowMax;
                    ShowDeckWin.GetComponent<ShowDeckManager>()._CardsCountText.text = "Cards Count:" + DeckCount.ToString();
                    // Sorting comes before the first page is drawn, so the grid shows the order
                    // chosen in the dropdown.
                    SortDeckBefore();
                    CurrentShowDeckPage = 1;
                    InitializeMyDeckGallery();
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Uses the same two-branch paging as InitializeGallery, but over SelectedDeck.Cards at
    /// CurrentShowDeckPage. Cards go into the SpawnedCardsDeck slots under GridDeckObject, and
    /// damage comes from the stored _damage rather than an attack list.
    /// </summary>
    public void InitializeMyDeckGallery() {
        if ((CurrentShowDeckPage - 1) * ShowMax + ShowMax <= SelectedDeck.Cards.Count) {
            for (int i = (CurrentShowDeckPage - 1) * ShowMax; i < (CurrentShowDeckPage - 1) * ShowMax + ShowMax; i++) {
                GameObject SpawnedCard = Instantiate(Card, GridObject.transform.position, Quaternion.identity);
                byte[] bytes = File.ReadAllBytes(SelectedDeck.Cards[i]._TexDir);
                var texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
                SpawnedCard.GetComponent<Card>()._Image.texture = texture;
                SpawnedCard.GetComponent<Card>().id = SelectedDeck.Cards[i].id;
                SpawnedCard.GetComponent<Card>()._cardName = SelectedDeck.Cards[i]._name;
                SpawnedCard.GetComponent<Card>()._hp = SelectedDeck.Cards[i]._hp;
                SpawnedCard.GetComponent<Card>()._type = SelectedDeck.Cards[i]._types;
                SpawnedCard.GetComponent<Card>()._rarity = SelectedDeck.Cards[i]._rarity;
                SpawnedCard.GetComponent<Card>()._damage = SelectedDeck.Cards[i]._damage;
                SpawnedCard.GetComponent<Card>().TextDir = SelectedDeck.Cards[i]._TexDir;
                SpawnedCard.GetComponent<Card>().DeckGalleryViewObj = this.gameObject;
                SpawnedCard.transform.SetParent(GridDeckObject.transform);
                SpawnedCard.transform.localScale = new Vector3(ResizeValue, ResizeValue, ResizeValue);
                SpawnedCardsDeck[i - ((CurrentShowDeckPage - 1) * ShowMax)] = SpawnedCard;
            }
            return;
        }
        for (int i = (CurrentShowDeckPage - 1) * ShowMax; i < SelectedDeck.Cards.Count; i++) {
            GameObject SpawnedCard = Instantiate(Card, GridObject.transform.position, Quaternion.identity);
                byte[] bytes = File.ReadAllBytes(SelectedDeck.Cards[i]._TexDir);
                var texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
                SpawnedCard.GetComponent<Card>()._Image.texture = texture;
                SpawnedCard.GetComponent<Card>().id = SelectedDeck.Cards[i].id;
                SpawnedCard.GetComponent<Card>()._cardName = SelectedDeck.Cards[i]._name;
                SpawnedCard.GetComponent<Card>()._hp = SelectedDeck.Cards[i]._hp;
                SpawnedCard.GetComponent<Card>()._type = SelectedDeck.Cards[i]._types;
                SpawnedCard.GetComponent<Card>()._rarity = SelectedDeck.Cards[i]._rarity;
                SpawnedCard.GetComponent<Card>()._damage = SelectedDeck.Cards[i]._damage;
                SpawnedCard.GetComponent<Card>().TextDir = SelectedDeck.Cards[i]._TexDir;
                SpawnedCard.GetComponent<Card>().DeckGalleryViewObj = this.gameObject;
                SpawnedCard.transform.SetParent(GridDeckObject.transform);
                SpawnedCard.transform.localScale = new Vector3(ResizeValue, ResizeValue, ResizeValue);
                SpawnedCardsDeck[i - ((CurrentShowDeckPage - 1) * ShowMax)] = SpawnedCard;
        }
    }
    /// <summary>
    /// Destroys all ShowMax slots whether or not the current page filled them.
    /// </summary>
    public void DestroyGallery() {
        for (int i = 0; i < ShowMax; i++) {
            Destroy(SpawnedCards[i]);
        }
    }
    public void DestroyMyDeckGallery() {
        for (int i = 0; i < ShowMax; i++) {
            Destroy(SpawnedCardsDeck[i]);
        }
    }
    /// <summary>
    /// Sorts by HP in ascending numeric order. TryParse yields 0 for an empty or non-numeric hp, so
    /// such cards sort as HP 0.
    /// </summary>
    int SortHP(CardInfo A, CardInfo B) {
        int.TryParse(A.hp, out int HP1);
        int.TryParse(B.hp, out int HP2);
        if (HP1 > HP2) {
            return 1;
        }
        else if (HP1 < HP2) {
            return -1;
        }
        else return 0;
    }
    /// <summary>
    /// Compares each card's first type with the same character rules as SortRarity. A card with no
    /// types compares as the empty string, so it comes before any typed card.
    /// </summary>
    int SortType(CardInfo A, CardInfo B) {
        string S1 = A.types.Count > 0 ? A.types[0] : "";
        string S2 = B.types.Count > 0 ? B.types[0] : "";
        int n1 = S2.Length;
        int n2 = S1.Length;
        int ccounter = -1;
        foreach (char s1 in S1)
        {
            ccounter += 1;
            if(ccounter >= n1)
            {
                return 1;
            }
            if (S2[ccounter] > s1)
            {
                return 1;
            }
            else if (S2[ccounter] < s1)
            {
                return -1;
            }
        }
        ccounter = -1;
        foreach (char s2 in S2)
        {
            ccounter += 1;
            if (ccounter >= n2)
            {
                return -1;
            }
            if (S1[ccounter] > s2)
            {
                return 1;
            }
            else if (S1[ccounter] < s2)
            {
                return -1;
            }
        }
        return 0;
    }
    /// <summary>
    /// Compares rarity strings by character code, with the larger character first. "Rare" against
    /// "Common" meets 'C' &lt; 'R' and returns -1, so Rare comes first. When one string is a prefix
    /// of the other, the shorter comes first ("Rare" before "Rare Holo"), and equal strings give 0.
    /// </summary>
    int SortRarity(CardInfo A, CardInfo B) {
        string Rar1 = A.rarity;
        string Rar2 = B.rarity;
        int n1 = Rar2.Length;
        int n2 = Rar1.Length;
        int ccounter = -1;
        foreach (char r1 in Rar1)
        {
            ccounter += 1;
            if (ccounter >= n1)
            {
                return 1;
            }
            if (Rar2[ccounter] > r1)
            {
                return 1;
            }
            else if (Rar2[ccounter] < r1)
            {
                return -1;
            }
        }
        // This second pass is reached only when A's rarity is a prefix of B's or equal to it, so
        // only the length check can return nonzero.
        ccounter = -1;
        foreach (char r2 in Rar2)
        {
            ccounter += 1;
            if (ccounter >= n2)
            {
                return -1;
            }
            if (Rar1[ccounter] > r2)
            {
                return 1;
            }
            else if (Rar1[ccounter] < r2)
            {
                return -1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Works like SortHP, but on the hp text stored in a deck entry.
    /// </summary>
    int SortMyDeckHP(DeckCardData A, DeckCardData B) {
        int.TryParse(A._hp, out int HP1);
        int.TryParse(B._hp, out int HP2);
        if (HP1 > HP2) {
            return 1;
        }
        else if (HP1 < HP2) {
            return -1;
        }
        else return 0;
    }
    /// <summary>
    /// Works like SortType, but on the types list stored in a deck entry.
    /// </summary>
    int SortMyDeckType(DeckCardData A, DeckCardData B) {
        string S1 = A._types.Count > 0 ? A._types[0] : "";
        string S2 = B._types.Count > 0 ? B._types[0] : "";
        int n1 = S2.Length;
        int n2 = S1.Length;
        int ccounter = -1;
        foreach (char s1 in S1) {
            ccounter += 1;
            if (ccounter >= n1) {
                return 1;
            }
            if (S2[ccounter] > s1) {
                return 1;
            }
            else if (S2[ccounter] < s1) {
                return -1;
            }
        }
        ccounter = -1;
        foreach (char s2 in S2) {
            ccounter += 1;
            if (ccounter >= n2) {
                return -1;
            }
            if (S1[ccounter] > s2) {
                return 1;
            }
            else if (S1[ccounter] < s2) {
                return -1;
            }
        }
        return 0;
    }
    /// <summary>
    /// Works like SortRarity, but on the rarity stored in a deck entry.
    /// </summary>
    int SortMyDeckRarity(DeckCardData A, DeckCardData B) {
        string Rar1 = A._rarity;
        string Rar2 = B._rarity;
        int n1 = Rar2.Length;
        int n2 = Rar1.Length;
        int ccounter = -1;
        foreach (char r1 in Rar1) {
            ccounter += 1;
            if (ccounter >= n1) {
                return 1;
            }
            if (Rar2[ccounter] > r1) {
                return 1;
            }
            else if (Rar2[ccounter] < r1) {
                return -1;
            }
        }
        ccounter = -1;
        foreach (char r2 in Rar2) {
            ccounter += 1;
            if (ccounter >= n2) {
                return -1;
            }
            if (Rar1[ccounter] > r2) {
                return 1;
            }
            else if (Rar1[ccounter] < r2) {
                return -1;
            }
        }
        return 0;
    }
    /// <summary>
    /// Always re-sorts AllCardsView. If the selected deck has cards, it re-sorts and redraws the
    /// deck grid, keeping CurrentShowDeckPage; otherwise it redraws the gallery from page 1.
    /// SelectedDeck must be non-null, and dropdown values other than 0, 1 and 2 do nothing.
    /// </summary>
    public void SortBy() {
        if (sortDrop.value == 0) {
            AllCardsView.Sort(SortRarity);
            if(SelectedDeck.Cards.Count > 0)
            {
                DestroyMyDeckGallery();
                SelectedDeck.Cards.Sort(SortMyDeckRarity);
                InitializeMyDeckGallery();
            }
            else
            {
                DestroyGallery();
                CurrentPage = 1;
                InitializeGallery();
            }
        }
        else if (sortDrop.value == 1) {
            AllCardsView.Sort(SortHP);
            if (SelectedDeck.Cards.Count > 0) {
                DestroyMyDeckGallery();
                SelectedDeck.Cards.Sort(SortMyDeckHP);
                InitializeMyDeckGallery();
            }
            else {
                DestroyGallery();
                CurrentPage = 1;
                InitializeGallery();
            }
        }
        else if (sortDrop.value == 2) {
            AllCardsView.Sort(SortType);
            if (SelectedDeck.Cards.Count > 0) {
                DestroyMyDeckGallery();
                SelectedDeck.Cards.Sort(SortMyDeckType);
                InitializeMyDeckGallery();
            }
            else {
                DestroyGallery();
                CurrentPage = 1;
                InitializeGallery();
            }
        }
    }
    /// <summary>
    /// Sorts the selected deck by the current dropdown choice without redrawing anything.
    /// </summary>
    public void SortDeckBefore() {
        if (sortDrop.value == 0) {
            SelectedDeck.Cards.Sort(SortMyDeckRarity);
        }
        else if (sortDrop.value == 1) {
            SelectedDeck.Cards.Sort(SortMyDeckHP);
        }
        else if (sortDrop.value == 2) {
            SelectedDeck.Cards.Sort(SortMyDeckType);
        }
    }
    /// <summary>
    /// Destroying before the page changes frees the objects of the page being left.
    /// </summary>
    public void NextPage() {
        if (CurrentPage < fullPages + 1) {
            DestroyGallery();
            CurrentPage += 1;
            InitializeGallery();
        }
    }
    public void BackPage() {
        if (CurrentPage > 1) {
            DestroyGallery();
            CurrentPage -= 1;
            InitializeGallery();
        }
    }
    /// <summary>
    /// Uses the same bound and order as NextPage, applied to the deck viewer's pages.
    /// </summary>
    public void NextMyDeckPage() {
        if (CurrentShowDeckPage < fullShowDecsPages + 1) {
            DestroyMyDeckGallery();
            CurrentShowDeckPage += 1;
            InitializeMyDeckGallery();
        }
    }
    public void BackMyDeckPage() {
        if (CurrentShowDeckPage > 1) {
            DestroyMyDeckGallery();
            CurrentShowDeckPage -= 1;
            InitializeMyDeckGallery();
        }
    }
    /// <summary>
    /// Opens the saved-decks panel and rebuilds its tiles from disk. Clearing SelectedDeck.Cards
    /// empties that loaded deck's list, which also makes SortBy redraw the gallery instead of a
    /// deck.
    /// </summary>
    public void DeckButton() {
        CardSelectWin.SetActive(false);
        ClearDeckCreation();
        ClearMyDeckCreation();
        ShowDeckWin.SetActive(false);
        SelectedDeck.Cards.Clear();
        DeckNameSelected = "";
        Gallery.SetActive(false);
        MyDeck.SetActive(true);
        AddDeckWindow.SetActive(false);
        DeckBuild = false;
        LoadDecks();
    }
    /// <summary>
    /// Redraws the current gallery page, keeping CurrentPage, before showing the gallery panel.
    /// </summary>
    public void GalleryButton() {
        ClearDeckCreation();
        ClearMyDeckCreation();
        DestroyGallery();
        InitializeGallery();
        Gallery.SetActive(true);
        ShowDeckWin.SetActive(false);
        SelectedDeck.Cards.Clear();
        DeckNameSelected = "";
        MyDeck.SetActive(false);
        AddDeckWindow.SetActive(false);
        DeckBuild = false;
    }
    /// <summary>
    /// Enabling DeckBuild lets Update accept dropped clones into TempCardData.
    /// </summary>
    public void AddDeck() {
        Gallery.SetActive(true);
        MyDeck.SetActive(false);
        AddDeckWindow.SetActive(true);
        DeckBuild = true;
    }
    public void CancelDeck() {
        ClearDeckCreation();
        Gallery.SetActive(true);
        MyDeck.SetActive(false);
        AddDeckWindow.SetActive(false);
        DeckBuild = false;
    }
    /// <summary>
    /// Needs a non-empty name, at least one card and a name not already in PlayerDecks as last
    /// loaded. Otherwise it returns without a message and keeps the deck in progress.
    /// </summary>
    public void SaveDeck() {
        if (DeckNameInput.text != "" && TempCardData.Count > 0) {
            bool HasName = false;
            foreach (DecksInfo di in PlayerDecks) {
                if (di.DeckName == DeckNameInput.text) {
                    HasName = true;
                    break;
                }
            }
            if (!HasName) {
                // This local holds the number stored in deck.count and hides the DeckCount field
                // within this method.
                int DeckCount = 0;
                BinaryFormatter formatter = new BinaryFormatter();
                string path = Application.persistentDataPath + "/deck.count";
                if (File.Exists(path)) {
                    FileStream stream = new FileStream(path, FileMode.Open);
                    DeckCount = (int)formatter.Deserialize(stream);
                    stream.Close();
                    File.Delete(path);
                }
                // The counter is rewritten as count+1 before the deck file is written. A stored 3
                // becomes 4, and the deck goes to DecksData/deck4.
                FileStream stream2 = new FileStream(path, FileMode.Create);

                formatter.Serialize(stream2, DeckCount + 1);
                stream2.Close();

                string path2 = Application.persistentDataPath + "/DecksData";
                if (!Directory.Exists(path2)) {
                    Directory.CreateDirectory(path2);
                }
                path2 += "/deck" + (DeckCount + 1).ToString();
                FileStream stream3 = new FileStream(path2, FileMode.Create);
                // The deck is serialized here, before ClearDeckCreation empties TempCardData.
                formatter.Serialize(stream3, new DecksInfo(DeckNameInput.text, TempCardData));
                stream3.Close();
                ClearDeckCreation();
                Debug.Log("Added!!!");
                Gallery.SetActive(true);
                MyDeck.SetActive(false);
                ShowDeckWin.SetActive(false);
                DeckNameSelected = "";
                AddDeckWindow.SetActive(false);
                DeckBuild = false;
            }
        }
    }
    /// <summary>
    /// Empties the temporary deck, destroys its row objects and clears the name field.
    /// </summary>
    public void ClearDeckCreation() {
        TempCardData.Clear();
        foreach (GameObject ADCard in SpawnedAddedCards) {
            Destroy(ADCard);
        }
        SpawnedAddedCards.Clear();
        DeckNameInput.text = "";
    }
    /// <summary>
    /// Destroys the deck-viewer cards but leaves their references in the SpawnedCardsDeck slots.
    /// </summary>
    public void ClearMyDeckCreation() {
        foreach(GameObject MDCards in SpawnedCardsDeck)
        {
            Destroy(MDCards);
        }
    }
    /// <summary>
    /// Rebuilds everything from disk on each call: old tiles are destroyed, PlayerDecks is refilled
    /// and the current deck page is laid out.
    /// </summary>
    public void LoadDecks() {
        if (SpawnedDecks.Count > 0) {
            foreach (GameObject GO in SpawnedDecks) {
                Destroy(GO);
            }
            SpawnedDecks.Clear();
        }
        PlayerDecks.Clear();
        int DCount = 0;
        BinaryFormatter formatter = new BinaryFormatter();
        string path = Application.persistentDataPath + "/deck.count";
        if (File.Exists(path)) {
            FileStream stream = new FileStream(path, FileMode.Open);
            DCount = (int)formatter.Deserialize(stream);
            stream.Close();
            // With 6 saved decks this gives 0 extra pages, with 7 it gives 1 and with 15 it gives
            // 2.
            DeckFullPages = (DCount + 1) / 8;
        }
        if (DCount > 0) {
            string path2 = Application.persistentDataPath + "/DecksData";
            path2 += "/deck";
            // Reads the files deck1 to deckN. Missing numbers are skipped, so PlayerDecks can be
            // shorter than the counter, and its indices need not match the file numbers.
            for (int i = 0; i < DCount; i++) {
                if (File.Exists(path2 + (i+1).ToString())) {
                    FileStream stream = new FileStream(path2+(i+ 1).ToString(), FileMode.Open);
                    DecksInfo dckData = formatter.Deserialize(stream) as DecksInfo;
                    stream.Close();
                    PlayerDecks.Add(dckData);
                    Debug.Log("Loaded!!!");
                }
            }
            // The tiles are laid out only when the counter is above zero.
            InitializeDeck();
        }
    }
    /// <summary>
    /// Every page change reloads all decks from disk through LoadDecks.
    /// </summary>
    public void NextPageDeck() {
        if (DeckCurrentPage < DeckFullPages + 1) {
            DeckCurrentPage += 1;
            LoadDecks();
        }
    }
    public void BackPageDeck() {
        if (DeckCurrentPage > 1) {
            DeckCurrentPage -= 1;
            LoadDecks();
        }
    }
    /// <summary>
    /// Page 1 shows up to 7 tiles (indices 0 to 6) next to the add-deck tile, and later pages show
    /// 8. A middle page p starts at p*8-9, so page 2 covers 7 to 14. A page beyond DeckFullPages
    /// runs from (p-1)*ShowMax-1 to the end; with 10 decks, page 2 covers 7 to 9. On any page,
    /// fewer than 7 decks caps the end at their count.
    /// </summary>
    public void InitializeDeck() {
        int EndDeck = 0;
        int StartDeck = 0;
        int MaxDeck = PlayerDecks.Count;
        if (DeckCurrentPage > 1) {
            AddDeckObj.SetActive(false);
        }
        else {
            AddDeckObj.SetActive(true);
        }
        if (DeckCurrentPage == 1) {
            EndDeck = 7;
            StartDeck = 0;
        }
        else {
            if (DeckCurrentPage > DeckFullPages) {
                StartDeck = (DeckCurrentPage - 1) * ShowMax - 1;
                EndDeck = MaxDeck;
            }
            else {
                StartDeck = DeckCurrentPage * 8 - 9;
                EndDeck = StartDeck + 8;
            }
        }
        if(MaxDeck < 7) {
            EndDeck = MaxDeck;
        }
        for (int i = StartDeck; i < EndDeck; i++) {
            GameObject SpawnedDck = Instantiate(DeckSpawnObj, DecksGrid.transform.position, Quaternion.identity);
            SpawnedDck.GetComponent<Deck>()._Name = PlayerDecks[i].DeckName;
            SpawnedDck.GetComponent<Deck>().MainDeckObj = this;
            SpawnedDck.transform.SetParent(DecksGrid.transform);
            SpawnedDck.transform.localScale = new Vector3(ResizeValue, ResizeValue, ResizeValue);
            SpawnedDecks.Add(SpawnedDck);
        }
    }
    /// <summary>
    /// Drops the first matching data entry and the first matching row reference. Each loop breaks
    /// right after Remove, because changing a list inside its own foreach throws on the next step.
    /// The row object itself is not destroyed here.
    /// </summary>
    public void RemoveAddedCard(string ID) {
        foreach(DeckCardData DCD in TempCardData) {
            if(DCD.id == ID) {
                TempCardData.Remove(DCD);
                break;
            }
        }
        foreach(GameObject AddedCard in SpawnedAddedCards) {
            if(AddedCard.GetComponent<AddedCard>()._pokeId == ID) {
                SpawnedAddedCards.Remove(AddedCard);
                break;
            }
        }
    }
    /// <summary>
    /// Plays the "LoadingNow" state on animator layer 0.
    /// </summary>
    public void ToMenu()
    {
        LoadingAnim.Play("LoadingNow", 0);
    }
}
