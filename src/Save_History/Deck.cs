/*
 * List button for one deck. On press it passes its name to GalleryView and calls
 * InitializeShowDeck.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Deck : MonoBehaviour
{
    public string _Name;
    public TextMeshProUGUI _nameText;

    public GalleryView MainDeckObj;

    private void Start()
    {
        // The label is optional, so an entry without one still keeps its name.
        if(_nameText)
        _nameText.text = _Name;
    }

    public void DeckSelected()
    {
        MainDeckObj.DeckNameSelected = _Name;
        MainDeckObj.InitializeShowDeck();
    }
}
