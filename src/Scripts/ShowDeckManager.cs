/*
 * Holds references to the text fields for a deck's name and card count.
 */
using UnityEngine;
using TMPro;


public class ShowDeckManager : MonoBehaviour
{
    public TextMeshProUGUI _DeckName;
    public TextMeshProUGUI _CardsCountText;
}
