/*
 * Shows one deck entry's card name and count. RefreshCount re-reads _countPoke after it changes,
 * and deletion notifies the gallery view before the entry destroys itself.
 */
using TMPro;
using UnityEngine;

public class AddedCard : MonoBehaviour
{
    public TextMeshProUGUI _pokeName, _count;
    public GalleryView MainDeckView;
    public string _pokeId;
    public int _countPoke;

    void Start()
    {
        _count.text = _countPoke.ToString();
    }

    public void RefreshCount()
    {
        _count.text = _countPoke.ToString();
    }

    public void DeleteAddedCard()
    {
        MainDeckView.RemoveAddedCard(_pokeId);
        Destroy(gameObject);
    }
}
