using UnityEngine;

/// <summary>
/// Drop target for a card clone during battle.
/// </summary>
public class CardBattleSlot : MonoBehaviour
{
    // Card that is in the slot
    public GameObject CompareCard, ReadyButton;
    [HideInInspector] public int _damage, _hp, _cardcount;
    public Transform SpawnPoint;

    // Set the cards info to the scripts
    private void Update()
    {
        // While a clone overlaps the slot, releasing the mouse locks it into place.
        if (CompareCard)
        {
            // Check for mouse input and collide with CompareCard
            if (Input.GetMouseButtonUp(0))
            {
                ReadyButton.SetActive(true);
                // Status 1 stops OnTriggerExit2D from releasing the card afterwards.
                CompareCard.GetComponent<CardBattle>().collidestatus = 1;
                CompareCard.GetComponent<CardCompareClone>().CompareSlot = this;
                CompareCard.transform.position = transform.position;
                CompareCard.transform.SetParent(SpawnPoint);
                CompareCard.transform.localScale = new Vector3(15f, 15f, 1f);
                CompareCard.GetComponent<RectTransform>().anchoredPosition = new Vector3(-48, 36, 0);
            }
        }
    }

    // 2D trigger collide check
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Only the first overlapping clone is taken.
        if(col.CompareTag("CompareCard") && !CompareCard)
        {
            // Assign if still no Compare Card is assigned
            CompareCard = col.gameObject;
        }
    }

    // 2D trigger collide exit check
    private void OnTriggerExit2D(Collider2D col)
    {
        if(col.CompareTag("CompareCard") && col.gameObject == CompareCard)
        {
            // Last Card boundaries collide status (1 = collide, 2 = not collide)
            if(CompareCard.GetComponent<CardBattle>().collidestatus != 1)
            {
                // Remove the Compare Card
                CompareCard.GetComponent<CardCompareClone>().CompareSlot = null;
                CompareCard = null;
            }
        }
    }
}
