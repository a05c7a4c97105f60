/*
 * Downloads the card list as JSON once at startup, caches each card's image and record on disk,
 * reports progress, and then loads scene 1. The object is kept across scene loads so a later scene
 * can pull the list through ShowCardsGallery. For each card, LoadCard looks for a saved record
 * with the same id; a hit reuses its stored image path, while a miss downloads the small image,
 * previews it, and saves it with SavePicture and SaveCard. After the loop, the card total is
 * written to a count file that LoadCard reads on later runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;
using TMPro;
using System.IO;
using System;
using UnityEngine.SceneManagement;

public class LoadingData : MonoBehaviour
{
    //=================================> Objects
    [SerializeField]
    GameObject[] ToDisable;
    public RawImage Cimage;
    public TextMeshProUGUI CName;
    public Slider HP;
    public GameObject Loading;
    public TextMeshProUGUI LoadingPercentage;
    /// <summary>
    /// Parsed response; stays null when the request fails, which skips all caching below.
    /// </summary>
    private CardData _cardsData;

    private int ShowLimit = 8;
    
    public GameObject GaleryCanvas;
    public string CardsApiUrl = "https://api.pokemontcg.io/v2/cards";
    /// <summary>
    /// Whole-number progress from 0 to 100, also used to decide the scene switch.
    /// </summary>
    private float Percentage;
    private void Start()
    {
        // Kept alive so the gallery scene can still reach this component and its card list.
        DontDestroyOnLoad(this.gameObject);
        StartCoroutine(GetCardData());  
    }

    //=================================> Functions
    IEnumerator GetCardData()
    {
        UnityWebRequest request = UnityWebRequest.Get(CardsApiUrl); 
        yield return request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
        { 
            Debug.Log("Error : " + request.error);
        }else
        {
            var resultItem = request.downloadHandler.text;
            _cardsData = JsonUtility.FromJson<CardData>(resultItem);
            Loading.SetActive(false); // de hide When Data
        }

        request.Dispose();

        if (_cardsData != null && _cardsData.data.Count > 0)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            string count_path = Application.persistentDataPath + "/cards.count";

            int CurrentCardIndex = 0;
            foreach (CardInfo PokeCards in _cardsData.data){
                // Zero-based position of this card, used as its cache file number; the counter is
                // already one ahead for the progress figure.
                int i = CurrentCardIndex++;
                  // A cached card keeps its saved image path and skips the download. The count
                  // file is written only after this loop, so on a first run every card downloads.
                  if (LoadCard(formatter, count_path, PokeCards))
                    {
                    // Ensures a first attack with usable damage text: an empty list gets a "0"
                    // attack, empty damage becomes "0", and non-integer text loses its last
                    // character, so "30+" becomes "30".
                    if (PokeCards.attacks.Count <= 0)
                    {
                        PokeCards.attacks.Add(new CardAttack("0"));
                    }
                    else
                    {
                        if (PokeCards.attacks[0].damage == "")
                          {
                              PokeCards.attacks[0].damage = "0";
                          }
                        else{
                        try
                          {
                              int.Parse(PokeCards.attacks[0].damage);
                          }
                          catch(Exception)
                          {
                              PokeCards.attacks[0].damage = PokeCards.attacks[0].damage.Substring(0, PokeCards.attacks[0].damage.Length - 1);
                          }
                        }
                    }
                    }else
                          {
                    // Not cached: fetch the small image, preview it, and save both picture and
                    // record.
                    UnityWebRequest imgRequest = UnityWebRequestTexture.GetTexture(PokeCards.images.small);
                    yield return imgRequest.SendWebRequest(); 
                    
                              if (imgRequest.isNetworkError || imgRequest.isHttpError)
                              { 
                                    Debug.Log("Error : " + imgRequest.error);
                              }
                              else
                                {
                                    var resultImg = (DownloadHandlerTexture)imgRequest.downloadHandler;

                                    CName.text = PokeCards.name;
                                    // Non-numeric hit points show as 0.
                                    HP.value = float.TryParse(PokeCards.hp, out float hp) ? hp : 0f;

                                    Cimage.texture = resultImg.texture;

                                    PokeCards.TextDir = SavePicture(resultImg.texture, PokeCards.id);
                                    if ( (PokeCards.attacks.Count <= 0))
                                    {
                                        PokeCards.attacks.Add(new CardAttack("0"));
                                    }
                                    else
                                    {
                                        if (PokeCards.attacks[0].damage == "")
                                        {
                                              PokeCards.attacks[0].damage = "0";
                                        }
                                        else{
                                        try
                                        {
                                            int.Parse(PokeCards.attacks[0].damage);
                                        }
                                        catch(Exception)
                                        {
                                            PokeCards.attacks[0].damage = PokeCards.attacks[0].damage.Substring(0, PokeCards.attacks[0].damage.Length - 1);
                                        }
                                        }
                                    }
                                // Saved only when the image download succeeded; failed cards get
                                // no file under their index.
                                SaveCard(formatter, PokeCards, i);
                        }
                    imgRequest.Dispose();
                    }
                // Integer truncation: with 250 cards the first gives 0.4, shown as 0%, and the
                // last gives exactly 100.
                Percentage = (int)( ( (float)CurrentCardIndex / _cardsData.data.Count ) * 100f );
                LoadingPercentage.text = Percentage.ToString() + "%";
            }

            FileStream fs = new FileStream(count_path, FileMode.Create);
            formatter.Serialize(fs, _cardsData.data.Count);
            fs.Close();

            // After a full pass the last card sets this to 100, so the switch happens only when
            // the loop finished.
            if (Percentage == 100)
            {
                SceneManager.LoadScene(1);
                foreach (var Item in ToDisable)
                    Item.SetActive(false);
            }
            
        }
    }

    /// <summary>
    /// Writes one card record to CardsData/card&lt;index&gt;, creating the folder if needed and
    /// replacing any file already there.
    /// </summary>
    public void SaveCard(BinaryFormatter formatter, CardInfo card, int index)
    {
        string savePath = Application.persistentDataPath + "/CardsData";
        if (!Directory.Exists(savePath))
        {
            Directory.CreateDirectory(savePath);
        }
        savePath += "/card" + index.ToString();
        FileStream fs = new FileStream(savePath, FileMode.Create);
        formatter.Serialize(fs, card);
        fs.Close();
    }

    /// <summary>
    /// Copies TextDir into the given card and returns true when a saved record has the same id.
    /// Reads the count file on every call, returns false if it is absent, and skips missing slot
    /// files.
    /// </summary>
    public bool LoadCard(BinaryFormatter formatter, string countPath, CardInfo card)
    {
        string loadPath = Application.persistentDataPath + "/CardsData/card";
        int totalSavedCardCount;
        if (File.Exists(countPath))
        {
            FileStream cfs = new FileStream(countPath, FileMode.Open);
            totalSavedCardCount = (int)formatter.Deserialize(cfs);
            cfs.Close();
        }else return false;

        for (int i = 0; i < totalSavedCardCount; i++)
        {
            if (File.Exists(loadPath + i.ToString()))
            {
                FileStream fs = new FileStream(loadPath + i.ToString(), FileMode.Open);
                var deserializedCard = formatter.Deserialize(fs) as CardInfo;
                fs.Close();
                if (deserializedCard.id == card.id)
                {
                    card.TextDir = deserializedCard.TextDir;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Encodes the texture as PNG, writes it under PokeTextures named by the card id, overwriting
    /// any earlier file, and returns the full path for TextDir.
    /// </summary>
    public string SavePicture(Texture2D _texture, string _name)
    {
        byte[] _bytes = _texture.EncodeToPNG();

        string SaveDirectory = Application.persistentDataPath + "/PokeTextures/";

        if (!Directory.Exists(SaveDirectory))
        {
            Directory.CreateDirectory(SaveDirectory);
        }

        File.WriteAllBytes(SaveDirectory + _name + ".png", _bytes);

        return SaveDirectory + _name + ".png";
    }

    /// <summary>
    /// Needs GaleryCanvas set, as SetupCardsScript does, carrying GallerySystem and GalleryView.
    /// Every call appends the whole list again, then enables the view.
    /// </summary>
    public void ShowCardsGallery()
    {
        if (GaleryCanvas)
        {
            for (int i = 0; i < _cardsData.data.Count; i++)
            {
                GaleryCanvas.GetComponent<GallerySystem>().AllCards.Add(_cardsData.data[i]); 
            }
            GaleryCanvas.GetComponent<GalleryView>().enabled = true;
        }
    }
}
