using UnityEngine;

public class DeckCompareClone : MonoBehaviour
{
    public DeckSlot CompareSlot;
    [HideInInspector] public GameObject CompareDeck;
    public int collidestatus = 0; // To define the collide exit is for not reaching the slot or find another slot
    [HideInInspector] public bool battle = false; // To define when the battle starts and the decks must be in their battle spot
    /// <summary>
    /// Frees the slot and shows the source deck again. Ignored during battle or when the clone is
    /// in no slot.
    /// </summary>
    public void ResetCard()
    {
        if (!battle && CompareSlot)
        {
            Debug.Log("Hi");
            CompareSlot.CompareDeck = null;
            CompareDeck.SetActive(true);
            Destroy(gameObject);
        }
    }
}
