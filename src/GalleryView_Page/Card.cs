/*
 * Holds one card's data and image, and on press shows its stats in the gallery's card detail
 * window. In deck build mode it first spawns a draggable copy over itself. That copy replaces any
 * copy the gallery already held, so the gallery tracks only one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Card : MonoBehaviour
{
    public string id;
    public string TextDir;
    public RawImage _Image; // The Image of the Card
    public GameObject DeckGalleryViewObj;

    //For Deck Catching 
    public GameObject CloneCard;
    /// <summary>
    /// Stats are kept as strings; the battle code parses hp and damage into numbers when it needs
    /// them.
    /// </summary>
    [HideInInspector] public string _cardName;
    [HideInInspector] public string _hp;
    [HideInInspector] public string _rarity;
    [HideInInspector] public string _damage;
    [HideInInspector] public List<string> _type;

    // Spawn self to the grid is in DeckBuild Mode
    public void CloneSelf()
    {
        // Cards without a gallery view link do nothing on press.
        if (DeckGalleryViewObj)
        {
            if (DeckGalleryViewObj.GetComponent<GalleryView>().DeckBuild)
            {
                // The copy is scaled while it sits under the grid so that scale 1 matches the grid
                // cards. It is then moved under the gallery view and over this card so it can be
                // dragged above the grid.
                GameObject newCard = Instantiate(CloneCard, DeckGalleryViewObj.GetComponent<GalleryView>().GridObject.transform.position, Quaternion.identity);
                newCard.GetComponent<Card>()._Image.texture = _Image.texture;
                newCard.GetComponent<Card>().id = id;
                newCard.GetComponent<Card>()._cardName = _cardName;
                newCard.GetComponent<Card>()._hp = _hp;
                newCard.GetComponent<Card>().TextDir = TextDir;
                newCard.GetComponent<Card>()._rarity = _rarity;
                newCard.GetComponent<Card>()._damage = _damage;
                // _type is a List, so this assignment makes the copy share the same list object as
                // this card.
                newCard.GetComponent<Card>()._type = _type;
                newCard.transform.SetParent(DeckGalleryViewObj.GetComponent<GalleryView>().GridObject.transform);
                newCard.transform.localScale = new Vector3(1, 1, 1);
                newCard.transform.SetParent(DeckGalleryViewObj.transform);
                newCard.transform.position = this.gameObject.transform.position;

                // Any earlier copy is destroyed so the gallery's SpawnedCloneCard always refers to
                // the newest one.
                if (DeckGalleryViewObj.GetComponent<GalleryView>().SpawnedCloneCard)
                {
                    Destroy(DeckGalleryViewObj.GetComponent<GalleryView>().SpawnedCloneCard);
                }
                DeckGalleryViewObj.GetComponent<GalleryView>().SpawnedCloneCard = newCard;
            }

            //Find the stats and place them in Gallery_Canvas Canvas
            DeckGalleryViewObj.GetComponent<GalleryView>().CardSelectWin.SetActive(true);
            DeckGalleryViewObj.GetComponent<GalleryView>().CardSelectWin.GetComponent<CardSelectWin>()._images[0].texture = _Image.texture;
            DeckGalleryViewObj.GetComponent<GalleryView>().CardSelectWin.GetComponent<CardSelectWin>()._images[1].texture = _Image.texture;

            // Labels are reset before values are appended, so pressing cards one after another
            // does not stack text.
            DeckGalleryViewObj.GetComponent<GalleryView>().CardSelectWin.GetComponent<CardSelectWin>()._hp.text = "Hp:";
            DeckGalleryViewObj.GetComponent<GalleryView>().CardSelectWin.GetComponent<CardSelectWin>()._rarity.text = "Rarity:";
            DeckGalleryViewObj.GetComponent<GalleryView>().CardSelectWin.GetComponent<CardSelectWin>()._type.text = "Type:";
            DeckGalleryViewObj.GetComponent<GalleryView>().CardSelectWin.GetComponent<CardSelectWin>()._Damage.text = "Damage:";

            DeckGalleryViewObj.GetComponent<GalleryView>().CardSelectWin.GetComponent<CardSelectWin>()._hp.text += _hp;
            DeckGalleryViewObj.GetComponent<GalleryView>().CardSelectWin.GetComponent<CardSelectWin>()._pokeName.text = _cardName;
            DeckGalleryViewObj.GetComponent<GalleryView>().CardSelectWin.GetComponent<CardSelectWin>()._rarity.text += _rarity;
            DeckGalleryViewObj.GetComponent<GalleryView>().CardSelectWin.GetComponent<CardSelectWin>()._Damage.text += _damage;

            // The types are joined with commas, and the last type gets no trailing comma, so Grass
            // and Poison give "Type:Grass,Poison".
            for (int i = 0; i < _type.Count; i++)
            {
                if (i == _type.Count - 1)
                {
                    DeckGalleryViewObj.GetComponent<GalleryView>().CardSelectWin.GetComponent<CardSelectWin>()._type.text += _type[i];
                }
                else
                {
                    DeckGalleryViewObj.GetComponent<GalleryView>().CardSelectWin.GetComponent<CardSelectWin>()._type.text += _type[i] + ",";
                }

            }
        }
    }
}
