/*
 * Serializable record of one card in a deck. Hp and damage are kept as strings.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class DeckCardData
{
    public string id;
    public string _name;
    public string _TexDir;
    public string _rarity;
    public string _hp;
    public string _damage;
    public List<string> _types;
    public int _cardCount;

    /// <summary>
    /// The parameter order (id, count, name, texture, rarity, types, hp, damage) differs from the
    /// field order. The _types list is stored by reference, not copied.
    /// </summary>
    public DeckCardData(string id,int _cardCount, string _name, string _TexDir, string _rarity,List<string> _types, string _hp, string _damage)
    {
        this.id = id;
        this._name = _name;
        this._TexDir = _TexDir;
        this._rarity = _rarity;
        this._types = _types;
        this._cardCount = _cardCount;
        this._hp = _hp;
        this._damage = _damage;
    }
}
