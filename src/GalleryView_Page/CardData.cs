using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Serializable so Unity's serializer can fill these fields; their names are the keys it matches.
/// </summary>
[System.Serializable]
// Main Class that handles all the cards
public class CardData
{
    public List<CardInfo> data; // data on all cards in the catalog
}

[System.Serializable]
// Subclass that handles the images
public class CardImages
{
    public string small;
}

[System.Serializable]
// Subclass that handles the attacks of pokemons
public class CardAttack
{
    /// <summary>
    /// Defaults to "none"; the constructor replaces it.
    /// </summary>
    public string damage = "none";

    public CardAttack(string damage)
    {
        this.damage = damage;
    }
}

[System.Serializable]
// Subclass that handles the information of Card
public class CardInfo
{
    public string id;                             // The pokemons id
    public string name;                           // The pokemons name
    /// <summary>
    /// Kept as a string; battle code treats a non-numeric hp as 0.
    /// </summary>
    public string hp;                             // The pokemons hp
    public string rarity = "none";                       // Rarity of the card
    public List<string> types;                    // The pokemons types color
    public CardImages images;                     // pokemons image outline and actual image
    public List<CardAttack> attacks;              // pokemons attacks
    public string TextDir;                        // Texture2D location
}
