/*
 * Plain component holding one card's id, name, hp, rarity and texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardDataSave : MonoBehaviour
{
    public string _id;
    public string _name;
    public string _hp;
    public string _rarity;
    public Texture _texture;
}
