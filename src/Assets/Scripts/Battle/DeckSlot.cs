using TMPro;
using UnityEngine;

/// <summary>
/// Drop slot for a deck clone. It shows the deck's averages and, in battle, that player's health.
/// </summary>
public class DeckSlot : MonoBehaviour
{
    public GameObject CompareDeck, Stats;
    public CompareModeScript CompareMainScript; // CompareModeScript to let Slots calculate the selected decks stas
    public TextMeshProUGUI AvHP, AvDmg, TotalCount, HealthText; // Text texts to print on if a CompareDeck was in the slot's boundaries
    /// <summary>
    /// currentHealth starts from health in Start and is reset by RestartBattle.
    /// </summary>
    public int health = 100, currentHealth;
    [HideInInspector] public int _damage, _hp, _cardcount;
    public Transform SpawnPoint;

    void Start()
    {
        currentHealth = health;
    }

    // Set the Decks info to the scripts
    private void Update()
    {
        if (HealthText)
        {
            // Shown as current over maximum, e.g. "75/100".
            HealthText.text = currentHealth.ToString() + "/" + health.ToString();
        }
        if (CompareDeck)
        {
            // Check for mouse input and collide with CompareDeck
            if (Input.GetMouseButtonUp(0))
            {
                // Status 1 stops OnTriggerExit2D from releasing the deck afterwards.
                CompareDeck.GetComponent<DeckCompareClone>().collidestatus = 1;
                FindDeckStats(CompareDeck.GetComponent<DeckCompare>()._DeckName.text);
                CompareDeck.transform.position = transform.position;
                CompareDeck.transform.SetParent(SpawnPoint);
                CompareDeck.transform.localScale = new Vector3(15f, 15f, 1f);
                CompareDeck.GetComponent<DeckCompareClone>().CompareSlot = this;
                // The anchor depends on the object's name: only "DeckSlot1" gets 448, any other
                // name gets 531.
                if(gameObject.name == "DeckSlot1")
                {
                    CompareDeck.GetComponent<RectTransform>().anchoredPosition = new Vector3(448f, 731, 0);
                }
                else
                {
                    CompareDeck.GetComponent<RectTransform>().anchoredPosition = new Vector3(531f, 731, 0);
                }
            }
        }
    }

    // Find Deck's Stats after making contact with CompareDeck
    public void FindDeckStats(string DeckName)
    {
        // Only the first deck with a matching name is used; return stops there.
        foreach(DecksInfo CompareScriptGetter in CompareMainScript.PlayerCompareDeck)
        {
            if(CompareScriptGetter.DeckName == DeckName)
            {
                int _cdamage = 0;
                int _chp = 0;
                int _cCount = 0;

                foreach (DeckCardData compareCards in CompareScriptGetter.Cards)
                {
                    int individualDmg = 0;
                    int.TryParse(compareCards._damage, out individualDmg);
                    _cdamage += individualDmg;
                    int.TryParse(compareCards._hp, out int individualHp);
                    _chp += individualHp;
                    // Count sums copies, but damage and hp are added once per entry regardless of
                    // copies.
                    _cCount += compareCards._cardCount;
                }
                
                TotalCount.text = "Cards Count:" + _cCount.ToString();
                _cardcount = _cCount;

                // Averages are per entry with integer division: damages 30 and 45 give 75 / 2 =
                // 37. A deck with no entries throws DivideByZeroException here.
                _cdamage /= CompareScriptGetter.Cards.Count;
                _damage = _cdamage;
                _chp /= CompareScriptGetter.Cards.Count;
                _hp = _chp;

                AvDmg.text = "Average Damage:" + _cdamage.ToString();
                AvHP.text = "Average Hp:" + _chp.ToString();
                return;
            }
        }
    }

    // 2D trigger collide check
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("CompareDeck") && !CompareDeck)
        {
            // Assign if still no Compare Deck is assigned
            CompareDeck = col.gameObject;
        }
    }

    // 2D trigger collide exit check
    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("CompareDeck") && col.gameObject == CompareDeck)
        {
            // Last Deck boundaries collide status (1 = collide, 2 = not collide)
            if (CompareDeck.GetComponent<DeckCompareClone>().collidestatus != 1)
            {
                // Remove the Compare Deck
                CompareDeck.GetComponent<DeckCompareClone>().CompareSlot = null;
                CompareDeck = null;
            }
        }
    }
}
