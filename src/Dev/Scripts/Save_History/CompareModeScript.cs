/*
 * Drives a two-slot deck comparison screen. It reads saved decks from binary files into
 * PlayerCompareDeck and spawns one DeckCompare list entry per deck. A pressed entry hands a
 * dragged clone back through SpawnedCloneDeck and UsedDeck. Each frame Update moves that clone
 * toward the pointer and settles the drop. When both slots hold a deck, Update plays the VS
 * animation and colours the stat labels.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class CompareModeScript : MonoBehaviour
{
    public GallerySystem MainDeckObj;
    public List<DecksInfo> PlayerCompareDeck;
    public Transform GridCompareDeck;
    public GameObject DeckComparePrefab;
    public GameObject AnimatedVs;
    public ScrollRect scrollrect;
    public bool BattleCanvas;

    [HideInInspector]
    public GameObject UsedDeck;
    public List<GameObject> spawnedDecks;

    [Header("DeckSlots")]
    public DeckSlot deckS1;
    [Header("DeckSlots")]
    public DeckSlot deckS2;

    [HideInInspector]
    public GameObject SpawnedCloneDeck;

    public Color Lost;
    public Color Win;
    public Color nothing;

    /// <summary>
    /// Limits deserialization to ints, strings, deck records and their lists. Any other type name,
    /// or one that cannot be resolved, throws SerializationException and stops the read.
    /// </summary>
    private sealed class DeckBinder : SerializationBinder
    {
        private static readonly Type[] allowedTypes =
        {
            typeof(int), typeof(string), typeof(DecksInfo), typeof(DeckCardData),
            typeof(List<DeckCardData>), typeof(List<string>)
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || Array.IndexOf(allowedTypes, type) < 0)
            {
                throw new SerializationException("Unexpected type in deck data: " + typeName);
            }
            return type;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // This runs every frame, so while both slots are filled "VsStart" is replayed and the
        // colours are recomputed each time.
        if (deckS1.CompareDeck && deckS2.CompareDeck)
        {
            AnimatedVs.SetActive(true);
            AnimatedVs.GetComponent<Animator>().Play("VsStart");
            if (!BattleCanvas)
            {
                deckS1.Stats.SetActive(true);
                deckS2.Stats.SetActive(true);
                LoserWinnerFun();
            }

        }
        else
        {
            AnimatedVs.GetComponent<Animator>().Play("VSstop");
            if (!BattleCanvas)
            {
                deckS1.Stats.SetActive(false);
                deckS2.Stats.SetActive(false);
            }
        }

        if (SpawnedCloneDeck)
        {
            // Each frame the clone moves 10 * deltaTime of the remaining way toward the mouse. At
            // 60 fps that is about a sixth of the gap.
            SpawnedCloneDeck.transform.position = Vector3.Slerp(SpawnedCloneDeck.transform.position, Input.mousePosition, 10 * Time.deltaTime);

            if (Input.GetMouseButtonUp(0))
            {
                scrollrect.enabled = true;
                // A slot that took the clone as its deck keeps it, so only the drag reference is
                // dropped. Otherwise the clone is destroyed and the hidden list entry is shown
                // again.
                if (deckS1.CompareDeck == SpawnedCloneDeck || deckS2.CompareDeck == SpawnedCloneDeck)
                {
                    SpawnedCloneDeck = null;
                    return;
                }
                Destroy(SpawnedCloneDeck);
                UsedDeck.SetActive(true);
            }
        }
    }

    public void LeaveCompareMode()
    {
        if (deckS1.CompareDeck)
        {
            Destroy(deckS1.CompareDeck);
        }
        if (deckS2.CompareDeck)
        {
            Destroy(deckS2.CompareDeck);
        }
    }

    /// <summary>
    /// Compares card count, hp and damage independently. The higher side gets Win, the lower gets
    /// Lost, and a tie gives both nothing. For example, 20 cards against 18 colours slot 1 Win and
    /// slot 2 Lost.
    /// </summary>
    public void LoserWinnerFun()
    {
        if (deckS1._cardcount > deckS2._cardcount)
        {
            deckS1.TotalCount.color = Win;
            deckS2.TotalCount.color = Lost;
        }
        else if (deckS1._cardcount < deckS2._cardcount)
        {
            deckS1.TotalCount.color = Lost;
            deckS2.TotalCount.color = Win;
        }
        else
        {
            deckS1.TotalCount.color = nothing;
            deckS2.TotalCount.color = nothing;
        }

        if (deckS1._hp > deckS2._hp)
        {
            deckS1.AvHP.color = Win;
            deckS2.AvHP.color = Lost;
        }
        else if (deckS1._hp < deckS2._hp)
        {
            deckS1.AvHP.color = Lost;
            deckS2.AvHP.color = Win;
        }
        else
        {
            deckS1.AvHP.color = nothing;
            deckS2.AvHP.color = nothing;
        }

        if (deckS1._damage > deckS2._damage)
        {
            deckS1.AvDmg.color = Win;
            deckS2.AvDmg.color = Lost;
        }
        else if (deckS1._damage < deckS2._damage)
        {
            deckS1.AvDmg.color = Lost;
            deckS2.AvDmg.color = Win;
        }
        else
        {
            deckS1.AvDmg.color = nothing;
            deckS2.AvDmg.color = nothing;
        }
    }

    public void InitializeCompareDecks()
    {
        foreach (DecksInfo deck in PlayerCompareDeck)
        {
            // SetParent keeps world scale, so localScale is reset to 1 afterwards. Linking
            // CompareMainObj lets the entry start drags on this screen.
            GameObject newCompareDeck = Instantiate(DeckComparePrefab, GridCompareDeck.position, Quaternion.identity);
            newCompareDeck.transform.SetParent(GridCompareDeck);
            newCompareDeck.transform.localScale = new Vector3(1, 1, 1);
            newCompareDeck.GetComponent<DeckCompare>()._DeckName.text = deck.DeckName;
            newCompareDeck.GetComponent<DeckCompare>().CompareMainObj = this;
            spawnedDecks.Add(newCompareDeck);
        }
    }
    public void ClearSpawnedDecks()
    {
        foreach (GameObject obj in spawnedDecks)
        {
            Destroy(obj);
        }
        spawnedDecks.Clear();
    }

    public void LoadCompareDecks()
    {
        // If the count file is missing or holds 0, the list ends up empty and the spawned entries
        // are left as they are.
        PlayerCompareDeck.Clear();

        int counter = 0;
        BinaryFormatter counterFormatter = new BinaryFormatter();
        counterFormatter.Binder = new DeckBinder();
        string counterDataPath = Application.persistentDataPath + "/deck.count";
        if (File.Exists(counterDataPath))
        {
            FileStream counterStream = new FileStream(counterDataPath, FileMode.Open);
            counter = (int)counterFormatter.Deserialize(counterStream);
            counterStream.Close();
        }


        if (counter > 0)
        {
            string path = Application.persistentDataPath + "/DecksData";
            path += "/deck";

            // With a count of 3 this reads deck1, deck2 and deck3 from the DecksData folder.
            // Missing files are skipped without shifting the numbering.
            for (int i = 0; i < counter; i++)
            {
                if (File.Exists(path + (i + 1).ToString()))
                {
                    FileStream stream = new FileStream(path + (i + 1).ToString(), FileMode.Open);
                    DecksInfo data = counterFormatter.Deserialize(stream) as DecksInfo;
                    stream.Close();
                    PlayerCompareDeck.Add(data);
                    Debug.Log("Loaded!!!");
                }
            }
            // Old entries are destroyed first, so the grid shows only the decks just loaded.
            ClearSpawnedDecks();
            InitializeCompareDecks();
        }
    }
}
