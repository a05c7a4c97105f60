/*
 * Serializable saved deck: a name plus its card list, read back by CompareModeScript.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class DecksInfo
{
    public string DeckName;
    public List<DeckCardData> Cards;
    public DecksInfo(string DeckName, List<DeckCardData> Cards)
    {
        this.DeckName = DeckName;
        this.Cards = Cards;
    }
}
