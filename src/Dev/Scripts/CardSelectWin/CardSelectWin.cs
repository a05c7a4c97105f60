/*
 * Holds the card images and stat text labels of a card view so other components can fill them in.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CardSelectWin : MonoBehaviour
{
    public RawImage[] _images;
    public TextMeshProUGUI _hp;
    public TextMeshProUGUI _rarity;
    public TextMeshProUGUI _type;
    public TextMeshProUGUI _pokeName;
    public TextMeshProUGUI _Damage;
}
