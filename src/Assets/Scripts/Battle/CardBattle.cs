/*
 * Starts a drag for a card in the battle grid and shows its stats in the card detail window. While
 * the card is not locked by battle, it hides itself and spawns a larger clone.
 * BattleCanvasScript.Update then moves that clone with the mouse and on release keeps it in a slot
 * or destroys it. The detail window is filled either way.
 */
using UnityEngine;

public class CardBattle : MonoBehaviour
{
    public GameObject CardCompareClonePrefab; // Prefab to instantiate
    /// <summary>
    /// DeckCompareDown spawns a draggable clone only while this is false; the detail window is
    /// still filled when it is true.
    /// </summary>
    [HideInInspector] public bool battle = false; // Check the cards in use
    [HideInInspector] public BattleCanvasScript BattleMainObj;
    /// <summary>
    /// CardBattleSlot sets this to 1 on the card it holds when the mouse is released, and its
    /// trigger-exit handler keeps the card while the value is 1.
    /// </summary>
    public int collidestatus = 0; // Last Card boundaries collide status (1 = collide, 2 = not collide)

    // Select and spawn card and check for that card info
    public void DeckCompareDown()
    {
        // Cards not created by BattleCanvasScript.InitializeCardsDeck have no BattleMainObj, so a
        // press on them does nothing.
        if (BattleMainObj)
        {
            if (battle == false)
            {
                // Destroy if there is any
                if (BattleMainObj.SpawnedCloneDeck)
                {
                    // A clone left over from an earlier press is discarded and its source card
                    // shown again, so only one dragged clone exists at a time.
                    Destroy(BattleMainObj.SpawnedCloneDeck);
                    BattleMainObj.UsedDeck.SetActive(true);
                }
                // Deactivate Scrollrect
                BattleMainObj.scrollrect.enabled = false;

                // Clone Compare Card and Info
                GameObject CloneCardCompare = Instantiate(CardCompareClonePrefab, transform.position, Quaternion.identity);
                // The clone is parented to the battle canvas rather than the grid so it can move
                // freely. CompareCard records the grid card it came from, and ChangeTurn uses that
                // link to update or destroy the grid card.
                CloneCardCompare.transform.SetParent(BattleMainObj.transform);
                CloneCardCompare.transform.localScale = new Vector3(1.8f, 1.8f, 1f);
                CloneCardCompare.GetComponent<CardCompareClone>().CompareCard = gameObject;
                CloneCardCompare.GetComponent<Card>().id = GetComponent<Card>().id;
                CloneCardCompare.GetComponent<Card>().TextDir = GetComponent<Card>().TextDir;
                CloneCardCompare.GetComponent<Card>()._cardName = GetComponent<Card>()._cardName;
                CloneCardCompare.GetComponent<Card>()._hp = GetComponent<Card>()._hp;
                CloneCardCompare.GetComponent<Card>()._damage = GetComponent<Card>()._damage;
                CloneCardCompare.GetComponent<Card>()._Image.texture = GetComponent<Card>()._Image.texture;

                // Handing the clone and its source to the canvas is what makes its Update move the
                // clone and decide on release whether to keep it.
                BattleMainObj.SpawnedCloneDeck = CloneCardCompare;
                BattleMainObj.UsedDeck = gameObject;

                // The grid card stays hidden while its clone is out; ChangeTurn or a discarded
                // drop shows it again.
                gameObject.SetActive(false);
            }

            //Find the stats and place them in BattleCanvasScript Canvas
            BattleMainObj.GetComponent<BattleCanvasScript>().CardSelectWin.SetActive(true);
            BattleMainObj.GetComponent<BattleCanvasScript>().CardSelectWin.GetComponent<CardSelectWin>()._images[0].texture = GetComponent<Card>()._Image.texture;
            BattleMainObj.GetComponent<BattleCanvasScript>().CardSelectWin.GetComponent<CardSelectWin>()._images[1].texture = GetComponent<Card>()._Image.texture;

            // Labels are reset before values are appended, so opening the window again does not
            // stack old text.
            BattleMainObj.GetComponent<BattleCanvasScript>().CardSelectWin.GetComponent<CardSelectWin>()._hp.text = "Hp:";
            BattleMainObj.GetComponent<BattleCanvasScript>().CardSelectWin.GetComponent<CardSelectWin>()._rarity.text = "Rarity:";
            BattleMainObj.GetComponent<BattleCanvasScript>().CardSelectWin.GetComponent<CardSelectWin>()._type.text = "Type:";
            BattleMainObj.GetComponent<BattleCanvasScript>().CardSelectWin.GetComponent<CardSelectWin>()._Damage.text = "Damage:";

            BattleMainObj.GetComponent<BattleCanvasScript>().CardSelectWin.GetComponent<CardSelectWin>()._hp.text += GetComponent<Card>()._hp;
            BattleMainObj.GetComponent<BattleCanvasScript>().CardSelectWin.GetComponent<CardSelectWin>()._pokeName.text = GetComponent<Card>()._cardName;
            BattleMainObj.GetComponent<BattleCanvasScript>().CardSelectWin.GetComponent<CardSelectWin>()._rarity.text += GetComponent<Card>()._rarity;
            BattleMainObj.GetComponent<BattleCanvasScript>().CardSelectWin.GetComponent<CardSelectWin>()._Damage.text += GetComponent<Card>()._damage;

            // Types are joined with commas and no trailing comma: Fire and Water give
            // "Type:Fire,Water".
            for (int i = 0; i < GetComponent<Card>()._type.Count; i++)
            {
                if (i == GetComponent<Card>()._type.Count - 1)
                {
                    BattleMainObj.GetComponent<BattleCanvasScript>().CardSelectWin.GetComponent<CardSelectWin>()._type.text += GetComponent<Card>()._type[i];
                }
                else
                {
                    BattleMainObj.GetComponent<BattleCanvasScript>().CardSelectWin.GetComponent<CardSelectWin>()._type.text += GetComponent<Card>()._type[i] + ",";
                }
            }
        }
    }
}
