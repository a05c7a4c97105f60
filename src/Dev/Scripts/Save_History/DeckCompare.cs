/*
 * Starts a deck drag from a compare-list entry. It replaces any clone still being dragged, freezes
 * the scroll view, and spawns a clone that links back to this entry. It then hides the entry;
 * CompareModeScript.Update settles the drop.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DeckCompare : MonoBehaviour
{
    public TextMeshProUGUI _DeckName;
    public GameObject DeckCompareClonePrefab;

    [HideInInspector]
    public bool battle;
    [HideInInspector]
    public CompareModeScript CompareMainObj;

    public void DeckCompareDown()
    {
        if (!battle)
        {
            // Only one clone can be dragged at a time, so an earlier clone is removed and its
            // source entry is restored.
            if (CompareMainObj.SpawnedCloneDeck)
            {
                Destroy(CompareMainObj.SpawnedCloneDeck);
                CompareMainObj.UsedDeck.SetActive(true);
            }
            // Disabling the scroll view keeps the drag from also scrolling the list.
            CompareMainObj.scrollrect.enabled = false;
            GameObject cloneObj = Instantiate(DeckCompareClonePrefab, transform.position, Quaternion.identity);
            cloneObj.transform.SetParent(CompareMainObj.transform);
            cloneObj.transform.localScale = new Vector3(1, 1, 1);
            cloneObj.GetComponent<DeckCompare>()._DeckName.text = _DeckName.text;
            // The clone prefab carries both DeckCompare and DeckCompareClone. The link lets the
            // clone refer back to its source entry.
            cloneObj.GetComponent<DeckCompareClone>().CompareDeck = this.gameObject;

            CompareMainObj.SpawnedCloneDeck = cloneObj;
            CompareMainObj.UsedDeck = this.gameObject;
            this.gameObject.SetActive(false);
        }
    }
}
